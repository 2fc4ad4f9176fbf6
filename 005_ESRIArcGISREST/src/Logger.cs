using System;
using System.Web;

namespace ESRI.ArcGIS.REST
{
  /// <summary>
  /// Simple logging utility class.
  /// </summary>
  public static class Logger
  {
    /// <summary>
    /// Null when no log file is configured or the file cannot be opened. In that case every write
    /// is skipped silently.
    /// </summary>
    private static System.IO.StreamWriter _sw = null;

    /// <summary>
    /// Logs a message to the log file.
    /// </summary>
    /// <param name="message"></param>
    public static void Debug(string message)
    {
      Append(message, LogPriority.DEBUG);
    }

    public static void Info(string message)
    {
      Append(message, LogPriority.INFO);
    }

    /// <summary>
    /// Logs a message to the log file.
    /// </summary>
    /// <param name="message"></param>
    public static void Warn(string message)
    {
      Warn(message, null);
    }

    /// <summary>
    /// Logs a message to the log file with a associated exception.
    /// </summary>
    /// <param name="message"></param>
    public static void Warn(string message, Exception e)
    {
      Append(message, LogPriority.WARN, e);
    }

    /// <summary>
    /// Logs a message to the log file.
    /// </summary>
    /// <param name="message"></param>
    public static void Error(string message)
    {
      Error(message, null);
    }

    /// <summary>
    /// Logs a message to the log file with a associated exception.
    /// </summary>
    /// <param name="message"></param>
    public static void Error(string message, Exception e)
    {
      Append(message, LogPriority.ERROR, e);
    }

    /// <summary>
    /// Logs a message to the log file.
    /// </summary>
    /// <param name="message"></param>
    public static void Fatal(string message)
    {
      Fatal(message, null);
    }

    /// <summary>
    /// Logs a message to the log file with a associated exception.
    /// </summary>
    /// <param name="message"></param>
    public static void Fatal(string message, Exception e)
    {
      Append(message, LogPriority.FATAL, e);
    }

    /// <summary>
    /// Runs on first use of Logger and reads HttpContext.Current, so that first use must happen
    /// during a request.
    /// </summary>
    static Logger()
    {
      RestAppConfig config = RestUtils.GetRestAppConfig(HttpContext.Current);
      string logFilePath = config.RestConfig.Logging.Filename;
      // Paths starting with "~" are mapped relative to the application root.
      if (logFilePath != null && logFilePath.StartsWith("~"))
      {
        logFilePath = HttpContext.Current.Server.MapPath(logFilePath);
      }
      
      // A missing or empty filename turns off file logging for the whole process.
      if (string.IsNullOrEmpty(logFilePath)) return;
      
      try
      {
        if (!System.IO.File.Exists(logFilePath))
        {
          // The file is created first so that AppendText always opens an existing file.
          System.IO.FileStream fs = System.IO.File.Create(logFilePath);
          fs.Close();
        }
        _sw = System.IO.File.AppendText(logFilePath);
      }
      catch
      {
        _sw = null;
      }
    }

    public static void WriteLogMessage(string message)
    {
      WriteLogMessage(message, null);
    }

    public static void WriteLogMessage(string message, Exception e)
    {
      if (_sw == null) return;
      try
      {
        // The lock keeps entries from concurrent requests from interleaving in the shared writer.
        lock (_sw)
        {
          _sw.Write("\r\nLog Entry : ");
          _sw.WriteLine("{0}", DateTime.Now.ToString());
          _sw.WriteLine("  {0}", message);
          // The URL of the current request is logged. Outside a request this throws, and the catch
          // below drops the rest of the entry.
          _sw.WriteLine("  {0}", HttpContext.Current.Request.Url);
          if (e != null && !string.IsNullOrEmpty(e.Message))
          {
            _sw.WriteLine(string.Format("  :{0}", e.Message));
          }
          _sw.WriteLine("-------------------------------");
          // Update the underlying file.
          _sw.Flush();
        }
      }
      catch { }
    }

    public static void Append(string message, LogPriority level)
    {
      Append(message, level, null);
    }


    public static void Append(string message, LogPriority level, Exception e)
    {
      // The configuration is read again on every call, so a change in the level applies without a
      // restart. This line is not inside a try, unlike the writing code.
      int configLevel = (int)RestUtils.GetRestAppConfig(HttpContext.Current).RestConfig.Logging.LogLevel;
      // A configured level of 200 stops every message here, whatever its priority.
      if (configLevel == 200) return;

      // A message is written when its priority's numeric value does not exceed the configured
      // level.
      if (configLevel >= (int)level)
      {
        string logMessage = string.Format("{0:8}:{1}", Enum.GetName(typeof(LogPriority), level), message);
        WriteLogMessage(logMessage, e);
      }
    }
  }
}
