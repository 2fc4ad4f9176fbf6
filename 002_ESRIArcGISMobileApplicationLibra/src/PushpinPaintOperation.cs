/*
 * Draws points and multipoints as a pushpin bitmap whose tip sits on the map location, and hands
 * polylines and polygons to the base point painter. Each coordinate is converted to client pixels.
 * The bitmap, named from its height, is fetched from the application resources and drawn with
 * white treated as transparent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    class PushpinPaintOperation : PointPaintOperation
    {
        public PushpinPaintOperation()
        {
        }

        public override void Draw(Display display, IGeometry geometry)
        {
            // Null or empty geometry draws nothing, and geometry types not listed in the switch
            // are ignored as well.
            if ((geometry == null) || geometry.IsEmpty)
            {
                return;
            }

            switch (geometry.GeometryType)
            {
                case GeometryType.Point:
                    {
                        ESRI.ArcGIS.Mobile.Geometries.Point point = geometry as ESRI.ArcGIS.Mobile.Geometries.Point;
                        this.DrawPoint(display, point.Coordinate);
                        break;
                    }
                case GeometryType.Multipoint:
                    {
                        Multipoint multipoint = geometry as Multipoint;
                        this.DrawMultipoint(display, multipoint.Coordinates);
                        break;
                    }
                case GeometryType.Polyline:
                case GeometryType.Polygon:
                    {
                        base.Draw(display, geometry);
                        break;
                    }
            }
        }

        public override void DrawPoint(Display display, Coordinate coordinate)
        {
            if (display == null)
            {
                throw new ArgumentNullException("display");
            }

            Graphics g = display.Graphics;
            System.Drawing.Point clientPoint = display.Map.ToClient(coordinate);

            int pushpinResourceHeight = 32;

            // The offsets place the pin tip 10 pixels in from the bitmap's left edge and the
            // bitmap height up from its top. Example: client point (100, 200) gives a rectangle
            // starting at (90, 168), so a 32-pixel-tall image ends on row 200.
            int pinBaseOffset = (pushpinResourceHeight == 32) ? 10 : 20;

            int pushpinResourceBaseOffset = pushpinResourceHeight;

            // Builds the resource name PushPin32 with the fixed US culture, so the digits do not
            // depend on the device locale.
            string resourceString = "PushPin" + (pushpinResourceHeight).ToString(ApplicationManager.EnglishUSCulture.NumberFormat);

            Bitmap bitmap = ApplicationManager.GetResourceBitmap(resourceString);

            ImageAttributes att = new ImageAttributes();
            // White pixels are keyed out so only the pin shape covers the map.
            att.SetColorKey(Color.White, Color.White);
            Rectangle rect = new Rectangle(clientPoint.X - pinBaseOffset, clientPoint.Y - pushpinResourceBaseOffset, bitmap.Width, bitmap.Height);

            g.DrawImage(bitmap, rect, 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, att);

            bitmap = null;
        }

        public override void DrawMultipoint(Display display, ICollection<Coordinate> coordinates)
        {
            foreach (Coordinate coordinate in coordinates)
            {
                this.DrawPoint(display, coordinate);
            }
        }

        /// <summary>
        /// Nothing of its own to release; the finally makes sure the base dispose runs whether or
        /// not disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (!disposing)
                {
                    return;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
