/*
 * Stands for the taskbar part of the Windows API Code Pack (namespace
 * Microsoft.WindowsAPICodePack.Taskbar) that the tabbed thumbnails of the main window
 * (TabbedThumbnailMDIHelper) call: the Windows taskbar does not exist here, so IsPlatformSupported
 * is false and every member that would talk to the taskbar throws PlatformNotSupportedException.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    public class TaskbarManager
    {
        private TaskbarManager()
        {
        }

        /// <summary>False: this platform has no Windows 7 taskbar.</summary>
        public static bool IsPlatformSupported
        {
            get { return false; }
        }

        public static TaskbarManager Instance
        {
            get { throw NotSupported(); }
        }

        public TabbedThumbnailManager TabbedThumbnail
        {
            get { throw NotSupported(); }
        }

        internal static PlatformNotSupportedException NotSupported()
        {
            return new PlatformNotSupportedException("The taskbar needs Windows 7 or later.");
        }
    }

    /// <summary>The tabbed thumbnails of the taskbar.</summary>
    public class TabbedThumbnailManager
    {
        private TabbedThumbnailManager()
        {
        }

        public void AddThumbnailPreview(TabbedThumbnail preview)
        {
            throw TaskbarManager.NotSupported();
        }

        public void RemoveThumbnailPreview(TabbedThumbnail preview)
        {
            throw TaskbarManager.NotSupported();
        }

        public void SetActiveTab(TabbedThumbnail preview)
        {
            throw TaskbarManager.NotSupported();
        }
    }

    /// <summary>The taskbar thumbnail of one child window (control) of the window parentWindowHandle.</summary>
    public class TabbedThumbnail : IDisposable
    {
        public TabbedThumbnail(IntPtr parentWindowHandle, Control control)
        {
            ParentWindowHandle = parentWindowHandle;
            Control = control;
        }

        public IntPtr ParentWindowHandle { get; private set; }
        public Control Control { get; private set; }
        public string Title { get; set; }

        public event EventHandler<TabbedThumbnailBitmapRequestedEventArgs> TabbedThumbnailBitmapRequested;
        public event EventHandler<TabbedThumbnailEventArgs> TabbedThumbnailActivated;
        public event EventHandler<TabbedThumbnailClosedEventArgs> TabbedThumbnailClosed;

        /// <summary>Hands the picture to the taskbar.</summary>
        public void SetImage(Bitmap bitmap)
        {
            throw TaskbarManager.NotSupported();
        }

        public void Dispose()
        {
            Control = null;
        }
    }

    public class TabbedThumbnailEventArgs : EventArgs
    {
        public TabbedThumbnailEventArgs(IntPtr windowHandle)
        {
            WindowHandle = windowHandle;
        }

        public IntPtr WindowHandle { get; private set; }
    }

    public class TabbedThumbnailClosedEventArgs : TabbedThumbnailEventArgs
    {
        public TabbedThumbnailClosedEventArgs(IntPtr windowHandle)
            : base(windowHandle)
        {
        }
    }

    public class TabbedThumbnailBitmapRequestedEventArgs : TabbedThumbnailEventArgs
    {
        public TabbedThumbnailBitmapRequestedEventArgs(IntPtr windowHandle)
            : base(windowHandle)
        {
        }

        /// <summary>Set by the handler that has given the thumbnail its picture.</summary>
        public bool Handled { get; set; }
    }
}
