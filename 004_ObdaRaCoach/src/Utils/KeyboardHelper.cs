/*
 * Tracks whether Shift, Ctrl and Alt are held down by watching key-down and key-up messages before
 * they are dispatched. It sees messages only after being registered as a message filter, for
 * example through Application.AddMessageFilter. Its single lazily created instance keeps the
 * state, which the AltDown, ShiftDown and CtrlDown properties read.
 */
using System.Windows.Forms;

namespace ObdaRa.Coach.Utils
{
    public class KeyboardHelper : IMessageFilter
    {
        public const int WM_KEYDOWN = 0x100;
        public const int WM_KEYUP = 0x101;
        /// <summary>
        /// The SYS variants arrive while Alt is held, so they are needed to see Alt itself and keys
        /// pressed together with it.
        /// </summary>
        public const int WM_SYSKEYDOWN = 0x104;
        public const int WM_SYSKEYUP = 0x105;

        private bool isAlt = false;
        private bool isShift = false;
        private bool isCtrl = false;

        /// <summary>
        /// Created on first access to Instance.
        /// </summary>
        private static KeyboardHelper instance;

        private KeyboardHelper()
        {
        }

        public static KeyboardHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new KeyboardHelper();
                }
                return instance;
            }
        }

        public bool AltDown
        {
            get
            {
                return isAlt;
            }
        }

        public bool ShiftDown
        {
            get
            {
                return isShift;
            }
        }

        public bool CtrlDown
        {
            get
            {
                return isCtrl;
            }
        }

        /// <summary>
        /// WParam holds the virtual-key code, and Keys.Menu is the code for Alt. Returning false
        /// lets every message continue to its control.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN)
            {
                // Check for Alt, Shift and Ctrl key down
                if ((int)m.WParam == (int)Keys.ShiftKey)
                {
                    isShift = true;
                }
                else if ((int)m.WParam == (int)Keys.ControlKey)
                {
                    isCtrl = true;
                }
                else if ((int)m.WParam == (int)Keys.Menu)
                {
                    isAlt = true;
                }
            }
            else if (m.Msg == WM_KEYUP || m.Msg == WM_SYSKEYUP)
            {
                // Check for Alt, Shift and Ctrl key up
                if ((int)m.WParam == (int)Keys.ShiftKey)
                {
                    isShift = false;
                }
                else if ((int)m.WParam == (int)Keys.ControlKey)
                {
                    isCtrl = false;
                }
                else if ((int)m.WParam == (int)Keys.Menu)
                {
                    isAlt = false;
                }
            }

            return false;
        }
    }
}
