using System.ComponentModel;
using ESRI.ArcGIS.Mobile.MapActions;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
    /// Makes OnMapMouseDown callable from outside so a drag-zoom can begin from a press another
    /// handler already received.
    /// </summary>
    internal class DragZoomInMapAction : ZoomInMapAction
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DragZoomInMapAction"/> class.
        /// </summary>
        public DragZoomInMapAction()
            : base()
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DragZoomInMapAction"/> class from the supplied
        /// container.
        /// </summary>
        /// <param name="container"></param>
        public DragZoomInMapAction(IContainer container)
            : base(container)
        {
            
        }

        #endregion // constructors

        #region public methods

        /// <summary>
        /// Passes e to the base mouse-down handling as though the press had landed on this action.
        /// </summary>
        public void StartDrag(MapMouseEventArgs e)
        {
            OnMapMouseDown(e);
        }


        #endregion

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
