using System.Collections.Generic;
using ESRI.ArcGIS.Mobile.Geometries;
using System.Drawing;

namespace ESRI.ArcGIS.Mobile {
    /// <summary>
    /// A very general and fairly abstract class describing the basic contract a renderer must fulfill.
    /// </summary>
    public abstract class Renderer {
		private double m_maxScale;
		private double m_minScale;

        /// <summary>
        /// Initializes a new instance of the Renderer class.
        /// </summary>
        /// <param name="minScale">The minimum scale at which a Feature should be rendered.</param>
        /// <param name="maxScale">The maximum scale at which a Feature should be rendered.</param>
        protected Renderer(double minScale, double maxScale)
        {
            // The range is stored as given, with no check that minScale and maxScale are ordered.
            m_minScale = minScale;
            m_maxScale = maxScale;
        }

        /// <summary>
        /// Gets or sets the maximum scale at which a Feature should be rendered.
        /// </summary>
        public double MaxScale
        {
            get
            {
				return m_maxScale;
            }
            // The setters are protected, so only subclasses can change the range after
            // construction.
            protected set
            {
 				m_maxScale = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum scale at which a Feature should be rendered.
        /// </summary>
        public double MinScale
        {
            get
            {
				return m_minScale;
            }
            protected set
            {
				m_minScale = value;
            }
        }

        /// <summary>
        /// Returns the ideal size for the swatch. The renderer need not provide this information.
        /// </summary>
        /// <returns></returns>
        public virtual Size GetRecommendedSwatchSize()
        {
            // Size.Empty means the renderer makes no recommendation, and callers pick their own
            // swatch size.
            return Size.Empty;
        }

        /// <summary>
        ///  Returns the list of LegendSwatch objects that should be displayed as a part of the layer's legend.
        ///  This routine assumes that it is to draw the swatches as described by the methods in the Display class.
        /// </summary>
        /// <param name="backgroundColor">The color on top of which to draw the swatches.</param>
        /// <param name="width">The width of a single swatch.</param>
        /// <param name="height">The height of a single swatch.</param>
        /// <returns></returns>
        public virtual IList<LegendSwatch> GetLegendSwatches(Color backgroundColor, int width, int height)
        {
            // The base returns null, not an empty list. Callers must handle a renderer that
            // provides no swatches.
            return null;
        }
    }
}
