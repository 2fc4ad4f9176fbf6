using System;

/// <summary>
/// One record of the GIS server's log as the log pages show it: its fields, in the order of the
/// log column headers (Constants.GetLogColumnHeaders).
/// </summary>
[Serializable]
public class LogRecord
{
    private readonly string[] _logRecordFields = new string[Constants.GetLogColumnHeaders().Length];

    public string[] LogRecordFields
    {
        get { return _logRecordFields; }
    }
}
