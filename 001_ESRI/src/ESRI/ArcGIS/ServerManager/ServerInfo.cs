/*
 * Holds a snapshot of one server's settings and state behind IServerInfo: the host name is fixed
 * at construction, and the start time, machines, services, folders, log settings and timeouts are
 * filled in afterwards through setters. Every property simply reads or writes its backing field,
 * with no checks or derived values.
 */
using System;
using System.Web.UI;
using System.Xml.Serialization;


using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;

using ESRI.ArcGIS.ADF.Connection.Local;


using ESRI.ArcGIS.ServerManager;
using ESRI.ImageServer.ISServerManager;


namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>
    /// Serializable lets the runtime serialize the instance's fields, so the objects placed in
    /// Machines and Services must also be serializable for that to succeed.
    /// </summary>
    [Serializable]
    public class ServerInfo : IServerInfo
    {
        string _host;
        /// <summary>
        /// The host is set only here, so it stays fixed for the life of the instance.
        /// </summary>
        public ServerInfo(string Host)
        {
            _host = Host;
        }

        /// <summary>
        /// Until a setter runs, these fields keep their defaults: null for the arrays and strings,
        /// zero for the integers, and DateTime.MinValue for the start time.
        /// </summary>
        DateTime _startTime;
        IMachineInfo[] _machines;
        /// <summary>
        /// Nothing ties this count to the length of Services; each is stored exactly as given.
        /// </summary>
        int _serviceCount;
        IServiceInfo[] _services;
        string[] _folders;
        string _logPath;
        int _logLevel;
        int _logSize;
        int _configurationStartTimeout;
        int _engineContextTimeout;
        public string Host
        {
            get
            {
                return this._host;
            }
        }
        public DateTime StartTime
        {
            get
            {
                return this._startTime;
            }
            set
            {
                _startTime = value;
            }
        }
        /// <summary>
        /// The setter keeps the caller's array reference, so later changes to that array show
        /// through this property.
        /// </summary>
        public IMachineInfo[] Machines
        {
            get
            {
                return this._machines;
            }
            set
            {
                _machines = value;
            }
        }
        public int ServiceCount
        {
            get
            {
                return this._serviceCount;
            }
            set
            {
                _serviceCount = value;
            }
        }
        public IServiceInfo[] Services
        {
            get
            {
                return this._services;
            }
            set
            {
                _services = value;
            }
        }
        public string[] Folders
        {
            get
            {
                return this._folders;
            }
            set
            {
                _folders = value;
            }
        }
        public string LogPath
        {
            get
            {
                return this._logPath;
            }
            set
            {
                _logPath = value;
            }
        }
        /// <summary>
        /// Log level and log size are stored without any range check, so zero or negative values
        /// are kept as given.
        /// </summary>
        public int LogLevel
        {
            get
            {
                return this._logLevel;
            }
            set
            {
                _logLevel = value;
            }
        }
        public int LogSize
        {
            get
            {
                return this._logSize;
            }
            set
            {
                _logSize = value;
            }
        }
        public int ConfigurationStartTimeout
        {
            get
            {
                return this._configurationStartTimeout;
            }
            set
            {
                _configurationStartTimeout = value;
            }
        }
        /// <summary>
        /// Both timeouts are plain integers held without conversion or validation.
        /// </summary>
        public int EngineContextTimeout
        {
            get
            {
                return this._engineContextTimeout;
            }
            set
            {
                _engineContextTimeout = value;
            }
        }
    }
}
