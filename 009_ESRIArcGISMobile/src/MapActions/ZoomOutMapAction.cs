/*
 * Zoom-out map action with designer constructors and a SimpleFeedback flag that chooses a plain
 * rectangle or a preview of the resulting extent. It overrides the mouse handlers and Cancel.
 */
using System.ComponentModel;

namespace ESRI.ArcGIS.Mobile.MapActions
{
    public class ZoomOutMapAction : MapAction
    {
        public ZoomOutMapAction() { }
        public ZoomOutMapAction(IContainer container) { }
        
        [Description("When set to true the feedback for this action is drawn as a simple rectangle, otherwise it shows a preview of a resulting extent.")]
        [DefaultValue(true)]
        [Category("MapAction")]
        public bool SimpleFeedback { set { } }
        
        protected override void OnMapMouseDown(MapMouseEventArgs e) { }
        protected override void OnMapMouseMove(MapMouseEventArgs e) { }
        protected override void OnMapMouseUp(MapMouseEventArgs e) { }
        public override void Cancel() { }
    }
}
