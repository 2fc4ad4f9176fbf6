/*
 * Measures how tall a string renders when wrapped to a given width, using the native DrawText call
 * in calculate-only mode. GetTextHeight creates a 1x1 offscreen bitmap to obtain a device context
 * and selects the font into it. It then asks DrawText to compute the wrapped rectangle and returns
 * that rectangle's bottom edge, restoring and freeing every native handle it took. NativeMethods
 * holds the P/Invoke declarations, the DrawText flags and the RECT layout that DrawText fills in.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    internal static class TextRenderingHelper
    {
        /// <summary>
        /// Calculates the height of text. For example, used to compute itemHeight of a sizeable listview
        /// </summary>
        /// <param name="font">the font</param>
        /// <param name="width">the width text rectangle is allowed to have</param>
        /// <param name="text">The text</param>
        /// <param name="hAlignment">Horizontal alignment of the text</param>
        /// <remarks>Max height is 32,768 - see msdn http://msdn.microsoft.com/en-us/library/6s3bz2fd.aspx</remarks>
        public static int GetTextHeight(System.Drawing.Font font, int width, string text, StringAlignment hAlignment)
        {
            // Returned unchanged when DrawText signals failure by returning zero.
            int finalHeight = -1;
            
            NativeMethods.RECT fontRect = new NativeMethods.RECT();

            Bitmap offscreenBmp = null;
            Graphics offscreenGraphics = null;

            // A count of -1 tells DrawText that the string is null-terminated, so the whole string
            // is measured.
            const int INVALID_CHAR = -1;

            IntPtr hFont = IntPtr.Zero;
            IntPtr hDC = IntPtr.Zero;
            IntPtr hOldFont = IntPtr.Zero;

            string textToMeasure = text;
            // Null or empty text is replaced with a resource sample string, so the result is the
            // height of one line rather than zero.
            if (string.IsNullOrEmpty(textToMeasure))
            {
				textToMeasure = Resources.MeasureFontHeightString;
            }

            try
            {
                // The bitmap exists only to give the Graphics a device context; nothing is drawn
                // on it.
                offscreenBmp = new Bitmap(1, 1);
                offscreenGraphics = Graphics.FromImage(offscreenBmp);

                // ToHfont creates a native font, which must be deleted in finally.
                hFont = font.ToHfont();

                hDC = offscreenGraphics.GetHdc();
                // The previous font is kept so it can be selected back before the new one is
                // deleted.
                hOldFont = NativeMethods.SelectObject(hDC, hFont);

                // set the temp rect to be as wide as the available space
                fontRect.right = width;

                // DT_CALCRECT makes DrawText compute the rectangle without drawing, and
                // DT_WORDBREAK wraps lines at the right edge, so the rectangle grows downward from
                // a top of 0. For example, at width 200 a text that wraps to three 16-pixel lines
                // leaves bottom at 48.
                int wFormat = NativeMethods.DT_CALCRECT | NativeMethods.DT_TOP | NativeMethods.DT_NOCLIP | NativeMethods.DT_WORDBREAK;
                if (hAlignment == StringAlignment.Center)
                {
                    wFormat = wFormat | NativeMethods.DT_CENTER;
                }
                else if (hAlignment == StringAlignment.Near)
                {
                    // default is LEFT
                    wFormat = wFormat | NativeMethods.DT_LEFT;
                }
                else if (hAlignment == StringAlignment.Far)
                {
                    wFormat = wFormat | NativeMethods.DT_RIGHT;
                }
                int hResult = NativeMethods.DrawText(hDC, textToMeasure, INVALID_CHAR, ref fontRect, wFormat);

                if (hResult != 0)
                {
                    finalHeight = fontRect.bottom;
                }
            }
            catch
            {
                // Exceptions reach the caller unchanged, after finally has released the native
                // handles.
                throw;
            }
            finally
            {
                // Cleanup runs in reverse order of acquisition: the old font is restored, the
                // created font deleted, and the DC released, and only then are the bitmap and
                // Graphics disposed.
                if (hOldFont != IntPtr.Zero)
                {
                    NativeMethods.SelectObject(hDC, hOldFont);
                }
                if (hFont != IntPtr.Zero)
                {
                    NativeMethods.DeleteObject(hFont);
                }
                if (hDC != IntPtr.Zero)
                {
                    offscreenGraphics.ReleaseHdc(hDC);
                }

                if (offscreenBmp != null)
                {
                    offscreenBmp.Dispose();
                }
                if (offscreenGraphics != null)
                {
                    offscreenGraphics.Dispose();
                }
            }
            return finalHeight;
        }

        #region Native Methods

        /// <summary>
        /// Class for calling native methods
        /// </summary>
        internal static class NativeMethods
        {
            /// <summary>
            /// These are Win32 DrawText format flags. DT_LEFT and DT_TOP are zero, so OR-ing them
            /// into the format leaves it unchanged.
            /// </summary>
            internal const int DT_CALCRECT = 0x0400;
            internal const int DT_CENTER = 0x0001;
            internal const int DT_LEFT = 0x0000;
            internal const int DT_RIGHT = 0x0002;
            internal const int DT_TOP = 0x00000000;
            internal const int DT_WORDBREAK = 0x00000010;
            internal const int DT_NOCLIP = 0x00000100;
            
            /// <summary>
            /// coredll.dll is the Windows CE system library, so these imports resolve only on that
            /// platform.
            /// </summary>
            [DllImport("coredll.dll", SetLastError = true)]
            internal static extern int DeleteObject(IntPtr hObject);

            [DllImport("coredll.dll", SetLastError = true)]
            internal static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

            [DllImport("coredll.dll", SetLastError = true)]
            internal static extern int DrawText(IntPtr hdc, string lpStr, int nCount, ref RECT lpRect, int wFormat);

            /// <summary>
            /// The field order matches the native RECT, which DrawText reads and writes through its
            /// ref parameter.
            /// </summary>
            internal struct RECT
            {
                public int left;
                public int top;
                public int right;
                public int bottom;
            }
        }

        #endregion
    }
}
