/*
 * Draws an arrow-shaped marker for a map coordinate. A five-vertex outline is scaled by PointSize,
 * rotated by Angle degrees about its origin and shifted to the coordinate's client point. It is
 * then filled with the inherited Brush and outlined with Pen. The scaled outline is built once, on
 * the first draw. Both point arrays are reused by every later draw of the same instance.
 */
using System;
using System.Drawing;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;
using Point = System.Drawing.Point;

namespace ESRI.ArcGIS.Mobile.Gps
{
    internal class ArrowPaintOperation : PointPaintOperation
    {
        public ArrowPaintOperation()
        {
        }

        public ArrowPaintOperation(Color lineColor, short lineWidth, short lineTransparency, Color fillColor, 
            short fillTransparency, short pointSize)
            : base(lineColor, lineWidth, lineTransparency, fillColor, fillTransparency, pointSize, PointPaintStyle.Circle)
            
        {
        }

        /// <summary>
        /// Template vertices in pixels for a PointSize of 20; (0,-9) lies farthest from the origin.
        /// </summary>
        Point[] m_points = new Point[] {
            new Point(-5, 7),
            new Point(-1, 3),
            new Point(1, 3),
            new Point(5, 7),
            new Point(0, -9),
        };
        Point[] m_scalePoints;
        Point[] m_drawingPoints;

        public double Angle
        {
            get { return m_angle; }
            set { m_angle = value; }
        }
        double m_angle = 0;

        public override void DrawPoint(Display display, Coordinate coordinate)
        {
            if (display == null)
            {
                throw new ArgumentNullException("display");
            }

            // The client point is the origin that the rotated offsets are added to.
            Point pnt = display.Map.ToClient(coordinate);
            ComputeDrawingPoints(pnt);
            display.Graphics.FillPolygon(Brush, m_drawingPoints);
            display.Graphics.DrawPolygon(Pen, m_drawingPoints);
        }

        const double radianRatio = Math.PI / 180;
        private void ComputeDrawingPoints(Point location)
        {
            if (m_scalePoints == null)
            {
                Initialize();
            }

            double theta = m_angle * radianRatio;

            // Sine and cosine in 16.16 fixed point, so the products below are shifted right by 16.
            // At Angle 90, cosine rounds to 0 and sine is 65536, so a scaled (0,-9) becomes x =
            // -9, y = 0.
            int cosine = Convert.ToInt32(Math.Cos(theta) * 65536);
            int sine = Convert.ToInt32(Math.Sin(theta) * 65536);

            for (int i = 0; i < m_points.Length; i++)
            {
                int x1 = ((m_scalePoints[i].Y * sine) + (m_scalePoints[i].X * cosine)) >> 16;
                int y1 = ((m_scalePoints[i].Y * cosine) - (m_scalePoints[i].X * sine)) >> 16;

                m_drawingPoints[i].X = x1 + location.X;
                m_drawingPoints[i].Y = y1 + location.Y;
            }

        }

        private void Initialize()
        {
            // allocate arrays first time through
            if (m_scalePoints == null)
            {
                m_scalePoints = new Point[m_points.Length];
                m_drawingPoints = new Point[m_points.Length];
            }

            // scale to the appropriate size
            for (int i = 0; i < m_points.Length; ++i)
            {
                // Integer division truncates toward zero: at PointSize 5, (-5,7) becomes (-1,1).
                m_scalePoints[i] 
                    = new Point((m_points[i].X * PointSize)/20, (m_points[i].Y * PointSize)/20);
            }
        }
    }
}
