/*
 * Log levels ranked numerically, from FATAL at 0 up to OFF.
 */
using System.Web;

namespace ESRI.ArcGIS.REST
{
    public enum LogPriority
    {
        OFF = 200,
        DEBUG = 100,
        INFO = 75,
        WARN = 50,
        ERROR = 25,
        FATAL = 0
    }
}
