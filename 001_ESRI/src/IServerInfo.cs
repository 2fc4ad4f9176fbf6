/*
 * Describes a server: its host, start time, log settings and timeouts are read-only, while the
 * service count and the lists of folders, machines and services can be set.
 */
using System;

using ESRI.ArcGIS.ADF;

/// <summary>
/// Defines interface to the server.
/// </summary>
public interface IServerInfo
{
	string Host { get; }
	DateTime StartTime { get; }
	int ServiceCount { get; set; }
	string[] Folders { get; set; }
	string LogPath { get; }
	int LogLevel { get; }
    int LogSize { get; }
    int ConfigurationStartTimeout { get; }
    int EngineContextTimeout { get; }
    IMachineInfo[] Machines { get; set; }
	IServiceInfo[] Services { get; set; }
}
