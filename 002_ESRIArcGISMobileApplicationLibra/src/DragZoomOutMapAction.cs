/*
 * Extends the zoom-out map action so a caller can start a zoom-out drag from a mouse-down event it
 * already holds. StartDrag passes that event to the base mouse-down handler.
 */
using System.ComponentModel;
using ESRI.ArcGIS.Mobile.MapActions;
namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    class DragZoomOutMapAction : ZoomOutMapAction
    {
        public DragZoomOutMapAction()
        {
        }

        public DragZoomOutMapAction(IContainer container)
            : base(container)
        {
        }

        public void StartDrag(MapMouseEventArgs e)
        {
            OnMapMouseDown(e);
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
