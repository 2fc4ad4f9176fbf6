using System.Windows.Forms;
using System.Drawing;

namespace ESRI.ArcGIS.Mobile
{
    /// <summary>
    /// Provides data for the paint event.
    /// </summary>
    public class MapPaintEventArgs : PaintEventArgs
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MapPaintEventArgs"/> class.
        /// </summary>
        /// <param name="mapDisplay">The display object that specifies the device context on which to paint.</param>
        /// <param name="clipRect">A rectangle that represents the area in which painting should occur.</param>
        /// <param name="rendering">Value indicating whether this is a render event.</param>
        public MapPaintEventArgs(Display mapDisplay, Rectangle clipRect, bool rendering)
            : base(mapDisplay.Graphics, clipRect)
        {
            // mapDisplay must not be null, because its Graphics is read for the base constructor.
            m_display = mapDisplay;
            m_rendering = rendering;
        }

        /// <summary>
        /// No Display is stored by this constructor, so the Display property returns null for
        /// events created this way.
        /// </summary>
        internal MapPaintEventArgs(Graphics graphics, Rectangle clipRect, bool rendering)
            : base(graphics, clipRect)
        {
            m_rendering = rendering;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Used to determine where and what the display should draw. This is the wrapper class for <c>Graphics</c>.
        /// </summary>
        /// <see cref="Display"/>
        public Display Display
        {
            get
            {
                return this.m_display;
            }
        }

        /// <summary>
        /// The value indicating whether this is a rendering event. A rendering event occurs when this instance is used to draw
        /// cached map elements on a view.
        /// </summary>
        public bool Rendering
        {
            get
            {
                return this.m_rendering;
            }
        }
        #endregion

        #region Member Variables
        private Display m_display;
        private bool m_rendering;
        #endregion
    }
}
