using System;
using System.ComponentModel;
using System.Collections.Generic;
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.Sketch
{
    /// <summary>
    /// Represents the snapping environment containing the settingss for map snapping.
    /// </summary>
    /// <remarks>The <see cref="SnappingEnvironment"/> cannot be instantiated in user code.</remarks>
    public class SnappingEnvironment
    {
        #region private fields
        /// <summary>
        /// Tolerance defaults to 10 in the units of ToleranceUnits, which defaults to pixels.
        /// </summary>
        const double DefaultTolerance = 10;
        const int DefaultSignificantDigits = 2;
        Map m_map;
        Envelope m_filteringEnvelope;
        bool m_isActive;
        double m_tolerance;
        SnapToleranceUnits m_toleranceUnits;
        bool m_showSegmentLength;
        bool m_showTips;
        bool m_showToleranceRadius;
        int m_significantDigits;
        string m_lengthTextFormat;
        /// <summary>
        /// A negative value marks the map-unit tolerance as not yet computed; see
        /// ToleranceInMapUnits.
        /// </summary>
        double m_internalTolerance = -1;
        List<SnappingAgent> m_agents;
        #endregion
        #region constructor
        internal SnappingEnvironment(Map map)
        {
            m_map = map;
            m_agents = new List<SnappingAgent>();
            // The setters are used rather than the fields so that the cached tolerance and
            // envelope start out reset.
            this.Tolerance = DefaultTolerance;
            this.ToleranceUnits = SnapToleranceUnits.Pixel;
            this.Active = true;
            this.ShowSegmentLength = false;
            this.ShowToleranceRadius = true;
            this.SignificantDigits = DefaultSignificantDigits;
        }
        #endregion
        #region public methods and properties
        /// <summary>
        /// Gets the collection of <see cref="SnappingAgent"/> participating in the snapping process.
        /// </summary>
        public IList<SnappingAgent> SnappingAgents
        {
            get
            {
                return m_agents;
            }
        }
        /// <summary>
        /// Returns a string representation of this SnappingEnvironment.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return String.Empty;
        }
        /// <summary>
        /// Gets or sets a value indicating whether snapping is active or not.
        /// </summary>
        [DefaultValue(true)]
        public bool Active
        {
            set { m_isActive = value; }
            get { return m_isActive; }
        }
        /// <summary>
        /// Gets or sets the snapping tolerance. The snapping tolerance must be positive.
        /// </summary>
        /// <seealso cref="ToleranceUnits"/>
        [DefaultValue(DefaultTolerance)]
        public double Tolerance
        {
            set
            {
                m_tolerance = value;
                // The cached map-unit tolerance and the filtering envelope depend on this value,
                // so both are cleared and rebuilt on next use.
                m_internalTolerance = -1;
                m_filteringEnvelope = null;
            }
            get { return m_tolerance; }
        }
        // Returns the short version of the tolerance in client units
        internal short ToleranceInClientUnits
        {
            get
            {
                // Convert.ToInt16 rounds to the nearest value and throws OverflowException outside
                // the range -32768 to 32767.
                return m_toleranceUnits == SnapToleranceUnits.Pixel ? Convert.ToInt16(m_tolerance) : Convert.ToInt16(m_map.ToClient(m_tolerance));
            }
        }

        /// <summary>
        /// Gets or sets the tolerance units.
        /// </summary>
        public SnapToleranceUnits ToleranceUnits
        {
            set
            {
                m_toleranceUnits = value;
                // Changing the units makes the cached tolerance and envelope stale, so they are
                // cleared like in Tolerance.
                m_internalTolerance = -1;
                m_filteringEnvelope = null;
            }
            get { return m_toleranceUnits; }
        }
        /// <summary>
        /// Reset and ShouldSerialize methods tell the designer that Pixel is the default for
        /// ToleranceUnits.
        /// </summary>
        void ResetToleranceUnits()
        {
            this.ToleranceUnits = SnapToleranceUnits.Pixel;
        }
        bool ShouldSerializeToleranceUnits()
        {
            return this.ToleranceUnits != SnapToleranceUnits.Pixel;
        }
        /// <summary>
        /// Gets or sets a value indicating whether a tip should be displayed at the snapping position.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowTips
        {
            set { m_showTips = value; }
            get { return m_showTips; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether a red circle will be displayed indicating the tolerance radius around the current point position.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowToleranceRadius
        {
            set { m_showToleranceRadius = value; }
            get { return m_showToleranceRadius; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether to show the length of a segment when a user is creating a line of polygon feature.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowSegmentLength
        {
            set { m_showSegmentLength = value; }
            get { return m_showSegmentLength; }
        }
        /// <summary>
        /// Gets or sets the number of digits involved in calculating the length of a feature's segment.
        /// </summary>
        [DefaultValue(DefaultSignificantDigits)]
        public int SignificantDigits
        {
            set
            {
                if (m_significantDigits != value)
                {
                    m_significantDigits = value;
                    m_lengthTextFormat = String.Empty;
                    for (int i = 0; i < m_significantDigits; i++)
                    {
                        m_lengthTextFormat += "#";
                    }
                }
            }
            get { return m_significantDigits; }
        }
        #endregion
        #region private methods and properties
        internal double ToleranceInMapUnits
        {
            get
            {
                // The result is cached only once the map is valid. Until then -1 is returned
                // without caching, so a later call can still compute it.
                if (m_internalTolerance < 0)
                {
                    if (m_map == null || !m_map.InternalIsValid)
                    {
                        return -1;
                    }

                    // Non-pixel tolerances are taken as already in map units. Pixel tolerances go
                    // through the map's current scale, so the cache must be cleared if the scale
                    // changes.
                    if (m_toleranceUnits != SnapToleranceUnits.Pixel)
                    {
                        m_internalTolerance = m_tolerance;
                    }
                    else
                    {
                        m_internalTolerance = m_map.ToMap(Convert.ToInt32(m_tolerance));
                    }
                }
                return m_internalTolerance;
            }
        }
        #endregion

        /// <summary>
        /// Performs the snapping process.
        /// </summary>
        /// <param name="coordinateToSnap">The coordinate to snap to.</param>
        /// <param name="result">The result containing the snapped coordinate and all other relevant information.</param>
        /// <returns><c>true</c> if snapping is successful; otherwise <c>false</c>.</returns>
        /// <remarks>The location of <paramref name="coordinateToSnap"/> will be updated to the snapped position upon exit.</remarks>
        public bool Snap(Coordinate coordinateToSnap, SnappingResult result)
        {
            // The result is reset before any early exit, so a false return never leaves an earlier
            // snap in it.
            if (result != null)
            {
                result.Reset();
            }
            if (m_agents.Count == 0 || !m_isActive)
            {
                return false;
            }

            // One envelope is reused across calls and re-centred on the point each time, which
            // avoids a new allocation per snap.
            if (m_filteringEnvelope == null)
            {
                m_filteringEnvelope = new Envelope(coordinateToSnap, ToleranceInMapUnits, ToleranceInMapUnits);
            }
            else
            {
                m_filteringEnvelope.Initialize(coordinateToSnap, ToleranceInMapUnits, ToleranceInMapUnits);
            }

            // Agents are tried in list order and the first one that snaps wins. Null entries are
            // skipped.
            foreach (SnappingAgent agent in m_agents)
            {
                if (agent != null && agent.Snap(m_filteringEnvelope, coordinateToSnap, ToleranceInMapUnits, result))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
