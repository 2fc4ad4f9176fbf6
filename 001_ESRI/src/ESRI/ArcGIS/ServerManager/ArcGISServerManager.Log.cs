/*
 * Builds the log pages' XML from the store's log records. Records are filtered by level, host,
 * service and time range, sorted newest first, and cut to the requested count before being
 * written. UpdateLogSettings only stores the given path, size and level in the store's state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using GisServer;
using StoreLogRecord = GisServer.LogRecord;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>
    /// The server's log, as the log pages read it:
    /// &lt;Log&gt;&lt;Msg time type code target thread machine process elapsed methodName&gt;text&lt;/Msg&gt;&lt;/Log&gt;,
    /// newest first; and the log settings.
    /// </summary>
    public partial class ArcGISServerManager : ILogRecordsManager
    {
        public string GetLogRecords()
        {
            // Verbose level, any host and service, the full time range, and no practical record
            // limit.
            return GetLogRecords(LogLevelEnum.Verbose, null, null, DateTime.MinValue, DateTime.MaxValue, int.MaxValue);
        }

        /// <summary>Records at the level or more severe (None: every level), of the host and the service
        /// ("Name.Type") when given, between the two times, at most maxRecords of them.</summary>
        public string GetLogRecords(LogLevelEnum level, string host, string service, DateTime startTime, DateTime endTime, int maxRecords)
        {
            // Lower type numbers are more severe, so a record passes when its type is at or below
            // the requested level. Null or empty host or service means no filter on it.
            List<StoreLogRecord> records = Store.LogRecords.FindAll(r =>
                (level == LogLevelEnum.None || r.Type <= (int)level) && r.Time >= startTime && r.Time <= endTime &&
                (string.IsNullOrEmpty(host) || string.Equals(r.Machine, host, StringComparison.OrdinalIgnoreCase)) &&
                (string.IsNullOrEmpty(service) || string.Equals(r.Source, service, StringComparison.OrdinalIgnoreCase)));
            // Sorted descending by time before the cut, so the limit keeps the newest records.
            records.Sort((a, b) => b.Time.CompareTo(a.Time));
            // A negative maxRecords means no limit, and zero yields an empty Log element.
            if (maxRecords >= 0 && records.Count > maxRecords)
                records.RemoveRange(maxRecords, records.Count - maxRecords);

            StringBuilder text = new StringBuilder();
            // With no XML declaration, the string begins directly with the Log element.
            XmlWriterSettings settings = new XmlWriterSettings { OmitXmlDeclaration = true };
            // The writer must be disposed, which flushes it, before text.ToString() reads the
            // result.
            using (XmlWriter writer = XmlWriter.Create(text, settings))
            {
                writer.WriteStartElement("Log");
                foreach (StoreLogRecord record in records)
                {
                    writer.WriteStartElement("Msg");
                    // The "s" format gives a sortable, culture-independent time of the form
                    // yyyy-MM-ddTHH:mm:ss.
                    writer.WriteAttributeString("time", record.Time.ToString("s", CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("type", record.Type.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("code", record.Code.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("target", record.Source ?? "");
                    writer.WriteAttributeString("thread", record.Thread ?? "");
                    writer.WriteAttributeString("machine", record.Machine ?? "");
                    writer.WriteAttributeString("process", record.Process ?? "");
                    // The elapsed and methodName attributes are written empty so that every Msg
                    // element carries the full attribute set.
                    writer.WriteAttributeString("elapsed", "");
                    writer.WriteAttributeString("methodName", "");
                    writer.WriteString(record.Message ?? "");
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            return text.ToString();
        }

        public void UpdateLogSettings(string logPath, int logSize, int logLevel)
        {
            // The values are stored as given, with no range check on size or level.
            Store.UpdateState(state =>
            {
                state.LogPath = logPath;
                state.LogSize = logSize;
                state.LogLevel = logLevel;
            });
        }
    }
}
