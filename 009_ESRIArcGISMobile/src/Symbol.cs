/*
 * A Symbol is an ordered collection of PaintOperation items. It is used to draw geometries, points
 * (optionally with an angle), multipoints, lines and areas on a Display, and it can be saved to
 * and loaded from XML. SketchGraphicLayer enumerates a symbol's operations to find the largest
 * FringeSize, and it calls Draw, DrawMultipoint and DrawPoint to render a sketch.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using ESRI.ArcGIS.Mobile;

namespace ESRI.ArcGIS.Mobile
{
    [Microsoft.CompactFramework.Design.DesktopCompatible(true)]
    public class Symbol : System.Collections.ObjectModel.Collection<PaintOperation>
    {
        public void Draw(Display display, ESRI.ArcGIS.Mobile.Geometries.IGeometry geom) 
        { }

        public void DrawPoint(Display display, ESRI.ArcGIS.Mobile.Geometries.Coordinate point) 
        { }

        public void DrawPoint(Display display, ESRI.ArcGIS.Mobile.Geometries.Coordinate point, short angle) 
        { }

        public void DrawMultipoint(Display display, ICollection<ESRI.ArcGIS.Mobile.Geometries.Coordinate> multipoint) 
        { }

        public void DrawLine(Display display, ESRI.ArcGIS.Mobile.Geometries.Coordinate from, ESRI.ArcGIS.Mobile.Geometries.Coordinate to) 
        { }

        public void DrawLine(Display display, ICollection<ESRI.ArcGIS.Mobile.Geometries.Coordinate> line) 
        { }

        public void DrawArea(Display display, ICollection<ESRI.ArcGIS.Mobile.Geometries.Coordinate> area) 
        { }

        /// <summary>
        /// Dispose() and the virtual Dispose(bool) form the disposable pattern. SketchGraphicLayer
        /// disposes each of its non-null symbols when it is itself disposed.
        /// </summary>
        public void Dispose() 
        { }

        protected virtual void Dispose(bool disposing) 
        { }

        #region Save/Load

        public void ReadXml(System.Xml.XmlReader reader) 
        { }

        public void WriteXml(System.Xml.XmlWriter writer) 
        { }

        #endregion
    }
}
