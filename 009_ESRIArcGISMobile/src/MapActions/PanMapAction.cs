using System.ComponentModel;
using System.Windows.Forms;

namespace ESRI.ArcGIS.Mobile.MapActions
{
    /// <summary>
    /// Map action driven by mouse and key events. The IContainer constructor lets the designer
    /// place it in the form's component container.
    /// </summary>
    public class PanMapAction : MapAction
    {
        public PanMapAction() { }
        public PanMapAction(IContainer container) { }
        
        protected override void OnMapMouseDown(MapMouseEventArgs e) { }
        protected override void OnMapMouseMove(MapMouseEventArgs e) { }
        protected override void OnMapMouseUp(MapMouseEventArgs e) { }
        protected override void OnMapKeyDown(KeyEventArgs e) { }
        public override void Cancel() { }
    }
}
