using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.MobileServices;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.SpatialReferences;

namespace ESRI.ArcGIS.Mobile {
	/// <summary>
	/// <see cref="MouseEventArgs"/>'s provides information about the mouse state when a mouse event is raised.
	/// This type provides and additional information:
	/// The <see cref="Coordinate"/> on the map where the mouse was when the mouse event was raised
	/// </summary>
	public class MapMouseEventArgs : MouseEventArgs {
		
        /// <summary>
        /// The map position under the pointer, converted from screen x and y by whoever raises the
        /// event.
        /// </summary>
        private Coordinate m_mapCoordinate;

		/// <summary>
		/// Creates a new instance of this type given the current state of the mouse, the state of the mouse buttons
		/// and the current behavior of the <see cref="MapView"/> when the mouse events were raised
		/// </summary>
		/// <param name="button"></param>
		/// <param name="clicks"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="delta"></param>
		/// <param name="mapCoordinate"></param>
		public MapMouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta, Coordinate mapCoordinate) : base(button, clicks, x, y, delta) {
			m_mapCoordinate = mapCoordinate;
		}

		/// <summary>
		/// Gets the <see cref="Coordinate"/> of the mouse
		/// </summary>
		public Coordinate MapCoordinate {
			get { return m_mapCoordinate; }
		}
	}
}
