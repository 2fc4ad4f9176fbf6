/*
 * Scrolls a native window by posting WM_HSCROLL and WM_VSCROLL messages with line or page codes,
 * as if its scroll bar had been used. The target handle is fixed in the constructor. It is a plain
 * control's own handle, or, for a WebBrowser, a window found by walking the browser's native child
 * windows. Messages are posted, not sent, so each method returns before the window scrolls.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.WindowsCE.Forms;


namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    internal class ScrollBarHelper
    {
        private IntPtr handle;
        public ScrollBarHelper(System.Windows.Forms.Control c)
        {
            if (c is System.Windows.Forms.WebBrowser)
            {
                // For a WebBrowser the target is the next sibling of the first child of its first
                // child, looked up once here.
                IntPtr fristChild = NativeMethods.GetWindow(c.Handle, NativeMethods.GW.CHILD);
                IntPtr secondChild = NativeMethods.GetWindow(fristChild, NativeMethods.GW.CHILD);
                handle = NativeMethods.GetWindow(secondChild, NativeMethods.GW.HWNDNEXT);
            }
            else
                handle = c.Handle;
        }

        public void LineRight()
        {
            // Win32 shares scroll codes between bars, so the down and up codes move a horizontal
            // bar right and left.
            SendMessage(NativeMethods.WM_HSCROLL, NativeMethods.SB_LINEDOWN);
        }

        public void LineLeft()
        {
            SendMessage(NativeMethods.WM_HSCROLL, NativeMethods.SB_LINEUP);
        }

        public void PageRight()
        {
            SendMessage(NativeMethods.WM_HSCROLL, NativeMethods.SB_PAGEDOWN);
        }

        public void PageLeft()
        {
            SendMessage(NativeMethods.WM_HSCROLL, NativeMethods.SB_PAGEUP);
        }

        public void LineDown()
        {
            SendMessage(NativeMethods.WM_VSCROLL, NativeMethods.SB_LINEDOWN);
        }

        public void LineUp()
        {
            SendMessage(NativeMethods.WM_VSCROLL, NativeMethods.SB_LINEUP);
        }

        public void PageDown()
        {
            SendMessage(NativeMethods.WM_VSCROLL, NativeMethods.SB_PAGEDOWN);
        }

        public void PageUp()
        {
            SendMessage(NativeMethods.WM_VSCROLL, NativeMethods.SB_PAGEUP);
        }

        private void SendMessage(int msg, int value)
        {
            // wParam carries the scroll code, and lParam is set to the target handle itself.
            Message m = Message.Create(handle, msg, (IntPtr)value, handle);
            MessageWindow.PostMessage(ref m);
        }

        private static class NativeMethods
        {
            /// <summary>
            /// Values passed to GetWindow to pick which related window it returns; only CHILD and
            /// HWNDNEXT are used.
            /// </summary>
            internal enum GW : int
            {
                HWNDFIRST = 0,
                HWNDLAST = 1,
                HWNDNEXT = 2,
                HWNDPREV = 3,
                OWNER = 4,
                CHILD = 5,
            }

            internal const int WM_HSCROLL = 276; // 0x0114
            internal const int WM_VSCROLL = 277; // 0x0115
            internal const int SB_LINEUP = 0;
            internal const int SB_LINEDOWN = 1;
            internal const int SB_PAGEUP = 2;
            internal const int SB_PAGEDOWN = 3;

            [DllImport("coredll.dll")]
            internal static extern IntPtr GetWindow(IntPtr hWnd, GW uCmd);
        }
    }
}
