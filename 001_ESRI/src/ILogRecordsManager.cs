/*
 * Reads server log records, either all of them or filtered by level, host, service, time window
 * and count, and changes the log settings.
 */
using System;

/// <summary>
/// Summary description for ILogRecordsManager
/// </summary>
public interface ILogRecordsManager
{
    string GetLogRecords();
	string GetLogRecords(LogLevelEnum level, string host, string service, DateTime startTime, DateTime endTime, int maxRecords);
	/// <summary>
	/// Takes the level as an int, unlike the LogLevelEnum filter above; for example,
	/// (int)LogLevelEnum.Verbose is 100.
	/// </summary>
	void UpdateLogSettings(string logPath, int logSize, int logLevel);
}
