/*
 * Zoom in-and-out map action with designer constructors and overrides of the mouse handlers, the
 * key handler and Cancel.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace ESRI.ArcGIS.Mobile.MapActions
{
    public class ZoomInOutMapAction : MapAction
    {
        public ZoomInOutMapAction() { }
        public ZoomInOutMapAction(IContainer container) { }
        
        protected override void OnMapMouseDown(MapMouseEventArgs e) { }
        protected override void OnMapMouseMove(MapMouseEventArgs e) { }
        protected override void OnMapMouseUp(MapMouseEventArgs e) { }
        public override void Cancel() { }
        protected override void OnMapKeyDown(KeyEventArgs e) { }
    }
}
