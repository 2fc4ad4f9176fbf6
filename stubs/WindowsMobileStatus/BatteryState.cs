// Stand-in for the Windows Mobile battery state and level values (Microsoft.WindowsMobile.Status).
using System;

namespace Microsoft.WindowsMobile.Status
{
    [Flags]
    public enum BatteryState
    {
        Normal = 0,
        NotPresent = 1,
        Charging = 2,
        Low = 4,
        Critical = 8
    }

    public enum BatteryLevel
    {
        VeryLow = 0,
        Low = 21,
        Medium = 41,
        High = 61,
        VeryHigh = 81
    }
}
