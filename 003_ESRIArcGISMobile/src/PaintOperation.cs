using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Xml;
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile
{
    /// <summary>
    /// One drawing step of a Symbol. A geometry is drawn by calling every operation of the symbol
    /// in turn; each operation draws the parts of the geometry it applies to through the Display.
    /// The base draws nothing; the subclasses override what they draw.
    /// </summary>
    public abstract class PaintOperation : IDisposable, ICloneable
    {
        protected PaintOperation()
        {
        }

        /// <summary>Copy constructor; Clone calls the copy constructor of the actual type.</summary>
        protected PaintOperation(PaintOperation other)
        {
            if (other == null)
                throw new ArgumentNullException("other");
        }

        ~PaintOperation()
        {
            Dispose(false);
        }

        /// <summary>Number of pixels the operation draws beyond the geometry.</summary>
        public virtual int FringeSize
        {
            get { return 0; }
        }

        public virtual void Draw(Display display, IGeometry geometry)
        {
        }

        public virtual void DrawPoint(Display display, Coordinate coordinate)
        {
        }

        public virtual void DrawPoint(Display display, Coordinate coordinate, short pointSize)
        {
            DrawPoint(display, coordinate);
        }

        public virtual void DrawMultipoint(Display display, ICollection<Coordinate> coordinates)
        {
            if (coordinates == null)
                return;
            foreach (Coordinate coordinate in coordinates)
                DrawPoint(display, coordinate);
        }

        public virtual void DrawLine(Display display, Coordinate coordinate1, Coordinate coordinate2)
        {
        }

        public virtual void DrawLine(Display display, ICollection<Coordinate> coordinates)
        {
        }

        public virtual void DrawArea(Display display, ICollection<Coordinate> coordinates)
        {
        }

        public virtual void ReadXml(XmlReader reader)
        {
        }

        public virtual void WriteXml(XmlWriter writer)
        {
        }

        public virtual object Clone()
        {
            ConstructorInfo copyConstructor = GetType().GetConstructor(
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { GetType() }, null);
            if (copyConstructor == null)
                throw new InvalidOperationException(string.Format(Properties.Resources.InvalidOperationException_CantFindCloneConstructor, GetType()));
            return copyConstructor.Invoke(new object[] { this });
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>The color with the given alpha (0 transparent, 255 opaque).</summary>
        public static Color FromArgb(int alpha, Color color)
        {
            return Color.FromArgb(Math.Max(0, Math.Min(alpha, 255)), color);
        }

        public static Pen CreatePen(int alpha, Color color, int width)
        {
            return new Pen(FromArgb(alpha, color), width);
        }

        public static SolidBrush CreateBrush(int alpha, Color color)
        {
            return new SolidBrush(FromArgb(alpha, color));
        }
    }
}
