namespace ESRI.ArcGIS.Mobile
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using ESRI.ArcGIS.Mobile.Geometries;
    using ESRI.ArcGIS.Mobile.Native;
    using Point = System.Drawing.Point;

    /// <summary>
    /// Represents a drawing display.
    /// </summary>
    public sealed class Display : IDisposable
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="map">
        /// The <see cref="Map"/> for which the new display will draw.
        /// </param>
        internal Display(Map map)
        {
            m_map = map;
            // The result is not checked. If the map has no native handle or creation fails,
            // m_image and m_graphics stay null.
            Setup(IntPtr.Zero);
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~Display()
        {
            Dispose(false);
        }

        /// <summary>
        /// Creates a core display.
        /// </summary>
        /// <param name="imageHandle">A handle to a cached core image, or <see cref="IntPtr.Zero"/>
        /// to use this display's offscreen image instead.</param>
        /// <returns><em>true</em> if successful; <em>false</em> otherwise.</returns>
        private bool Setup(IntPtr imageHandle)
        {
            // Setup runs at most once per canvas. Cleanup nulls m_image, which is the only way to
            // let it build a new canvas.
            if (m_image != null)
                return true;

            if (m_map.NativeHandle == IntPtr.Zero)
                return false;

            // With a cached image the canvas draws into that image. Otherwise the map creates its
            // own offscreen canvas.
            if (imageHandle != IntPtr.Zero)
                m_canvasHandle = MobileCoreApi.Canvas_CreateFromImage(imageHandle);
            else
                m_canvasHandle = MobileCoreApi.Map_CreateCanvas(m_map.NativeHandle, true);
            if (m_canvasHandle == IntPtr.Zero)
                return false;

            // The parameter is reused to hold the canvas's own image, which may differ from the
            // handle passed in.
            imageHandle = MobileCoreApi.Canvas_GetImage(m_canvasHandle);
            if (imageHandle == IntPtr.Zero)
                return false;

            m_image = new MapImage(imageHandle);
            // The local image reference is released once wrapped, the same create, hand over and
            // release pattern used for pens, brushes and fonts below.
            MobileCoreApi.Image_Release(imageHandle);

            // Created last, so a Graphics exists only when the canvas and image were both
            // obtained.
            m_graphics = Graphics.FromHdc(this.Handle);

            return true;
        }

        /// <summary>
        /// Gets a core handle to the native display.
        /// </summary>
        internal IntPtr Canvas
        {
            get { return m_canvasHandle; }
        }

        /// <summary>
        /// Gets a handle to the offscreen bitmap for this <see cref="Display"/>.
        /// </summary>
        public IntPtr Handle
        {
            get { return MobileCoreApi.Canvas_GetGDIHandle(m_canvasHandle); }
        }

        /// <summary>
        /// Gets the <see cref="Graphics"/> for this <see cref="Display"/>.
        /// </summary>
        public Graphics Graphics
        {
            get { return m_graphics; }
        }

        /// <summary>
        /// Closes the native display.
        /// </summary>
        internal void Cleanup()
        {
            // The Graphics was created from the canvas's device context, so it is disposed before
            // the canvas is released.
            if (m_graphics != null)
            {
                m_graphics.Dispose();
                m_graphics = null;
            }

            if (m_canvasHandle != IntPtr.Zero)
            {
                MobileCoreApi.Canvas_Release(m_canvasHandle);
                m_canvasHandle = IntPtr.Zero;
            }

            if (m_image != null)
            {
                m_image.Dispose();
                m_image = null;
            }

            // The cached pen, brush and font must be cleared with the canvas. Otherwise the
            // Install methods would match a stale cache entry and skip setting them on a new
            // canvas.
            m_pen = null;
            m_brush = null;
            m_font = null;
        }
        /// <summary>
        /// Gets the <see cref="Map"/> for which this <see cref="Display"/> is drawing.
        /// </summary>
        public Map Map
        {
            get { return m_map; }
        }

        /// <summary>
        /// Gets the <see cref="MapImage"/> target for this <see cref="Display"/>.
        /// </summary>
        public MapImage OffscreenImage
        {
            get { return m_image; }
        }

        /// <summary>
        /// Gets the <see cref="Envelope"/> of this <see cref="Display"/>'s map.
        /// </summary>
        public Envelope Extent
        {
            get { return m_map.GetExtent(); }
        }

        /// <summary>
        /// Gets a <see cref="Rectangle"/> which represents the area of this
        /// <see cref="Display"/> in which it is legal to draw.
        /// </summary>
        public Rectangle ClientRectangle
        {
            // Always anchored at 0,0 and sized to the offscreen image, independent of the map
            // extent.
            get { return new Rectangle(0, 0, m_image.Width, m_image.Height); }
        }

        /// <summary>
        /// Gets whether the <see cref="Map"/> has prematurely stopped drawing
        /// in response to a cancellation request.
        /// </summary>
        public bool DrawingCancelled
        {
            get { return m_map.DrawingCancelled; }
        }

        /// <summary>
        /// Returns a bitmap containing the specified rectangular portion of the
        /// offscreen display (essentially a "snapshot").
        /// </summary>
        /// <param name="rect">The portion of the display to bitmap.</param>
        /// <returns>The bitmapped representation of the display.</returns>
        public Bitmap GetBitmap(Rectangle rect)
        {
            // The snapshot is 24-bit, so any alpha is dropped. The caller owns and must dispose
            // the returned bitmap. A zero width or height makes the Bitmap constructor throw
            // ArgumentException.
            Bitmap displayBitmap = new Bitmap(rect.Width, rect.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(displayBitmap))
            {
                IntPtr destHdc = g.GetHdc();
                // Copies from the display's own device context starting at rect.Left and rect.Top
                // into the new bitmap's origin.
                WindowsApi.BitBlt(destHdc, 0, 0, rect.Width, rect.Height, this.Handle, rect.Left, rect.Top, (uint)WindowsApi.BitBltRop.SRCCOPY);
                // The device context must be released before the Graphics is disposed at the end
                // of the using block.
                g.ReleaseHdc(destHdc);
            }
            return displayBitmap;
        }

        /// <summary>
        /// Draws a geographic point with a coordinate pen, a coordinate brush, and coordinate size.
        /// </summary>
        /// <param name="pen">
        /// The <see cref="Pen"/> with which to draw the outline of the point,
        /// or <em>null</em> to not draw the outline.
        /// </param>
        /// <param name="brush">
        /// The <see cref="SolidBrush"/> with which to fill the interior of the point,
        /// or *null* to not fill the interior.
        /// </param>
        /// <param name="size">The point size, specified in screen pixels.</param>
        /// <param name="coordinate">The <see cref="Coordinate"/> of the point to draw.</param>
        public void DrawPoint(Pen pen, SolidBrush brush, int size, Coordinate coordinate)
        {
            // A null or empty coordinate is skipped silently. The Geometries.Point overload throws
            // on a null point instead.
            if ((coordinate == null) || coordinate.IsEmpty)
                return;

            // A size of zero passes here but yields a zero map distance and is rejected below.
            if (size < 0)
                return;

            // Project out the pixel size.
            double mapSize = 0.0;
            // Pixels become map units at the current map scale. For example, if the map shows 2
            // map units per pixel, a size of 10 gives 20.
            MobileCoreApi.Map_ConvertDistanceToMap(m_map.NativeHandle, ref mapSize, size);
            // This also catches a failed or degenerate conversion, so no zero-size ellipse is
            // drawn.
            if (mapSize <= 0.0)
                return;

            // Create a bounding box centered at the coordinate whose width and height equals
            // the radius of the point.
            Envelope bbox = new Envelope(coordinate, coordinate);
            bbox.Resize(mapSize, mapSize);

            // Draw the ellipse.
            DrawEllipse(pen, brush, bbox);
        }

        /// <summary>
        /// Draws a <see cref="Geometries.Point"/> with a pen, a coordinate brush, and coordinate size.
        /// </summary>
        /// <param name="pen">The <see cref="Pen"/> with which to draw the outline of the point,
        /// or *null* to not draw the outline.</param>
        /// <param name="brush">The <see cref="SolidBrush"/> with which to fill the interior of the point,
        /// or <em>null</em> to not fill the interior.</param>
        /// <param name="size">The point size, specified in screen pixels.</param>
        /// <param name="point">The geometry to draw.</param>
        public void DrawPoint(Pen pen, SolidBrush brush, int size, Geometries.Point point)
        {
            if (point == null)
                throw new ArgumentNullException("point");

            DrawPoint(pen, brush, size, point.Coordinate);
        }

        /// <summary>
        /// Draws a <see cref="Multipoint"/> with a pen, a brush, and a size.
        /// </summary>
        /// <param name="pen">The <see cref="Pen"/> with which to draw the outline of the point,
        /// or *null* to not draw the outline.</param>
        /// <param name="brush">The <see cref="SolidBrush"/> with which to fill the interior of the point,
        /// or <em>null</em> to not fill the interior.</param>
        /// <param name="size">The point size, specified in screen pixels.</param>
        /// <param name="points">The geometry to draw.</param>
        public void DrawMultipoint(Pen pen, SolidBrush brush, int size, Multipoint points)
        {
            if (points == null)
                throw new ArgumentNullException("points");

            IList<CoordinateCollection> coordinateCollections = points.Parts;

            foreach (CoordinateCollection coordinateCollection in coordinateCollections)
            {
                foreach (Coordinate coord in coordinateCollection)
                {
                    // Null or empty coordinates inside a part are skipped by DrawPoint rather than
                    // throwing.
                    this.DrawPoint(pen, brush, size, coord);
                }
            }
        }

        /// <summary>
        /// Draws a geographic multipoint with a coordinate pen, a coordinate brush, and size.
        /// </summary>
        /// <param name="pen">
        /// The <see cref="Pen"/> with which to draw the outline of the point,
        /// or <em>null</em> to not draw the outline.
        /// </param>
        /// <param name="brush">
        /// The <see cref="SolidBrush"/> with which to fill the interior of the point,
        /// or *null* to not fill the interior.
        /// </param>
        /// <param name="size">The point size, specified in screen pixels.</param>
        /// <param name="coordinates">The <see cref="Coordinate"/>s of the multipoint to draw.</param>
        public void DrawMultipoint(Pen pen, SolidBrush brush, int size, ICollection<Coordinate> coordinates)
        {
            if (coordinates == null)
                throw new ArgumentNullException("coordinates");

            foreach (Coordinate coordinate in coordinates)
            {
                DrawPoint(pen, brush, size, coordinate);
            }
        }

        /// <summary>
        /// Draws a geographic line between two coordinates with a pen.
        /// </summary>
        /// <param name="pen">The <see cref="Pen"/> with which to draw the line.</param>
        /// <param name="startCoordinate">The start coordinate of the line.</param>
        /// <param name="endCoordinate">The end coordinate of the line.</param>
        public void DrawLine(Pen pen,
            Coordinate startCoordinate, Coordinate endCoordinate)
        {
            if (startCoordinate == null)
                throw new ArgumentNullException("startCoordinate");
            if (endCoordinate == null)
                throw new ArgumentNullException("endCoordinate");
            // Null coordinates throw but empty ones return quietly. A null pen also returns,
            // because a line has no fill.
            if ((pen == null) || startCoordinate.IsEmpty || endCoordinate.IsEmpty)
                return;

            // Convert the coordinate pair to screen points.
            double x = startCoordinate.X;
            double y = startCoordinate.Y;
            Point startPoint = Point.Empty;
            // Both ends are converted before the pen is installed, so a failed install wastes only
            // the conversion.
            MobileCoreApi.Map_ConvertPointToScreen(m_map.NativeHandle, ref startPoint, ref x, ref y);

            x = endCoordinate.X;
            y = endCoordinate.Y;
            Point endPoint = Point.Empty;
            MobileCoreApi.Map_ConvertPointToScreen(m_map.NativeHandle, ref endPoint, ref x, ref y);

            // Install the pen.
            if (!InstallPen(pen))
                return;

            // Draw the line.
            MobileCoreApi.Canvas_DrawLine(m_canvasHandle, ref startPoint, ref endPoint);
        }

        /// <summary>
        /// Draws a geographic envelope with a pen and a coordinate brush.
        /// </summary>
        /// <param name="pen">The <see cref="Pen"/> with which to draw the outline of the envelope,
        /// or <em>null</em> to not draw the outline.</param>
        /// <param name="brush">The <see cref="SolidBrush"/> with which to fill the interior of the envelope,
        /// or *null* to not fill the interior.</param>
        /// <param name="envelope">The <see cref="Envelope"/> to draw.</param>
        public void DrawEnvelope(Pen pen, SolidBrush brush, Envelope envelope)
        {
            if (envelope == null)
                throw new ArgumentNullException("envelope");
            // With neither pen nor brush there is nothing to draw, so the conversion and install
            // are skipped.
            if (envelope.IsEmpty || ((pen == null) && (brush == null)))
                return;

            // Convert the coordinate pair to screen rectangle.
            CoreEnvelope screenRect = new CoreEnvelope();
            MobileCoreApi.Map_ConvertRectToScreen(m_map.NativeHandle, screenRect, envelope, true);

            // Install the pen and the brush.
            if (!InstallPen(pen) || !InstallBrush(brush))
                return;

            // Draw the rectangle.
            if (brush != null)
                MobileCoreApi.Canvas_FillRectangle(m_canvasHandle, screenRect);
            if (pen != null)
                MobileCoreApi.Canvas_DrawRectangle(m_canvasHandle, screenRect);
        }

        /// <summary>
        /// Draws a geographic envelope with a pen and a coordinate brush.
        /// </summary>
        /// <param name="pen">The <see cref="Pen"/> with which to draw the outline of the envelope,
        /// or <em>null</em> to not draw the outline.</param>
        /// <param name="brush">The <see cref="SolidBrush"/> with which to fill the interior of the envelope,
        /// or *null* to not fill the interior.</param>
        /// <param name="envelope">The <see cref="Envelope"/> to draw.</param>
        public void DrawEllipse(Pen pen, SolidBrush brush, Envelope envelope)
        {
            if (envelope == null)
                throw new ArgumentNullException("envelope");
            if (envelope.IsEmpty || ((pen == null) && (brush == null)))
                return;

            // Convert the coordinate pair to screen rectangle.
            CoreEnvelope screenRect = new CoreEnvelope();
            MobileCoreApi.Map_ConvertRectToScreen(m_map.NativeHandle, screenRect, envelope, true);

            // Install the pen and the brush.
            if (!InstallPen(pen) || !InstallBrush(brush))
                return;

            // Draw the ellipse.
            if (brush != null)
                MobileCoreApi.Canvas_FillEllipse(m_canvasHandle, screenRect);
            if (pen != null)
                MobileCoreApi.Canvas_DrawEllipse(m_canvasHandle, screenRect);
        }

        /// <summary>
        /// Converts a collection of geographic coordinates to an array of screen points.
        /// </summary>
        /// <param name="coordinates">The coordinates to convert.</param>
        /// <returns>An array of <see cref="Point"/>s.</returns>
        private Point[] ConvertCoordinates(ICollection<Coordinate> coordinates)
        {
            // The array is sized from Count and filled in enumeration order, so the collection
            // must enumerate exactly Count items. A null item throws here.
            Point[] points = new Point[coordinates.Count];

            int index = 0;
            foreach (Coordinate coordinate in coordinates)
            {
                double x = coordinate.X;
                double y = coordinate.Y;
                // The screen point is written straight into the array slot by reference.
                MobileCoreApi.Map_ConvertPointToScreen(m_map.NativeHandle, ref points[index], ref x, ref y);
                index++;
            }

            return points;
        }

        /// <summary>
        /// Draws a geographic polyline with a pen.
        /// </summary>
        /// <param name="pen">The <see cref="Pen"/> with which to draw the line segments,
        /// or *null* to not draw the lines.</param>
        /// <param name="polyline">The path of points, defining the
        ///  vertices of each line segment.</param>
        public void DrawPolyline(Pen pen, Polyline polyline)
        {
            if (polyline == null)
                throw new ArgumentNullException("polyline");
            // The install runs only when a pen is given and the geometry is non-empty, so a null
            // pen never clears the canvas pen here.
            if (polyline.IsEmpty || (pen == null) || !InstallPen(pen))
                return;

            for (int i = 0; i < polyline.PartCount; ++i)
            {
                CoordinateCollection coords = polyline.GetPart(i);
                // Each part is drawn as its own polyline, so consecutive parts are not joined.
                MobileCoreApi.Canvas_DrawPolyline(m_canvasHandle, ConvertCoordinates(coords), coords.Count);
            }
        }

        /// <summary>
        /// Draws a geographic polyline with a pen.
        /// </summary>
        /// <param name="pen">The <see cref="Pen"/> with which to draw the line segments,
        /// or *null* to not draw the lines.</param>
        /// <param name="coordinates">The path of points, defining the
        /// vertices of each line segment.</param>
        public void DrawPolyline(Pen pen, ICollection<Coordinate> coordinates)
        {
            if (coordinates == null)
                throw new ArgumentNullException("coordinates");
            if (pen ==  null)
                return;
            if (!InstallPen(pen))
                return;

            MobileCoreApi.Canvas_DrawPolyline(m_canvasHandle, ConvertCoordinates(coordinates), coordinates.Count);
        }

        /// <summary>
        /// Draws a polygon defined by a collection of points, with a pen and
        /// a brush.
        /// </summary>
        /// <param name="pen">The <see cref="Pen"/> with which to draw the outline
        /// of the polygon, or <em>null</em> to not draw the outline.</param>
        /// <param name="brush">The <see cref="SolidBrush"/>
        /// with which to fill the polygon, or *null* to not fill the polygon.</param>
        /// <param name="polygon">The <see cref="Polygon"/> to draw.</param>
        public void DrawPolygon(Pen pen, SolidBrush brush, Polygon polygon)
        {
            if (polygon == null)
                throw new ArgumentNullException("polygon");

            // The pen and brush are installed before the native polygon is created, so a failed
            // install returns without anything to release.
            if (polygon.IsEmpty || ((pen == null) && (brush == null)) || !InstallPen(pen) || !InstallBrush(brush))
                return;

            // Create a super polygon.
            IntPtr superPolyHandle = MobileCoreApi.SuperPolygon_Create();
            if (superPolyHandle == IntPtr.Zero)
                return;

            // All parts go into one native polygon, which is then filled and outlined with one
            // call each. Polylines, by contrast, are drawn part by part.
            for (int i = 0; i < polygon.PartCount; ++i)
            {
                CoordinateCollection coords = polygon.GetPart(i);
                MobileCoreApi.SuperPolygon_AddPart(superPolyHandle, ConvertCoordinates(coords), coords.Count);
            }
            if (brush != null)
                MobileCoreApi.Canvas_FillSuperPolygon(m_canvasHandle, superPolyHandle);
            if (pen != null)
                MobileCoreApi.Canvas_DrawSuperPolygon(m_canvasHandle, superPolyHandle);
            // Released on every path that created it, after both draw calls.
            MobileCoreApi.SuperPolygon_Release(superPolyHandle);
        }

        /// <summary>
        /// Draws a polygon defined by a collection of points, with a pen and
        /// a brush.
        /// </summary>
        /// <param name="pen">The <see cref="Pen"/> with which to draw the outline
        /// of the polygon, or <em>null</em> to not draw the outline.</param>
        /// <param name="brush">The <see cref="SolidBrush"/>
        /// with which to fill the polygon, or *null* to not fill the polygon.</param>
        /// <param name="shell">A collection of <see cref="Coordinate"/>s
        /// defining the boundary of the polygon.</param>
        public void DrawPolygon(Pen pen, SolidBrush brush, ICollection<Coordinate> shell)
        {
            if (shell == null)
                throw new ArgumentNullException("shell");
            if ((pen == null) && (brush == null))
                return;
            if (!InstallPen(pen) || !InstallBrush(brush))
                return;

            Point[] screenPts = ConvertCoordinates(shell);

            // After a successful install these fields equal pen and brush, so a null argument
            // skips its step.
            if (m_brush != null)
                MobileCoreApi.Canvas_FillPolygon(m_canvasHandle, screenPts, shell.Count);
            if (m_pen != null)
                MobileCoreApi.Canvas_DrawPolygon(m_canvasHandle, screenPts, shell.Count);
        }

        /// <summary>
        /// Draws a geometry with a pen and a brush.
        /// </summary>
        /// <param name="pen">The <see cref="Pen"/> with which to draw the outline of the geometry,
        /// or <em>null</em> to not draw an outline.</param>
        /// <param name="brush">The <see cref="SolidBrush"/>
        /// with which to fill the geometry, or *null* to not fill the geometry.</param>
        /// <param name="pointSize">The point size, specified in screen pixels.</param>
        /// <param name="geometry">The <see cref="IGeometry"/> to draw.</param>
        public void DrawGeometry(Pen pen, SolidBrush brush, int pointSize, IGeometry geometry)
        {
            if (geometry == null)
                throw new ArgumentNullException("geometry");
            if (geometry.IsEmpty)
                return;

            // Only the listed geometry types are drawn; anything else is ignored without error.
            // Polylines ignore the brush and point size.
            switch (geometry.GeometryType)
            {
                case GeometryType.Point:
                    DrawPoint(pen, brush, pointSize, ((Geometries.Point)geometry).Coordinate);
                    return;

                case GeometryType.Multipoint:
                    DrawMultipoint(pen, brush, pointSize, (Multipoint)geometry);
                    return;

                case GeometryType.Polyline:
                    DrawPolyline(pen, (Polyline)geometry);
                    return;

                case GeometryType.Polygon:
                    DrawPolygon(pen, brush, (Polygon)geometry);
                    return;

                case GeometryType.Envelope:
                    DrawEnvelope(pen, brush, (Envelope)geometry);
                    return;

                default:
                    return;
            }
        }

        /// <summary>
        /// Draws a map image onto the display surface.
        /// </summary>
        /// <param name="image">The image to draw.</param>
        /// <param name="sourceRect">The rectangle of <paramref name="image"/> to draw.</param>
        /// <param name="x">The x-coordinate at which to draw.</param>
        /// <param name="y">The y-coordinate at which to draw.</param>
        /// <param name="transparency">The percent transparency of the image
        /// when being drawn.</param>
        public void DrawMapImage(MapImage image,
            Rectangle sourceRect, int x, int y, short transparency)
        {
            if (image == null)
                throw new ArgumentNullException("image");

            // Compute an 8-bit transparent alpha value from the percent transparency.
            int transparentPixelValue = 255 - ((Convert.ToInt32(transparency) * 255) / 100);

            // If the image is completely transparent, there's nothing to draw.
            if (transparentPixelValue <= 0)
                return;

            // Convert the source rect.
            CoreEnvelope sourceCoreRect = new CoreEnvelope(sourceRect);

            // Draw at the corner of the display.
            Point dest = new Point(x, y);
            // Only alpha values from 1 to 254 reach the keyed path, so the byte cast cannot wrap.
            // 255 and above, including negative transparency, take the opaque path.
            if (transparentPixelValue < 255)
                MobileCoreApi.Canvas_DrawKeyedImage(m_canvasHandle,
                    image.CoreImage, sourceCoreRect,
                    new MobileCoreApi.CoreColor((byte) 0, (byte) 0, (byte) 0, (byte) transparentPixelValue, false),
                    ref dest);
            else
                MobileCoreApi.Canvas_DrawOpaqueImage(m_canvasHandle, image.CoreImage, sourceCoreRect, ref dest);
        }

        /// <summary>
        /// Draws a map image onto the display surface.
        /// </summary>
        /// <param name="image">The image to draw.</param>
        /// <param name="x">The x-coordinate at which to draw.</param>
        /// <param name="y">The y-coordinate at which to draw.</param>
        /// <param name="transparency">The percent transparency of the image when being drawn.</param>
        public void DrawMapImage(MapImage image, int x, int y, short transparency)
        {
            if (image == null)
                throw new ArgumentNullException("image");

            // The whole image is used as the source rectangle, so the drawn area matches the
            // image's full width and height.
            DrawMapImage(image, new Rectangle(0, 0, image.Width, image.Height), x, y, transparency);
        }

        /// <summary>
        /// Draws text at the specified coordinate.
        /// </summary>
        /// <param name="text">The text to draw.</param>
        /// <param name="font">The font with which to draw the text.</param>
        /// <param name="brush">The brush with which to draw the text.</param>
        /// <param name="coordinate">The location at which to draw the text.</param>
        /// <param name="align">How the text will be aligned relative to the specified point.</param>
        public void DrawText(string text, Font font, SolidBrush brush, Coordinate coordinate, TextAlignment align)
        {
            if (coordinate == null)
                throw new ArgumentNullException("coordinate");
            if (coordinate.IsEmpty)
                return;

            // A brush is required to draw text.
            if (brush == null)
                return;

            // Install the font and brush.
            if (!InstallFont(font, brush))
                return;

            // Convert the coordinate to screen coordinates.
            double x = coordinate.X;
            double y = coordinate.Y;
            Point pt = Point.Empty;
            MobileCoreApi.Map_ConvertPointToScreen(m_map.NativeHandle, ref pt, ref x, ref y);

            // Determine how big the text is.  We'll need this to center the message correctly.
            Size size = Size.Empty;
            // If the text cannot be measured it is not drawn, since the alignment offset would be
            // unknown.
            if (!MobileCoreApi.Canvas_MeasureText(m_canvasHandle, text, ref size))
                return;

            // Compute the final placement.
            TextAlignment textAlign = align;
            // The converted point starts as the text's top-left corner. TopLeft and any unlisted
            // value leave it unchanged. For example, an 80 by 20 text with MiddleCenter moves by
            // -40 and -10. A shift by one halves with truncation, so a width of 51 moves by 25.
            switch (textAlign)
            {
                case TextAlignment.BottomCenter:
                    pt.X -= size.Width >> 1;
                    pt.Y -= size.Height;
                    break;
                case TextAlignment.BottomLeft:
                    pt.Y -= size.Height;
                    break;
                case TextAlignment.BottomRight:
                    pt.X -= size.Width;
                    pt.Y -= size.Height;
                    break;
                case TextAlignment.MiddleCenter:
                    pt.X -= size.Width >> 1;
                    pt.Y -= size.Height >> 1;
                    break;
                case TextAlignment.MiddleLeft:
                    pt.Y -= size.Height >> 1;
                    break;
                case TextAlignment.MiddleRight:
                    pt.X -= size.Width;
                    pt.Y -= size.Height >> 1;
                    break;
                case TextAlignment.TopCenter:
                    pt.X -= size.Width >> 1;
                    break;
                case TextAlignment.TopRight:
                    pt.X -= size.Width;
                    break;
            }

            // Draw the text.
            MobileCoreApi.Canvas_DrawText(m_canvasHandle, text, ref pt);
        }

        /// <summary>
        /// Gets the width and height of the text using the specified font.
        /// </summary>
        /// <param name="text">The text to measure.</param>
        /// <param name="font">The font with which to measure the text.</param>
        /// <returns>The <see cref="TextSize"/> of the text.</returns>
        public TextSize MeasureText(string text, Font font)
        {
            // A null brush leaves the text color as it was, because only the size is needed. If
            // the font cannot be installed the result is TextSize.Empty.
            if (!InstallFont(font, null))
                return TextSize.Empty;

            Size size = Size.Empty;
            // The result of the measurement is not checked. On failure size stays empty and both
            // map distances come out as zero.
            MobileCoreApi.Canvas_MeasureText(m_canvasHandle, text, ref size);

            TextSize textSize = TextSize.Empty;
            // Each screen dimension is converted on its own into map units at the current scale.
            MobileCoreApi.Map_ConvertDistanceToMap(m_map.NativeHandle, ref textSize.Width, size.Width);
            MobileCoreApi.Map_ConvertDistanceToMap(m_map.NativeHandle, ref textSize.Height, size.Height);
            return textSize;
        }

        /// <summary>
        /// Installs the specifed GUI pen into the display.
        /// It manages the GUI pen separately from the drawing code.
        /// </summary>
        /// <param name="pen">The pen to install for drawing.</param>
        /// <returns><em>true</em> if successfull; <em>false</em> otherwise.</returns>
        private bool InstallPen(Pen pen)
        {
            // Determine if the pen is already installed.
            if (object.Equals(pen, m_pen))
                return true;

            // Create a core pen based on the GUI pen.
            if (pen == null)
            {
                // A null pen clears the canvas pen so later outline calls draw nothing stale.
                m_pen = pen;
                MobileCoreApi.Canvas_SetPen(m_canvasHandle, IntPtr.Zero);
                return true;
            }

            // Convert.ToInt32 rounds half to even. A width of 1.5 becomes 2, 2.5 also becomes 2,
            // and 0.4 becomes 0.
            IntPtr hPen = MobileCoreApi.Pen_Create(
                new MobileCoreApi.CoreColor(pen.Color),
                Convert.ToInt32(pen.Width),
                IntPtr.Zero);
            if (hPen == IntPtr.Zero)
                return false;

            // Install the core pen.
            MobileCoreApi.Canvas_SetPen(m_canvasHandle, hPen);

            // Delete the core pen, because the core display must have retained it.
            MobileCoreApi.Pen_Release(hPen);

            // The cache is updated only after the core pen is set. On failure the previous pen
            // stays installed and cached.
            m_pen = pen;
            return true;
        }

        /// <summary>
        /// Installs the specified GUI brush into the display.
        /// It manages the GUI brush separately from the drawing code.
        /// </summary>
        /// <param name="brush">The brush to install for drawing.</param>
        /// <returns><em>true</em> if successful; <em>false</em> otherwise.</returns>
        private bool InstallBrush(SolidBrush brush)
        {
            // Determine if the brush is already installed.
            if (object.Equals(brush, m_brush))
                return true;

            // Create a core brush based on the GUI brush.
            if (brush == null)
            {
                // A null brush clears the canvas brush in the same way as a null pen.
                m_brush = brush;
                MobileCoreApi.Canvas_SetBrush(m_canvasHandle, IntPtr.Zero);
                return true;
            }
            IntPtr hBrush = MobileCoreApi.Brush_Create(new MobileCoreApi.CoreColor(brush.Color));
            if (hBrush == IntPtr.Zero)
                return false;

            // Install the core brush.
            MobileCoreApi.Canvas_SetBrush(m_canvasHandle, hBrush);

            // Delete the core brush, since it must have been retained by the display.
            MobileCoreApi.Brush_Release(hBrush);

            // Updated only after success, like the pen cache, so a failed create leaves the old
            // brush in effect.
            m_brush = brush;
            return true;
        }

        /// <summary>
        /// Installs the specified GUI font into the display.
        /// It manages the font separately from the drawing code.
        /// </summary>
        /// <param name="font">The font to install for drawing.</param>
        /// <param name="brush">
        /// The <see cref="SolidBrush"/> with which to draw the text,
        /// or *null* to leave the current text color unchanged.
        /// </param>
        /// <returns><em>true</em> if successful; <em>false</em> otherwise.</returns>
        private bool InstallFont(Font font, SolidBrush brush)
        {
            // Update the text color.
            if (brush != null)
                MobileCoreApi.Canvas_SetTextColor(m_canvasHandle, new MobileCoreApi.CoreColor(brush.Color));

            // Determine if the font is already installed.
            if (object.Equals(font, m_font))
                return true;

            // Create a core font based on the GUI font.
            if (font == null)
            {
                // A null font clears the canvas font and is cached like any other font.
                m_font = font;
                MobileCoreApi.Canvas_SetFont(m_canvasHandle, IntPtr.Zero);
                return true;
            }

            // Get the font rotation angle.
            double rotationAngle = 0;
            // If the rotation angle cannot be read, the font is not installed and the caller draws
            // nothing.
            if (!MobileCoreApi.QueryFontRotationAngle(ref rotationAngle, font.ToHfont(), true))
                return false;

            IntPtr hFont = MobileCoreApi.Font_Create(
                font.Name,
                Convert.ToInt32(font.Size),
                (font.Style & FontStyle.Bold) == FontStyle.Bold,
                (font.Style & FontStyle.Italic) == FontStyle.Italic,
                (font.Style & FontStyle.Underline) == FontStyle.Underline,
                (font.Style & FontStyle.Strikeout) == FontStyle.Strikeout,
                ref rotationAngle);

            if (hFont == IntPtr.Zero)
                return false;

            // Install the core font.
            MobileCoreApi.Canvas_SetFont(m_canvasHandle, hFont);

            // Delete the core font, since it must have been retained by the display.
            MobileCoreApi.Font_Release(hFont);

            // Updated only after success. A failed rotation query or font creation leaves the
            // previous font installed.
            m_font = font;
            return true;
        }

        /// <summary>
        /// Disposes of the resources (other than memory) used by
        /// this <see cref="Display"/>.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // Cleanup runs only once through Dispose, although Cleanup itself nulls what it frees
            // and can be repeated.
            if (m_disposed)
                return;

            Cleanup();

            m_disposed = true;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, 
        /// releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // After an explicit Dispose the finalizer would have nothing left to do, so it is
            // suppressed.
            GC.SuppressFinalize(this);
        }

        private Map m_map;                  // The map.
        private IntPtr m_canvasHandle;      // Handle to the display.
        private Graphics m_graphics;        // A graphics object for drawing to the display's image.
        private MapImage m_image;           // The image upon which drawing will occur.

        // The GUI pen, brush, and font which have been installed.  We can't just use the
        // GUI objects' handles as a test because the same GDI+ objects can have different
        // handles.
        private Pen m_pen;
        /// <summary>
        /// Kept as Brush, while InstallBrush takes and stores only SolidBrush instances.
        /// </summary>
        private Brush m_brush;
        private Font m_font;

        // Whether we've been disposed.
        private bool m_disposed;
    }
}
