using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.Gps
{
    /// <summary>
    /// Manages the "Display" aspects, (map, symbols, Satellites, trail, etc.), of the GPS Service.
    /// Each GPS reading with a position is converted from WGS84 into the map's spatial reference;
    /// the display draws the position (an arrow along the course when moving faster than
    /// CourseSpeedThreshold) and the trail of the last positions over the map, and with AutoPan
    /// keeps the position in view.
    /// </summary>
    [Designer("ESRI.ArcGIS.Mobile.Designer.GpsDisplayDesigner, ESRI.ArcGIS.Mobile.Designer, Version=9.3.0.0, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86"), Microsoft.CompactFramework.Design.DesktopCompatible(true)]
    public sealed class GpsDisplay : Component
    {
        private GpsConnection m_gpsConnection;
        private Map m_map;
        private bool m_autoPan = true;
        private double m_courseSpeedThreshold = 3.0;
        private bool m_showTrail = true;
        private int m_trailLength = 10;
        private Coordinate m_position;
        private double m_course = double.NaN;
        private double m_speed = double.NaN;
        private readonly Queue<Coordinate> m_trail = new Queue<Coordinate>();
        private readonly PointPaintOperation m_positionSymbol = new PointPaintOperation(Color.Black, 1, 0, Color.Red, 0, 10, PointPaintStyle.Circle);
        private readonly PointPaintOperation m_trailSymbol = new PointPaintOperation(Color.DarkRed, 1, 0, Color.Orange, 30, 5, PointPaintStyle.Circle);
        private readonly ArrowPaintOperation m_arrowSymbol = new ArrowPaintOperation(Color.Black, 1, 0, Color.Red, 0, 20);

        #region Public Constructors 
 
        /// <summary>
        /// The container form lets designer code register the display with the form's components.
        /// </summary>
        public GpsDisplay() 
        { } 

        public GpsDisplay(System.ComponentModel.IContainer container) 
            : this()
        {
            if (container == null)
                throw new ArgumentNullException("container");
            container.Add(this);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the GpsService that is used to retrieve GPS readings from a GPS device.
        /// ReferenceConverter lets the property grid choose from the GpsConnection components
        /// on the same form.
        /// </summary>
        /// <value><Bold> GpsConnection </Bold> object.</value>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(null)]
        [TypeConverter(typeof(System.ComponentModel.ReferenceConverter))]
        [Description("The associated GpsConnection Component.")]
        [Category("Mobile Connections")] 
        [AmbientValue(null)]
        public GpsConnection GpsConnection
        {
            get { return m_gpsConnection; }
            set
            {
                if (m_gpsConnection == value)
                    return;
                if (m_gpsConnection != null)
                {
                    m_gpsConnection.GpsChanged -= OnGpsChanged;
                    m_gpsConnection.GpsClosed -= OnGpsClosed;
                }
                m_gpsConnection = value;
                if (m_gpsConnection != null)
                {
                    m_gpsConnection.GpsChanged += OnGpsChanged;
                    m_gpsConnection.GpsClosed += OnGpsClosed;
                }
                Reset();
            }
        }

        /// <summary>
        /// Gets or sets the Map object associated with the GPS Service.
        /// The map the position, trail and symbols are drawn on; it is chosen the same way as
        /// GpsConnection.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(null)]
        [TypeConverter(typeof(ReferenceConverter))]
        [Description("The associated Map Component.")]
        [Category("Mobile Connections")]
        [AmbientValue(null)]
        public ESRI.ArcGIS.Mobile.Map Map
        {
            get { return m_map; }
            set
            {
                if (m_map == value)
                    return;
                if (m_map != null)
                {
                    m_map.Paint -= OnMapPaint;
                    m_map.Invalidate();
                }
                m_map = value;
                if (m_map != null)
                {
                    m_map.Paint += OnMapPaint;
                    m_map.Invalidate();
                }
            }
        }

        /// <summary>
        /// Indicates if the GPS Display will auto pan the map to the GPS location.
        /// When true, the map pans to follow the GPS location.
        /// </summary>
        public bool AutoPan
        {
            get { return m_autoPan; }
            set { m_autoPan = value; }
        }

        /// <summary>
        /// Gets or sets the speed below which the arrow symbol will not render.
        /// With the default of 3.0, a speed of 2.5 draws no course arrow, while 3.5 does.
        /// </summary>
        [DefaultValue(3.0)]
        [Description("Gets or sets the speed below which the arrow symbol will not render.")]
        [Category("GPS Location")]
        public double CourseSpeedThreshold
        {
            get { return m_courseSpeedThreshold; }
            set { m_courseSpeedThreshold = value; }
        }

        /// <summary>
        /// Indicates if the GPS Trail will be shown.
        /// The designer writes this value out only when it differs from the default of true.
        /// </summary>
        [DefaultValue(true)]
        [Description("Indicates if the GPS Trail will be shown.")]
        [Category("GPS Trail")]
        public bool ShowTrail
        {
            get { return m_showTrail; }
            set
            {
                m_showTrail = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Indicates the GPS Trail Length.
        /// The designer writes this value out only when it differs from the default of 10.
        /// </summary>
        [DefaultValue(10)]
        [Description("Indicates the GPS Trail Length.")]
        [Category("GPS Trail")]
        public int TrailLength
        {
            get { return m_trailLength; }
            set
            {
                m_trailLength = value;
                TrimTrail();
            }
        }

        /// <summary>The last GPS position in the map's spatial reference, or null without one.</summary>
        [Browsable(false)]
        public Coordinate Position
        {
            get { return m_position; }
        }

        #endregion

        #region private methods

        /// <summary>GPS readings arrive on the connection's thread; the map is updated on its own.</summary>
        private void OnGpsChanged(object sender, EventArgs e)
        {
            Map map = m_map;
            GpsConnection connection = m_gpsConnection;
            if (map == null || connection == null || double.IsNaN(connection.Latitude) || double.IsNaN(connection.Longitude))
                return;
            double longitude = connection.Longitude, latitude = connection.Latitude;
            double course = connection.Course, speed = connection.Speed;
            if (map.InvokeRequired)
                map.BeginInvoke((EventHandler)delegate { UpdatePosition(longitude, latitude, course, speed); });
            else
                UpdatePosition(longitude, latitude, course, speed);
        }

        private void UpdatePosition(double longitude, double latitude, double course, double speed)
        {
            if (m_map == null || m_map.SpatialReference == null)
                return;
            Coordinate position = m_map.SpatialReference.FromWgs84(longitude, latitude);
            if (m_position != null)
            {
                m_trail.Enqueue(m_position);
                TrimTrail();
            }
            m_position = position;
            m_course = course;
            m_speed = speed;
            if (m_autoPan && !m_map.GetExtent().Resize(0.8).Contains(new Envelope(position)))
                m_map.CenterAt(position);
            else
                Invalidate();
        }

        private void OnGpsClosed(object sender, EventArgs e)
        {
            if (m_map != null && m_map.InvokeRequired)
                m_map.BeginInvoke((EventHandler)delegate { Reset(); });
            else
                Reset();
        }

        private void Reset()
        {
            m_position = null;
            m_trail.Clear();
            Invalidate();
        }

        private void TrimTrail()
        {
            while (m_trail.Count > Math.Max(0, m_trailLength))
                m_trail.Dequeue();
        }

        private void Invalidate()
        {
            if (m_map != null)
                m_map.Invalidate();
        }

        private void OnMapPaint(object sender, MapPaintEventArgs e)
        {
            Display display = e.Display;
            if (display == null || m_position == null)
                return;
            if (m_showTrail)
            {
                foreach (Coordinate coordinate in m_trail)
                    m_trailSymbol.DrawPoint(display, coordinate);
            }
            if (!double.IsNaN(m_course) && m_speed >= m_courseSpeedThreshold)
            {
                m_arrowSymbol.Angle = -(m_course + m_map.RotationAngle);
                m_arrowSymbol.DrawPoint(display, m_position);
            }
            else
            {
                m_positionSymbol.DrawPoint(display, m_position);
            }
        }

        /// <summary>
        /// Overrides Component.Dispose to release the display's own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    GpsConnection = null;
                    Map = null;
                    m_positionSymbol.Dispose();
                    m_trailSymbol.Dispose();
                    m_arrowSymbol.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
