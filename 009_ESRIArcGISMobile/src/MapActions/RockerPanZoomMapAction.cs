/*
 * Map action for rocker input: ZoomAction chooses what the rocker enter key starts,
 * StartZoomAction begins a zoom of a given RockerZoomType and FinishZoom ends it. It overrides the
 * mouse, key and paint handlers, Cancel and Dispose, and offers a protected SetExtent that takes
 * an Envelope.
 */
using System;
using System.ComponentModel;
using ESRI.ArcGIS.Mobile.Geometries;
using System.Windows.Forms;
using Microsoft.CompactFramework.Design;

namespace ESRI.ArcGIS.Mobile.MapActions
{
    [DesktopCompatible(true)]
    public class RockerPanZoomMapAction : MapAction
    {
        public RockerPanZoomMapAction() { }
        public RockerPanZoomMapAction(IContainer container) { }

        [Category("MapAction")]
        [Description("Type of action to initiate when the rocker enter key is pressed.")]
        public RockerZoomType ZoomAction { set { } }
        
        protected override void Dispose(bool disposing) { }
        public void FinishZoom() { }
        protected override void OnActiveChanging(bool oldState) { }
        public void StartZoomAction(RockerZoomType zoom) { }
        protected override void OnMapMouseDown(MapMouseEventArgs e) { }
        protected override void OnMapMouseMove(MapMouseEventArgs e) { }
        protected override void OnMapMouseUp(MapMouseEventArgs e) { }
        protected override void OnMapKeyDown(KeyEventArgs e) { }
        protected void SetExtent(Envelope env) { }
        protected override void OnMapPaint(MapPaintEventArgs e) { }
        public override void Cancel() { }
    }
}
