using System.Windows.Forms;

namespace ESRI.ArcGIS.Mobile.Sketch
{
    /// <summary>
    /// Sealed sketch tool with the same mouse, key and paint overrides as the other vertex tools,
    /// but without a CanDrawFeedback override.
    /// </summary>
    public sealed class DeleteVertexSketchTool : SketchTool
    {
        public DeleteVertexSketchTool() { }

        protected override void OnMapKeyDown(KeyEventArgs e) { }
        protected override void OnMapMouseDown(MapMouseEventArgs e) { }
        protected override void OnMapMouseMove(MapMouseEventArgs e) { }
        protected override void OnMapMouseUp(MapMouseEventArgs e) { }
        protected override void OnMapPaint(MapPaintEventArgs e) { }
    }
}
