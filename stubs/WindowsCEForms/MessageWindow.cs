// Stand-in for the Windows CE window message types (Microsoft.WindowsCE.Forms.Message and MessageWindow). A desktop
// run has no device window manager to queue the message for, so PostMessage hands the message to nothing.
using System;

namespace Microsoft.WindowsCE.Forms
{
    public struct Message
    {
        public IntPtr HWnd;
        public int Msg;
        public IntPtr WParam;
        public IntPtr LParam;

        public static Message Create(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam)
        {
            Message m = new Message();
            m.HWnd = hWnd;
            m.Msg = msg;
            m.WParam = wparam;
            m.LParam = lparam;
            return m;
        }
    }

    public class MessageWindow
    {
        public static void PostMessage(ref Message m)
        {
        }
    }
}
