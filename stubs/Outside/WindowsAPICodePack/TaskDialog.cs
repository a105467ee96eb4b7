/*
 * Stands for the task dialog of the Windows API Code Pack (namespace
 * Microsoft.WindowsAPICodePack.Dialogs): the Windows task dialog does not exist here, so
 * IsPlatformSupported is false and MsgBox and ErrorHandler take their MessageBox way. The members
 * are those the program sets before it asks IsPlatformSupported.
 */
using System;
using System.Collections.Generic;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public class TaskDialog : IDisposable
    {
        private readonly List<TaskDialogCommandLink> controls = new List<TaskDialogCommandLink>();

        /// <summary>False: this platform has no Windows task dialog.</summary>
        public static bool IsPlatformSupported
        {
            get { return false; }
        }

        public IntPtr OwnerWindowHandle { get; set; }
        public string Text { get; set; }
        public string Caption { get; set; }
        public string InstructionText { get; set; }
        public TaskDialogStandardButtons StandardButtons { get; set; }
        public TaskDialogStandardIcon Icon { get; set; }

        public IList<TaskDialogCommandLink> Controls
        {
            get { return controls; }
        }

        /// <summary>Throws, as the platform has no task dialog (see IsPlatformSupported).</summary>
        public TaskDialogResult Show()
        {
            throw new PlatformNotSupportedException("The task dialog needs Windows Vista or later.");
        }

        public void Dispose()
        {
            controls.Clear();
        }
    }

    /// <summary>A command link of a TaskDialog.</summary>
    public class TaskDialogCommandLink
    {
        public TaskDialogCommandLink(string name, string text, string instruction)
        {
            Name = name;
            Text = text;
            Instruction = instruction;
        }

        public string Name { get; private set; }
        public string Text { get; private set; }
        public string Instruction { get; private set; }

        public event EventHandler Click;
    }

    public enum TaskDialogResult
    {
        Ok,
        Yes,
        No,
        Cancel,
        Retry,
        Close
    }

    [Flags]
    public enum TaskDialogStandardButtons
    {
        Ok = 0x1,
        Yes = 0x2,
        No = 0x4,
        Cancel = 0x8
    }

    public enum TaskDialogStandardIcon
    {
        None,
        Warning,
        Error,
        Information
    }
}
