// Stand-in for the Windows Mobile state broker (Microsoft.WindowsMobile.Status.SystemState): the device's battery,
// connection and cradle state. A desktop has no such broker, so each value is read from the running program's
// appSettings (keys "Device.<PropertyName>", e.g. Device.PowerBatteryState = Normal, Device.CradlePresent = true,
// Device.ConnectionsNetworkDescriptions = "Office LAN;Internet"); a missing key reads as the state of a desktop
// (AC power, no connections, not cradled). The values are fixed for a run, so Changed is never raised.
using System;
using System.Configuration;

namespace Microsoft.WindowsMobile.Status
{
    public sealed class SystemState : IDisposable
    {
        private readonly SystemProperty m_property;

        public SystemState(SystemProperty property)
        {
            m_property = property;
        }

        /// <summary>The watched property.</summary>
        public SystemProperty Property
        {
            get { return m_property; }
        }

        /// <summary>Raised when the watched property changes (never, as the settings do not change during a run).</summary>
        public event ChangeEventHandler Changed;

        public void Dispose()
        {
            Changed = null;
        }

        public static BatteryState PowerBatteryState
        {
            get { return Read("PowerBatteryState", BatteryState.Normal); }
        }

        public static BatteryLevel PowerBatteryStrength
        {
            get { return Read("PowerBatteryStrength", BatteryLevel.VeryHigh); }
        }

        public static BatteryState PowerBatteryBackupState
        {
            get { return Read("PowerBatteryBackupState", BatteryState.NotPresent); }
        }

        public static BatteryLevel PowerBatteryBackupStrength
        {
            get { return Read("PowerBatteryBackupStrength", BatteryLevel.VeryLow); }
        }

        public static bool CradlePresent
        {
            get { return Read("CradlePresent", false); }
        }

        public static string ConnectionsNetworkDescriptions { get { return ReadText("ConnectionsNetworkDescriptions"); } }
        public static string ConnectionsCellularDescriptions { get { return ReadText("ConnectionsCellularDescriptions"); } }
        public static string ConnectionsDesktopDescriptions { get { return ReadText("ConnectionsDesktopDescriptions"); } }
        public static string ConnectionsBluetoothDescriptions { get { return ReadText("ConnectionsBluetoothDescriptions"); } }
        public static string ConnectionsModemDescriptions { get { return ReadText("ConnectionsModemDescriptions"); } }
        public static string ConnectionsProxyDescriptions { get { return ReadText("ConnectionsProxyDescriptions"); } }
        public static string ConnectionsVpnDescriptions { get { return ReadText("ConnectionsVpnDescriptions"); } }
        public static string ConnectionsUnknownDescriptions { get { return ReadText("ConnectionsUnknownDescriptions"); } }

        /// <summary>Connection descriptions are one ';'-separated string; no connection of a kind is the empty string.</summary>
        private static string ReadText(string name)
        {
            return ConfigurationManager.AppSettings["Device." + name] ?? string.Empty;
        }

        private static T Read<T>(string name, T absent)
        {
            string text = ConfigurationManager.AppSettings["Device." + name];
            if (string.IsNullOrEmpty(text))
                return absent;
            if (typeof(T).IsEnum)
                return (T)Enum.Parse(typeof(T), text, true);
            return (T)Convert.ChangeType(text, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
