/*
 * Program entry that lets only one copy handle a file argument. When a file argument is given and
 * the same executable is already running, Main restores that window, brings it to the front and
 * sends it the argument as a WM_COPYDATA string, then exits. Otherwise it starts the main form. A
 * start with no arguments always starts a new window.
 */
using System;
using System.Diagnostics;

using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObdaRa.Coach
{
  class MainEntry
  {
    private const Int32 SW_RESTORE = 9;
    public const Int32 WM_COPYDATA = 0x4A;

    /// <summary>
    /// The layout matches the native COPYDATASTRUCT. Dispose frees the buffer and clears the
    /// pointer, so a second Dispose frees nothing.
    /// </summary>
    public struct CopyDataStruct : System.IDisposable
    {
      public IntPtr dwData;
      public int cbData;
      public IntPtr lpData;
      public void Dispose()
      {
        if (lpData != IntPtr.Zero)
        {
          LocalFree(lpData);
          lpData = IntPtr.Zero;
        }
      }
    }

    [DllImport("User32")]
    private static extern int SetForegroundWindow(IntPtr hwnd);

    [DllImportAttribute("user32.dll")]
    private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

    [DllImportAttribute("user32.dll")]
    public static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref CopyDataStruct lParam);

    [DllImport("kernel32.dll", SetLastError = true)]
    public static extern IntPtr LocalAlloc(int flag, int size);

    [DllImport("kernel32.dll", SetLastError = true)]
    public static extern IntPtr LocalFree(IntPtr p);


    [STAThread]
    static void Main(string[] args)
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);

      Application.AddMessageFilter(ObdaRa.Coach.Utils.KeyboardHelper.Instance);

      //DIALOG
      if (args.Length > 0)
      {
        // The prior-process search runs only when there is an argument to hand over.
        Process PriorProc = PriorProcess();
        if (PriorProc != null)
        {
          ShowWindow(PriorProc.MainWindowHandle, SW_RESTORE);
          SetForegroundWindow(PriorProc.MainWindowHandle);
          CopyDataStruct cds = new CopyDataStruct();
          try
          {
            // The size is in bytes for UTF-16 text, plus room for a terminating character. For
            // example, "a.txt" has 5 chars, giving (5+1)*2 = 12 bytes.
            cds.cbData = ((args[0].Length + 1) * 2);
            cds.lpData = LocalAlloc(64, cds.cbData);
            Marshal.Copy(args[0].ToCharArray(), 0, cds.lpData, args[0].Length);
            cds.dwData = (IntPtr)1;
            SendMessage(PriorProc.MainWindowHandle, WM_COPYDATA, IntPtr.Zero, ref cds);
          }
          finally
          {
            // The buffer is freed even if SendMessage throws. SendMessage is synchronous, so the
            // receiver has finished reading the data by now.
            cds.Dispose();
          }
          // The process ends here without creating a window.
          return;
        }
      }
      //END DIALOG

      Frame.FormMain.Run(args);
    }


    public static Process PriorProcess()
    {
      Process curr = Process.GetCurrentProcess();
      Process[] procs = Process.GetProcessesByName(curr.ProcessName);
      foreach (Process p in procs)
      {
        // A match needs the same process name and the same executable path, and it must not be
        // this process. The first match wins.
        if ((p.Id != curr.Id) && (p.MainModule.FileName == curr.MainModule.FileName))
          return p;
      }
      return null;
    }

  }


} // namespace ObdaRa.Coach
