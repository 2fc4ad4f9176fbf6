/*
 * NMEA GPS connection configured in the designer with several settings: the name of a file holding
 * NMEA sentences, a read interval in milliseconds, an enabled or paused state and a cycling flag.
 * It overrides Open, Close, IsOpen and Dispose. It also offers ReadXml and WriteXml for its
 * settings.
 */
using System.IO;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml;
using System.ComponentModel;
using System.Timers;
using Microsoft.CompactFramework.Design;

namespace ESRI.ArcGIS.Mobile.Gps
{
    [DesktopCompatible(true)]
    public class FileGpsConnection : NmeaGpsConnection
    {
        public FileGpsConnection() { }
        public FileGpsConnection(IContainer container) { }

        [Description("Indicates if the GpsConnection is in a paused or enabled state.")]
        [DefaultValue(true)]
        [Category("GPS File Source")]
        public bool Enabled { set { } }
        
        [Description("Indicates the File Name containing the NMEA sentence information.")]
        [DefaultValue("")]
        [Category("GPS File Source")]
        public string FileName { set { } }
        
        public override bool IsOpen { get; }

        [Description("Indicates the Read Interval of the File (measured in milliseconds).")]
        [DefaultValue(200)]
        [Category("GPS File Source")]
        public int ReadInterval { set { } }

        /// <summary>
        /// Cycling carries no designer attributes, so the property grid lists it without a category
        /// or description.
        /// </summary>
        public bool Cycling { set { } }

        public override void Open() { }
        public override void Close() { }
        protected override void Dispose(bool disposing) { }
        public void ReadXml(XmlReader reader) { }
        public void WriteXml(XmlWriter writer) { }
    }
}
