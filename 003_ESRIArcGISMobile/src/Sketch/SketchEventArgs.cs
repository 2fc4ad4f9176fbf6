using System;

using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.Sketch
{
	/// <summary>
	/// Provides data for the <see cref="SketchService"/> events.
	/// </summary>
	/// <seealso cref="EventArgs"/>
    public class SketchEventArgs : EventArgs
    {
        /// <summary>
        /// The value may be null, since the constructor accepts any geometry unchecked.
        /// </summary>
        private Geometry m_geometry = null;

			/// <summary>
			/// Initializes an instance of the <see cref="SketchEventArgs"/> class.
			/// </summary>
			/// <param name="geometry">The sketched geometry.</param>
		public SketchEventArgs(Geometry geometry)
        {
            m_geometry = geometry;
        }

			/// <summary>
			/// Gets the sketched geometry.
			/// </summary>
		public Geometry Geometry
        {
			get { return m_geometry; }
        }
    }
}
