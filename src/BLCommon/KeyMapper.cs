using System;
using System.Windows.Forms;

namespace BLCommon
{
    /// <summary>
    /// The handheld's F1, F3 and F4 keys act as Esc, Backspace and Space.
    /// </summary>
    public static class KeyMapper
    {
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_KEYUP   = 0x0101;
        private const int WM_CHAR    = 0x0102;

        /// <summary>
        /// A mapped key is delivered to the focused control of the active form; the key it stands
        /// for is returned, and any other key is returned unchanged.
        /// </summary>
        public static Keys CheckAndChangeKey(Keys TheKey)
        {
            switch (TheKey)
            {
            case Keys.F1:
                SendKey(Keys.Escape);
                return Keys.Escape;
            case Keys.F3:
                SendKey(Keys.Back);
                return Keys.Back;
            case Keys.F4:
                SendKey(Keys.Space);
                return Keys.Space;
            default:
                return TheKey;
            }
        }

        /// <summary>
        /// Hands the key down, its character (for Back and Space) and the key up to the control.
        /// </summary>
        public static void SendKey(Keys TheKey)
        {
            if (Form.ActiveForm == null || Form.ActiveForm.ActiveControl == null) return;
            Control TheControl = Form.ActiveForm.ActiveControl;
            IntPtr hWnd = TheControl.Handle;
            Message Msg = Message.Create(hWnd, WM_KEYDOWN, (IntPtr)TheKey, IntPtr.Zero);
            TheControl.WindowTarget.OnMessage(ref Msg);
            if (TheKey == Keys.Back || TheKey == Keys.Space)
            {
                Msg = Message.Create(hWnd, WM_CHAR, (IntPtr)TheKey, IntPtr.Zero);
                TheControl.WindowTarget.OnMessage(ref Msg);
            }
            Msg = Message.Create(hWnd, WM_KEYUP, (IntPtr)TheKey, IntPtr.Zero);
            TheControl.WindowTarget.OnMessage(ref Msg);
        }
    }
}
