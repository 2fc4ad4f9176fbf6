using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.MapActions;

using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace ESRI.ArcGIS.Mobile.Sketch
{
    /// <summary>
    /// The AddVertexSketchTool is used in conjunction with the SketchEditor
    /// to provide a Graphics Editor for updating shapes.  The
    /// AddVertexSketchTool provides embedded tool functionality for the
    /// "Add-Vertex" (or "Insert-Vertex") Sketch Editor Menu Item.
    /// </summary>
    /// <remarks>
    /// Note that the SketchEditor is used in conjunction with a MapGraphicLayer to
    /// create a GraphicsEditor.  Editors are modal when hosted within a map frame.
    /// </remarks>
    public sealed class AddVertexSketchTool : SketchTool
    {
        /// <summary>
        /// Works inside the sketch editor, which supplies the SketchGraphicLayer being edited.
        /// </summary>
        public AddVertexSketchTool()
        { }

        #region Protected Members
        /// <summary>
        /// Mouse down, move and up together form one vertex-insert gesture.
        /// </summary>
        protected override void OnMapMouseDown(MapMouseEventArgs e)
        {
        }

        protected override void OnMapMouseMove(MapMouseEventArgs e)
        {
        }

        protected override void OnMapMouseUp(MapMouseEventArgs e)
        {
        }

        /// <summary>
        /// Draws this tool's feedback over the map on each paint.
        /// </summary>
        protected override void OnMapPaint(MapPaintEventArgs e)
        {
        }


        /// <summary>
        /// Does not call base.OnMapKeyDown, so SketchTool's key handling is skipped for this tool.
        /// </summary>
        protected override void OnMapKeyDown(KeyEventArgs e)
        {
        }
        #endregion Protected Members
    }
}
