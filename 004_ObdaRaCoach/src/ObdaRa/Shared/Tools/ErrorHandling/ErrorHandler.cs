/*
 * Turns exceptions into error reports for the user. GetErrorMessage joins the messages of an
 * exception and all of its inner exceptions, expanding an OLE DB exception into one entry per
 * provider error. ReportError shows that text in a task dialog where the platform supports it, and
 * otherwise in a message box. In both cases it offers to open a support request when
 * SupportRequest allows sending, then writes the exception to the trace log.
 * ThreadExceptionHandler passes unhandled exceptions from the UI thread to ReportError.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using ObdaRa.Coach.Frame;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Data.OleDb;
using System.Text;
using ObdaRa.Shared.Tools.Utils;

namespace ObdaRa.Shared.Tools.ErrorHandling
{
    /// <summary>
    /// Contains methods for Application-Wide Error Handling
    /// </summary>
    public class ErrorHandler
    {
        /// <summary>
        /// Creates the error message for a exception, including the inner exceptions.
        /// </summary>
        /// <param name="error">The exception for which the message should be created.</param>
        /// <returns>The created message.</returns>
        public static string GetErrorMessage(Exception error)
        {
            // Messages run from the outermost exception inward, separated by a blank line.
            // Example: an exception wrapping one inner exception gives "outer", an empty line,
            // then "inner".
            StringBuilder message = new StringBuilder(GetSingleErrorMessage(error));

            Exception innerException = error;
            while (innerException.InnerException != null)
            {
                innerException = innerException.InnerException;
                
                message.AppendLine();
                message.AppendLine();
                message.Append(GetSingleErrorMessage(innerException));
            }

            return message.ToString();
        }

        private static string GetSingleErrorMessage(Exception error)
        {
            if (error is OleDbException)
            {
                OleDbException oleDbError = (OleDbException)error;
                StringBuilder stringBuilder = new StringBuilder();
                // Each provider error becomes its message followed by a line with the native code,
                // source and SQL state; entries are joined by newlines. An OLE DB exception with
                // no errors yields an empty string.
                for (int i = 0; i != oleDbError.Errors.Count; ++i)
                {
                    if (i > 0)
                        stringBuilder.Append(Environment.NewLine);
                    OleDbError oleDbErrorPart = oleDbError.Errors[i];
                    stringBuilder.AppendFormat("{0}\n(Native: {1}, Source: {2}, State: {3})", 
                        oleDbErrorPart.Message, 
                        oleDbErrorPart.NativeError, 
                        oleDbErrorPart.Source, 
                        oleDbErrorPart.SQLState);
                }
                return stringBuilder.ToString();
            }
            return error.Message;
        }


        /// <summary>
        /// Handles unhandled exceptions happening on GUI-Thread
        /// </summary>
        public static void ThreadExceptionHandler(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            ReportError(e.Exception);
        }

        public static void ReportError(Exception ex)
        {
            try
            {
                // Where task dialogs are not supported, the same report is shown through MsgBox
                // instead.
                if (TaskDialog.IsPlatformSupported)
                {
                    string message = GetErrorMessage(ex);
                    
                    TaskDialog taskdialog = new TaskDialog();
                    // Add Support Emailing if available
                    if (SupportRequest.CanSendError)
                    {
                        TaskDialogCommandLink sendMail = new TaskDialogCommandLink("send",
                            ResMgr.GetString("ErrorTaskDialogLinkSendText"),
                            ResMgr.GetString("ErrorTaskDialogLinkSendInstruction"));
                        // The lambda captures ex, so the support request receives the reported
                        // exception.
                        sendMail.Click += (sender, e) => { SupportRequest.OpenSupport(ex); };
                        taskdialog.Controls.Add(sendMail);
                    }

                    // Set a handle to the main window to make it modal
                    if (AppData.MainForm != null)
                    {
                        taskdialog.OwnerWindowHandle = AppData.MainForm.Handle;
                    }
                    taskdialog.Caption = MsgBox.Caption;
                    taskdialog.StandardButtons = TaskDialogStandardButtons.Ok;
                    taskdialog.Text = message;
                    taskdialog.Icon = TaskDialogStandardIcon.Error;
                    taskdialog.InstructionText = ResMgr.GetString("ErrorTaskDialogDefaultTitle");
                    taskdialog.Show();
                }
                else
                {
                    StringBuilder message = new StringBuilder(GetErrorMessage(ex));
                    if (SupportRequest.CanSendError)
                    {
                        message.AppendLine();
                        message.AppendLine();
                        message.Append(ResMgr.GetString("ErrorMessageSendQuestion"));
                        // Without a task dialog, the offer becomes a yes/no question appended to
                        // the message.
                        if (MsgBox.Show(message.ToString(), MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            ObdaRa.Shared.Tools.Utils.SupportRequest.OpenSupport(ex);
                        }
                    }
                    else
                    {
                        MsgBox.Show(message.ToString());
                    }
                }
                // Reached only if showing the report did not throw; the catch path logs the
                // exception on its own.
                Trace.Write(SupportRequest.GetExceptionMessageForLog(ex));
            }
            catch (Exception ex2)
            {
                // If reporting itself fails, the exception is logged, and the original and the new
                // message are joined and shown through MessageBox, or through MsgBox if that fails;
                // any further exception is swallowed, so ReportError does not throw from here.
                try
                {
                    StringBuilder message = new StringBuilder(ex.Message);
                    message.AppendLine();
                    message.AppendLine();
                    message.Append(ex2.Message);
                    Trace.Write(SupportRequest.GetExceptionMessageForLog(ex));
                    try
                    {
                        MessageBox.Show(message.ToString(), MsgBox.Caption,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    }
                    catch (Exception)
                    {
                        MsgBox.Show(message.ToString(), MessageBoxIcon.Error);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
