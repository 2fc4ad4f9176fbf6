using System.Windows.Forms;

namespace ESRI.ArcGIS.Mobile.Sketch
{
    /// <summary>
    /// Sealed sketch tool that handles mouse, key and paint events. Like MoveVertexSketchTool, it
    /// overrides CanDrawFeedback.
    /// </summary>
    public sealed class InsertVertexSketchTool : SketchTool
    {
        public InsertVertexSketchTool() { }

        protected override bool CanDrawFeedback { set { } }
        
        protected override void OnMapMouseDown(MapMouseEventArgs e) { }
        protected override void OnMapMouseMove(MapMouseEventArgs e) { }
        protected override void OnMapMouseUp(MapMouseEventArgs e) { }
        protected override void OnMapKeyDown(KeyEventArgs e) { }
        protected override void OnMapPaint(MapPaintEventArgs e) { }
    }
}
