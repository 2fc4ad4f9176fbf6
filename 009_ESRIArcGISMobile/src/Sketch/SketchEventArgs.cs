/*
 * Event data for sketch events, carrying the sketch Geometry.
 */
using System;
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.Sketch
{
    public class SketchEventArgs : EventArgs
    {
        public Geometry Geometry { get; }
    }
}
