using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Net;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
    /// Helpers shared by the pages and controls: disposing, error texts, type tests and drawing.
    /// </summary>
    internal static class Utility
    {
        /// <summary>Disposes the object, if there is one.</summary>
        public static void DisposeAndClearObject(IDisposable disposable)
        {
            if (disposable != null)
                disposable.Dispose();
        }

        /// <summary>
        /// A readable text for a failed web request: the server's status code and description when
        /// it answered with an error, otherwise the message of the exception.
        /// </summary>
        public static string GetErrorMessage(WebException ex)
        {
            if (ex == null)
                return string.Empty;

            HttpWebResponse response = ex.Response as HttpWebResponse;
            if (ex.Status == WebExceptionStatus.ProtocolError && response != null)
            {
                return string.Format(System.Globalization.CultureInfo.CurrentUICulture.NumberFormat,
                    "{0} ({1})", response.StatusDescription, (int)response.StatusCode);
            }
            return ex.Message;
        }

        /// <summary>True for the integer and floating point types.</summary>
        public static bool IsNumeric(this Type type)
        {
            if (type == null)
                return false;

            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Fills the rectangle with a vertical gradient of three stops: a light tint of the colour at
        /// the top, the colour in the middle and a darker shade at the bottom.
        /// </summary>
        public static void CustomGradientFillVertical3(Graphics graphics, Rectangle rectangle, Color color)
        {
            if (rectangle.Width <= 0 || rectangle.Height <= 0)
                return;

            using (LinearGradientBrush brush = new LinearGradientBrush(rectangle, color, color, LinearGradientMode.Vertical))
            {
                ColorBlend blend = new ColorBlend(3);
                blend.Colors = new Color[] { Blend(color, Color.White, 0.5f), color, Blend(color, Color.Black, 0.2f) };
                blend.Positions = new float[] { 0f, 0.5f, 1f };
                brush.InterpolationColors = blend;
                graphics.FillRectangle(brush, rectangle);
            }
        }

        /// <summary>Draws the bitmap at (x, y) with the given opacity, 0 (transparent) to 255 (opaque).</summary>
        public static void DrawAlpha(Graphics graphics, Bitmap bitmap, int alpha, int x, int y)
        {
            if (bitmap == null)
                return;

            ColorMatrix matrix = new ColorMatrix();
            matrix.Matrix33 = Math.Max(0, Math.Min(255, alpha)) / 255f;
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(matrix);
                graphics.DrawImage(bitmap, new Rectangle(x, y, bitmap.Width, bitmap.Height),
                    0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, attributes);
            }
        }

        /// <summary>Fills and outlines a rectangle whose corners are rounded with ellipses of the given size.</summary>
        public static void DrawRoundedRectangle(Graphics graphics, Pen pen, SolidBrush brush, Rectangle rectangle, Size corner)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                int w = Math.Min(corner.Width, rectangle.Width);
                int h = Math.Min(corner.Height, rectangle.Height);
                path.AddArc(rectangle.Left, rectangle.Top, w, h, 180, 90);
                path.AddArc(rectangle.Right - w, rectangle.Top, w, h, 270, 90);
                path.AddArc(rectangle.Right - w, rectangle.Bottom - h, w, h, 0, 90);
                path.AddArc(rectangle.Left, rectangle.Bottom - h, w, h, 90, 90);
                path.CloseFigure();

                if (brush != null)
                    graphics.FillPath(brush, path);
                if (pen != null)
                    graphics.DrawPath(pen, path);
            }
        }

        private static Color Blend(Color color, Color with, float amount)
        {
            return Color.FromArgb(color.A,
                (int)(color.R + (with.R - color.R) * amount),
                (int)(color.G + (with.G - color.G) * amount),
                (int)(color.B + (with.B - color.B) * amount));
        }
    }
}
