using System;
using System.ComponentModel;
using System.Security.Permissions;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.Gps
{
    /// <summary>
    /// Manages the "Display" aspects, (map, symbols, Satellites, trail, etc.), of the GPS Service.
    /// </summary>
    [Designer("ESRI.ArcGIS.Mobile.Designer.GpsDisplayDesigner, ESRI.ArcGIS.Mobile.Designer, Version=9.3.0.0, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86"), Microsoft.CompactFramework.Design.DesktopCompatible(true)]
    public sealed class GpsDisplay : Component
    {
        #region Public Constructors 
 
        /// <summary>
        /// The container form lets designer code register the display with the form's components.
        /// </summary>
        public GpsDisplay() 
        { } 

        public GpsDisplay(System.ComponentModel.IContainer container) 
        { }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the GpsService that is used to retrieve GPS readings from a GPS device.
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
            // ReferenceConverter lets the property grid choose from the GpsConnection components
            // on the same form.
            set
            { }
        }

        /// <summary>
        /// Gets or sets the Map object associated with the GPS Service.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(null)]
        [TypeConverter(typeof(ReferenceConverter))]
        [Description("The associated Map Component.")]
        [Category("Mobile Connections")]
        [AmbientValue(null)]
        public ESRI.ArcGIS.Mobile.Map Map
        {
            // The map the position, trail and symbols are drawn on; it is chosen the same way as
            // GpsConnection.
            set
            { }
        }

        /// <summary>
        /// Indicates if the GPS Display will auto pan the map to the GPS location.
        /// </summary>
        public bool AutoPan
        {
            // When true, the map pans to follow the GPS location.
            set
            { }
        }

        /// <summary>
        /// Gets or sets the speed below which the arrow symbol will not render.
        /// </summary>
        [DefaultValue(3.0)]
        [Description("Gets or sets the speed below which the arrow symbol will not render.")]
        [Category("GPS Location")]
        public double CourseSpeedThreshold
        {
            // With the default of 3.0, a speed of 2.5 draws no course arrow, while 3.5 does.
            set
            { }
        }

        /// <summary>
        /// Indicates if the GPS Trail will be shown.
        /// </summary>
        [DefaultValue(true)]
        [Description("Indicates if the GPS Trail will be shown.")]
        [Category("GPS Trail")]
        public bool ShowTrail
        {
            // The designer writes this value out only when it differs from the default of true.
            set
            { }
        }

        /// <summary>
        /// Indicates the GPS Trail Length.
        /// </summary>
        [DefaultValue(10)]
        [Description("Indicates the GPS Trail Length.")]
        [Category("GPS Trail")]
        public int TrailLength
        {
            // The designer writes this value out only when it differs from the default of 10.
            set
            { }
        }

        #endregion

        #region private methods
        /// <summary>
        /// Overrides Component.Dispose to release the display's own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        { }
        #endregion
    }
}
