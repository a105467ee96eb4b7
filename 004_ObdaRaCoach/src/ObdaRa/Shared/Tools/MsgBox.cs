/*
 * Shows application message boxes. When the platform supports task dialogs and the main form
 * exists, it uses a Windows API Code Pack TaskDialog owned by the main window; otherwise it uses a
 * classic MessageBox. Show overloads take literal text, ShowRes overloads first look the text up
 * through ResMgr.GetString, and all of them pass into ShowCore. The defaults are an OK button, the
 * exclamation icon and the first default button. On the task-dialog path, three mapping methods
 * translate the buttons, icon and result, so callers get a DialogResult either way.
 */
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.Dialogs;

using ObdaRa.Coach.Doc;
using ObdaRa.Coach.Frame;

namespace ObdaRa.Shared.Tools
{
  internal sealed class MsgBox
	{
		// Fields
    // Uses TaskDialogs instead of traditional MessageBoxes when the platform supports them
    // and the main form is available, so the dialog is owned by the main window.
		private const MessageBoxIcon DefaultIcon = MessageBoxIcon.Exclamation;

    public static DialogResult Show(string text)
    {
      return ShowCore(text, MessageBoxButtons.OK, DefaultIcon, MessageBoxDefaultButton.Button1);
    }

    public static DialogResult Show(string text, MessageBoxIcon icon)
    {
      return ShowCore(text, MessageBoxButtons.OK, icon, MessageBoxDefaultButton.Button1);
    }

    public static DialogResult Show(string text, MessageBoxButtons buttons)
    {
      return ShowCore(text, buttons, DefaultIcon, MessageBoxDefaultButton.Button1);
    }

    public static DialogResult Show(string text, MessageBoxButtons buttons,
      MessageBoxIcon icon)
    {
      return ShowCore(text, buttons, icon, MessageBoxDefaultButton.Button1);
    }

    public static DialogResult Show(string text, MessageBoxButtons buttons,
      MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
    {
      return ShowCore(text, buttons, icon, defaultButton);
    }

    public static DialogResult ShowRes(string res)
    {
      return ShowCore(ResMgr.GetString(res), MessageBoxButtons.OK, DefaultIcon, MessageBoxDefaultButton.Button1);
    }

    public static DialogResult ShowRes(string res, MessageBoxIcon icon)
    {
      return ShowCore(ResMgr.GetString(res), MessageBoxButtons.OK, icon, MessageBoxDefaultButton.Button1);
    }

    public static DialogResult ShowRes(string res, MessageBoxButtons buttons)
    {
      return ShowCore(ResMgr.GetString(res), buttons, DefaultIcon, MessageBoxDefaultButton.Button1);
    }

    public static DialogResult ShowRes(string res, MessageBoxButtons buttons,
      MessageBoxIcon icon)
    {
      return ShowCore(ResMgr.GetString(res), buttons, icon, MessageBoxDefaultButton.Button1);
    }

    public static DialogResult ShowRes(string res, MessageBoxButtons buttons,
      MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
    {
      return ShowCore(ResMgr.GetString(res), buttons, icon, defaultButton);
    }

    // No public instance constructor
		private MsgBox()
		{
		}

    /// <summary>
    /// Every dialog uses the product name from the assembly's attributes as its title.
    /// </summary>
    public static string Caption
    {
      get { return Application.ProductName; }
    }

    private static DialogResult ShowCore(string messageBoxText,
      MessageBoxButtons button, MessageBoxIcon icon,
      MessageBoxDefaultButton defaultResult)
    {
      // TaskDialog.IsPlatformSupported is false on Windows versions before Vista, so the classic
      // box is used there. A null main form also forces the classic box, because the task-dialog
      // path takes its owner handle from the main form.
      if ((!TaskDialog.IsPlatformSupported) || (AppData.MainForm == null))
        return MessageBox.Show(messageBoxText, Caption, button, icon, defaultResult);
      else
      {
        TaskDialogResult result;
          result = new TaskDialog
          {
            OwnerWindowHandle = AppData.MainForm.Handle,
            Text = messageBoxText,
            Caption = Caption,
            StandardButtons = GetTaskDialogButtons(button),
            Icon = GetTaskDialogIcon(icon)
          }.Show();
          // Converts the task dialog's result back into the DialogResult type that MessageBox
          // callers expect.
          return GetMessageBoxResult(result);
      }
    }

    /// <summary>
    /// MessageBoxIcon.Error and Stop share the value of Hand, Warning shares Exclamation's and
    /// Information shares Asterisk's, so those map the same way. Any icon not listed, such as None,
    /// shows no icon.
    /// </summary>
    private static TaskDialogStandardIcon GetTaskDialogIcon(MessageBoxIcon icon)
    {
        switch (icon)
        {
            case MessageBoxIcon.Hand:
                return TaskDialogStandardIcon.Error;

            case MessageBoxIcon.Exclamation:
                return TaskDialogStandardIcon.Warning;

            case MessageBoxIcon.Asterisk:
            case MessageBoxIcon.Question:
                return TaskDialogStandardIcon.Information;
        }
        return TaskDialogStandardIcon.None;
    }

    /// <summary>
    /// Only the three sets below get matching buttons; OK and every other set, such as RetryCancel
    /// or AbortRetryIgnore, show a single Ok button.
    /// </summary>
    private static TaskDialogStandardButtons GetTaskDialogButtons(MessageBoxButtons button)
    {
        switch (button)
        {
            case MessageBoxButtons.OKCancel:
                return TaskDialogStandardButtons.Ok | TaskDialogStandardButtons.Cancel;

            case MessageBoxButtons.YesNo:
                return TaskDialogStandardButtons.Yes | TaskDialogStandardButtons.No;

            case MessageBoxButtons.YesNoCancel:
                return TaskDialogStandardButtons.Yes | TaskDialogStandardButtons.No | TaskDialogStandardButtons.Cancel;
        }
        return TaskDialogStandardButtons.Ok;
    }


    /// <summary>
    /// Retry and Close map to Cancel, so closing the dialog counts as a cancel. Any result not
    /// listed, such as a custom button click, becomes DialogResult.None.
    /// </summary>
    private static DialogResult GetMessageBoxResult(TaskDialogResult result)
    {
        switch (result)
        {
            case TaskDialogResult.Yes:
                return DialogResult.Yes;

            case TaskDialogResult.No:
                return DialogResult.No;

            case TaskDialogResult.Ok:
                return DialogResult.OK;

            case TaskDialogResult.Cancel:
            case TaskDialogResult.Retry:
            case TaskDialogResult.Close:
                return DialogResult.Cancel;
            }

        return DialogResult.None;
    }


	}
}
