/*
 * Intercepts key-down messages across the application before they are dispatched to their control.
 * It gives the focused text box Ctrl shortcuts and turns Shift plus an arrow key on the main form
 * into item-move commands. PreFilterMessage reads the key from WParam, finds the focused control
 * through Helpers.GetFocusedControl and checks Control.ModifierKeys. It returns true only for the
 * combinations it handled, which stops those messages from being dispatched; every other message
 * passes through unchanged.
 */
namespace ObdaRa.Coach.Utils
{
    using System;
    using System.Windows.Forms;
    using ObdaRa.Coach.Frame;

    public class OwnMessageFilter : IMessageFilter
    {
        private enum WindowsMessages : int
        {
            WM_KEYDOWN   = 0x0100
        }

        public bool PreFilterMessage(ref Message objMessage)
        {
            if(objMessage.Msg == Convert.ToInt32(WindowsMessages.WM_KEYDOWN))
            {
                // WParam carries the virtual-key code, which matches Keys values without modifier
                // bits; the modifiers are read separately from Control.ModifierKeys.
                Keys KeyData = (Keys)(int)objMessage.WParam;

                bool cancle = false;

                TextBoxBase txtBox = Helpers.GetFocusedControl() as TextBoxBase;
                if (txtBox != null)
                {
                    // Equality with Keys.Control means Ctrl alone, so combinations such as
                    // Ctrl+Shift+C are not handled. B, W and Y match a case but leave cancle
                    // false, so those keys still reach the text box.
                    if(Control.ModifierKeys == Keys.Control)
                    {
                        switch(KeyData)
                        {
                            case Keys.A:
                                txtBox.SelectAll();
                                cancle = true;
                                break;
                            case Keys.B:
                                break;
                            case Keys.C:
                                txtBox.Copy();
                                cancle = true;
                                break;
                            case Keys.V:
                                txtBox.Paste();
                                cancle = true;
                                break;
                            case Keys.W:
                                break;
                            case Keys.X:
                                txtBox.Cut();
                                cancle = true;
                                break;
                            case Keys.Y:
                                break;
                            case Keys.Z:
                                txtBox.Undo();
                                cancle = true;
                                break;
                        }
                    }
                }
                // Checked independently of the text-box branch. Shift plus an arrow key in a text
                // box on the main form therefore runs the move command and is consumed instead of
                // extending the selection.
                if (Control.ModifierKeys == Keys.Shift)
                {
                    if (Form.ActiveForm == AppData.MainForm)
                    {

                        switch (KeyData)
                        {
                            case Keys.Left:
                                AppData.CmdMgr.InvokeCommand(CmdId.EditMoveItemLeft);
                                cancle = true;
                                break;
                            case Keys.Right:
                                AppData.CmdMgr.InvokeCommand(CmdId.EditMoveItemRight);
                                cancle = true;
                                break;
                            case Keys.Up:
                                AppData.CmdMgr.InvokeCommand(CmdId.EditMoveItemUp);
                                cancle = true;
                                break;
                            case Keys.Down:
                                AppData.CmdMgr.InvokeCommand(CmdId.EditMoveItemDown);
                                cancle = true;
                                break;
                        }
                    }
                }
                    
                if(cancle)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }



    }
}
