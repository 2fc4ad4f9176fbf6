namespace ESRI.ArcGIS.Mobile.Gps
{
    /// <summary>Baud rate of a serial GPS connection; the number is the rate in bits per second.</summary>
    public enum GpsBaudRate
    {
        BaudRate1200 = 1200,
        BaudRate2400 = 2400,
        BaudRate4800 = 4800,
        BaudRate9600 = 9600,
        BaudRate14400 = 14400,
        BaudRate19200 = 19200,
        BaudRate38400 = 38400,
        BaudRate57600 = 57600,
        BaudRate115200 = 115200
    }
}
