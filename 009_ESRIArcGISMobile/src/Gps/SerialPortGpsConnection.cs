/*
 * NMEA GPS connection over a serial port. In the designer it is configured by baud rate, port name
 * (designer default AUTO), logging file path and timeout interval. It overrides Open, Close,
 * IsOpen and Dispose and offers ReadXml and WriteXml. It also exposes the underlying SerialPort
 * and the port name actually used.
 */
using System.Xml.Schema;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using Microsoft.CompactFramework.Design;

namespace ESRI.ArcGIS.Mobile.Gps
{
    [DesktopCompatible(true)]
    public class SerialPortGpsConnection : NmeaGpsConnection
    {
        public SerialPortGpsConnection() { }
        public SerialPortGpsConnection(IContainer container) { }

        [Description("Indicates the BaudRate for the Serial connection.")]
        [Category("SerialPort Connection")]
        public GpsBaudRate BaudRate { set { } }

        /// <summary>
        /// A run-time object only: marked advanced, hidden from the property grid and never written
        /// by the designer serializer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.IO.Ports.SerialPort SerialPort { get; }

        
        [Description("Indicates the PortName for the Serial connection.  eg. COM1")]
        [DefaultValue("AUTO")]
        [Category("SerialPort Connection")]
        public string PortName { set { } }

        [Category("SerialPort Connection")]
        [Description("The full path to the logging file.")]
        [DefaultValue("")]
        public string LoggingFile { set { } }

        public int TimeoutInterval { set { } }

        public override bool IsOpen { get; }

        public void ReadXml(XmlReader reader) { }
        public void WriteXml(XmlWriter writer) { }
        public override void Open() { }
        public override void Close() { }
        protected override void Dispose(bool disposing) { }
        
        /// <summary>
        /// Read-only, hidden from the property grid and not serialized by the designer.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string UsedPortName { get; }
    }
}
