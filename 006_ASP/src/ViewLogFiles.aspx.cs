/*
 * Serves a server-log viewing page. On the first request it fills the filter and settings
 * drop-downs and the column checkboxes, and registers a startup script that seeds the client-side
 * LogRecordsUIManager. After that, client callbacks reach RefreshLog and SaveLogSettings.
 * RefreshLog turns the callback arguments into a level, host, configuration, start time and record
 * limit. RefreshLogRecords then fetches log XML from the log records manager or, when that reports
 * no connection, reads the .dat files in the server log directory itself. The XML is loaded
 * through a fixed schema into a DataSet, sorted, paged and rendered to HTML for a panel, and
 * application state carries the log path and start time used while disconnected.
 */
using System;
using System.Data;
using System.Configuration;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Web.SessionState;
using System.Web.Profile;
using System.Xml;


using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ServerManager;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Manager;
using ESRI.ArcGIS.ADF.Manager.Framework;


public partial class GISServer_ViewLogFiles : ManagerWebPage, IRequiresSessionState
{
    #region private/protected members

    /// <summary>
    /// Number of log rows per rendered page. LoadLogColumnsCheckBoxes and LogColumnMask also use it
    /// as the number of log columns, so changing it changes both.
    /// </summary>
    private const int pageSize = 10;

    /// <summary>
    /// Read into the DataSet before the log text so that each Msg element becomes one row of a
    /// single table, with its attributes as string columns and its text in Msg_Text.
    /// GetPagedListOfLogRecords reads these columns by name.
    /// </summary>
    private const string logSchema =
        "<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n" +
        "<xs:schema id=\"Log\" xmlns=\"\" xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" xmlns:msdata=\"urn:schemas-microsoft-com:xml-msdata\">\r\n" +
        "  <xs:element name=\"Log\" msdata:IsDataSet=\"true\" msdata:UseCurrentLocale=\"true\">\r\n" +
        "    <xs:complexType>\r\n" +
        "      <xs:choice minOccurs=\"0\" maxOccurs=\"unbounded\">\r\n" +
        "        <xs:element name=\"Msg\" nillable=\"true\">\r\n" +
        "          <xs:complexType>\r\n" +
        "            <xs:simpleContent msdata:ColumnName=\"Msg_Text\" msdata:Ordinal=\"8\">\r\n" +
        "              <xs:extension base=\"xs:string\">\r\n" +
        "                <xs:attribute name=\"time\" type=\"xs:string\" />\r\n" +
        "                <xs:attribute name=\"type\" type=\"xs:string\" />\r\n" +
        "                <xs:attribute name=\"code\" type=\"xs:string\" />\r\n" +
        "                <xs:attribute name=\"target\" type=\"xs:string\" />\r\n" +
        "                <xs:attribute name=\"thread\" type=\"xs:string\" />\r\n" +
        "                <xs:attribute name=\"machine\" type=\"xs:string\" />\r\n" +
        "                <xs:attribute name=\"process\" type=\"xs:string\" />\r\n" +
        "                <xs:attribute name=\"elapsed\" type=\"xs:string\" />\r\n" +
        "                <xs:attribute name=\"methodName\" type=\"xs:string\" />\r\n" +
        "              </xs:extension>\r\n" +
        "            </xs:simpleContent>\r\n" +
        "          </xs:complexType>\r\n" +
        "        </xs:element>\r\n" +
        "      </xs:choice>\r\n" +
        "    </xs:complexType>\r\n" +
        "  </xs:element>\r\n" +
        "</xs:schema>";

    /// <summary>
    /// Assigned at the start of every request in Page_Load, callbacks included. It stays null if
    /// obtaining it throws, and RefreshLogRecords then skips the manager call and leaves the log
    /// text empty.
    /// </summary>
    private ILogRecordsManager logManager = null;

    /// <summary>
    /// Direct cast of the context profile, so a profile of any other type throws
    /// InvalidCastException.
    /// </summary>
    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)this.Context.Profile; }
    }

    /// <summary>
    /// Same direct-cast pattern for the application instance.
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }


    #endregion

    #region Page / Launch Point Events

    /// <summary>
    /// Handles the Load event of the Page control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // All first-load setup sits inside the try, so a NoSOMConnectionException from any step,
        // including getting the manager or filling the drop-downs, switches to the disconnected
        // setup in the catch.
        try
        {
            logManager = ServerManagerFactory.GetLogRecordsManager();
            // Drop-downs, checkboxes and the script are built only on the first request; postbacks
            // and callbacks rely on the state already on the page.
            if (!this.IsPostBack)
            {
                LoadDropDowns(true);// Connection to the SOM Successful 
                LoadLogColumnsCheckBoxes();

                // Placeholders {2} to {4} are inserted without quotes: ServerLogPath already
                // returns a JSON string literal with its own quotes, and the other two are
                // integers.
                string script =
                        @"
                        LogRecordsUIManager.CurrentLogMask = '{0}';
                        LogRecordsUIManager.RefreshingLogMessage = '{1}';
                        LogRecordsUIManager.ServerLogFilePath = {2};
                        LogRecordsUIManager.ServerLogFileSize = {3};
                        LogRecordsUIManager.ServerLogLevel = {4};
                        ";

                // The property getters run after LoadDropDowns(true) has stored the server's log
                // path, size and level, so the script carries the current server settings.
                script = String.Format(script, HttpUtility.JavaScriptStringEncode(LogColumnMask), Resources.ManagerResources.RefreshingLogMessage, ServerLogPath, ServerLogFileSize, ServerLogLevel);

                // Registered under the key "StartupScript" for this page type, so a second
                // registration with the same key is ignored.
                Page.ClientScript.RegisterStartupScript(GetType(), "StartupScript", script, true);

                // Returning false keeps the button from submitting the form, leaving the refresh
                // to the client-side manager.
                btnRefresh.Attributes["onclick"] = "LogRecordsUIManager.OnBtnRefreshLog();return false;";
            }
        }
        catch (NoSOMConnectionException)
        {
            // The disconnected setup is also done only on the first request.
            if (!this.IsPostBack)
            {

                //double backslashes are needed since this string is used in a JS code
                string path = GetServerLogPath();
                // Drops the last character of the path before it goes into the script; an empty
                // path makes Substring throw ArgumentOutOfRangeException here.
                path = path.Substring(0, path.Length - 1);
                // Encoding escapes backslashes and quotes so the path fits inside the
                // single-quoted literal below. Unlike the connected script, this one sets no file
                // size or level.
                path = HttpUtility.JavaScriptStringEncode(path);

                // Passing false makes LoadDropDowns add only the all-configurations and all-hosts
                // entries, without calling the server.
                LoadDropDowns(false);// Connection to the SOM Failed
                LoadLogColumnsCheckBoxes();

                string script =
                        @"
                        LogRecordsUIManager.CurrentLogMask = '{0}';
                        LogRecordsUIManager.RefreshingLogMessage = '{1}';
                        LogRecordsUIManager.ServerLogFilePath = '{2}';
                        ";

                script = String.Format(script, HttpUtility.JavaScriptStringEncode(LogColumnMask), Resources.ManagerResources.RefreshingLogMessage, path);

                Page.ClientScript.RegisterStartupScript(GetType(), "StartupScript", script, true);

                btnRefresh.Attributes["onclick"] = "LogRecordsUIManager.OnBtnRefreshLog();return false;";
            }
        }
    }

    #endregion

    #region Public 

    /// <summary>
    /// The getter returns the stored path serialized as JSON, quotes included, so C:\logs comes
    /// back as "C:\\logs". The text box gets the raw value from LoadDropDowns instead.
    /// </summary>
    public string ServerLogPath
    {
        get
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            string serializedStr = serializer.Serialize(_ServerLogPath);
            return serializedStr;
        }
        set { _ServerLogPath = value; }
    }

    public int ServerLogFileSize
    {
        get { return _ServerLogFileSize; }
        set { _ServerLogFileSize = value; }
    }

    public int ServerLogLevel
    {
        get { return _ServerLogLevel; }
        set { _ServerLogLevel = value; }
    }

    #endregion

    #region Server log modal events

    /// <summary>
    /// Refreshes the log using the filter supplied in the <paramref name="sender"/>'s CallbackArguments.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    protected void RefreshLog(object sender, EventArgs e)
    {
        //NOTE: This event handler should processes only one event at at time - changing the filter on the log reflects a change in one filter item - change only happens on one of the filter item at at time.
        CallbackButton btn = sender as CallbackButton;

        // Page index as sent by the client, treated as zero-based by GetPagedListOfLogRecords.
        int pageNum = Convert.ToInt32(btn.CallbackArguments["pageNum"]);
        string logMask = btn.CallbackArguments["logMask"];
        string sort = btn.CallbackArguments["sort"];
        string sortOrder = btn.CallbackArguments["sortorder"];
        string levelString = btn.CallbackArguments["level"];
        // The empty all-levels value leaves LOG_LEVEL_OFF for the manager call. The raw string is
        // passed on as well, because the offline reader filters with it through ConstructXPath.
        LogLevelEnum level = LogLevelEnum.LOG_LEVEL_OFF;
        if (!string.IsNullOrEmpty(levelString))
        {
            // Enum.Parse accepts numeric strings, so drop-down values such as "100" map to the
            // member with that underlying value.
            level = (LogLevelEnum)Enum.Parse(typeof(LogLevelEnum), levelString);
        }
        string host = btn.CallbackArguments["host"];
        string config = btn.CallbackArguments["config"];
        string option = btn.CallbackArguments["option"];
        // The option is one letter plus an optional number, as built by
        // LoadMessageOptionsDropDown; "H12" gives type "H" and value "12", while "W" and "S" give
        // an empty value.
        string optType = option.Substring(0, 1);
        string optValue = option.Substring(1);
        // These defaults mean no limit. Each case narrows only one of the two, so L options keep
        // startTime at MinValue and H, W and S keep maxRecords at int.MaxValue. The offline reader
        // relies on this to tell count limits from time limits.
        DateTime startTime = DateTime.MinValue;
        int maxRecords = int.MaxValue;
        

        switch (optType)
        {
            case "L":
                //Limit the number of lines returned
                maxRecords = int.Parse(optValue);
                break;
            case "H":
                //Limit the number of hours returned
                startTime = DateTime.Now.AddHours(-1 * Int32.Parse(optValue));
                break;
            case "W":
                //Limit to messages written since last week
                startTime = DateTime.Now.AddDays(-7);
                break;
            case "S":
                //Limit to messages for current session
                //Obtain SOM Server Info to resolve session's start time
                try
                {
                    // The server's start time marks the beginning of the current session.
                    IArcGISServerManager serverManager = ServerManagerFactory.GetArcGISServerManager();
                    IServerInfo serverInfo = serverManager.GetServerInfo(false, false, false);
                    startTime = serverInfo.StartTime;
                }

                catch (ESRI.ArcGIS.ServerManager.NoSOMConnectionException)
                {
                    // When disconnected, the session start comes from an application-state string,
                    // which must parse with DateTime.Parse; if the value is absent, the cast
                    // yields null and Parse throws.
                    startTime = DateTime.Parse((string)HttpContext.Current.Application["DisconnectedSOMStartTime"]);
                }

                break;
        }

        string sortExpression = string.Empty;
        if (!string.IsNullOrEmpty(sort))
        {
            // A sort of "time" with order "DESC" gives "time DESC", the form DataView.Sort
            // expects. With no sort, rows keep their XML order.
            sortExpression = String.Format("{0} {1}", sort, sortOrder);
        }

        //Refresh the LogRecordsListingPanel section
        btn.CallbackResults.CopyFrom(RefreshLogRecords(pageNum, logMask, sortExpression, level, host, config, startTime, maxRecords, levelString));
    }

    /// <summary>
    /// Saves the log settings as suggested by the <paramref name="sender"/>'s CallbackArguments.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    protected void SaveLogSettings(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;

        string logDirectory = btn.CallbackArguments["logpath"];
        // Each failed check adds one JavaScript error result and returns before the manager is
        // called.
        if (string.IsNullOrEmpty(logDirectory))
        {
            btn.CallbackResults.Add(GetLogPropertiesSaveOperationError(Resources.ManagerResources.LogPropertiesErrMsg1));
            return;
        }

        string fileSizeString = btn.CallbackArguments["logsize"];
        int fileSize = 0;
        if (!int.TryParse(fileSizeString, out fileSize))
        {
            btn.CallbackResults.Add(GetLogPropertiesSaveOperationError(Resources.ManagerResources.LogPropertiesErrMsg3));
            return;
        }

        // Convert.ToInt32 turns a missing argument into 0 but throws on non-numeric text, and this
        // line is outside the try below.
        int logLevel = Convert.ToInt32(btn.CallbackArguments["loglevel"]);

        try
        {
            logManager.UpdateLogSettings(logDirectory, fileSize, logLevel);
            // Storing the directory in application state makes GetServerLogPath prefer it the next
            // time logs are read while disconnected.
            HttpContext.Current.Application["DisconnectedSOMServerLogPath"] = logDirectory;
            btn.CallbackResults.Add(new CallbackResult(null, null, "javascript", "LogRecordsUIManager.OnLogSettingsSaveSuccess();"));
        }
        catch (NoSOMConnectionException)
        {
            btn.CallbackResults.Add(GetLogPropertiesSaveOperationError(Resources.ManagerResources.LogPropertiesDisconnectedSOMErrorMsg));
        }
        catch (System.Exception ex)
        {
            btn.CallbackResults.Add(GetLogPropertiesSaveOperationError(ex.Message));
        }
    }

    /// <summary>
    /// Escapes the message before placing it inside a single-quoted JavaScript literal, so
    /// exception text with quotes or line breaks still yields a valid script.
    /// </summary>
    private CallbackResult GetLogPropertiesSaveOperationError(string message)
    {
        message = Utility.MakeStringJavascriptSafe(message);
        string script = string.Format("LogRecordsUIManager.OnLogSettingsSaveError('{0}');", message);
        CallbackResult cr = new CallbackResult(null, null, "javascript", script);
        return cr;
    }

    /// <summary>
    /// Returns an empty collection when no log text is obtained, so the client receives no panel
    /// update in that case.
    /// </summary>
    private CallbackResultCollection RefreshLogRecords(int pageNumber, string logColumnMask, string sortExpression, LogLevelEnum level, string hostName, string configuration, DateTime startTime, int maxRecords, string levelString)
    {
        CallbackResultCollection results = new CallbackResultCollection();
        bool disconnectedSOM = false;

        string logText = string.Empty;
        try
        {
            if (logManager != null)
            {

                // The time window always ends at the current time.
                logText = logManager.GetLogRecords(level, hostName, configuration, startTime, DateTime.Now, maxRecords);
            }
        }
        catch (NoSOMConnectionException)
        {
            // Reads the log files directly; if the log directory is missing, it redirects and
            // leaves logText empty.
            GetLogRecordsInOfflineMode(out logText, startTime, maxRecords, levelString);
        }
        catch (System.Runtime.InteropServices.COMException ex)
        {
            // Only this one COM error code is handled here; any other COMException is rethrown to
            // the caller.
            if (ex.ErrorCode == -2147467259)
            {
                if (ex.Message.Contains("No SOC"))
                {
                    // A message containing "No SOC" sends the client to the host machines page
                    // instead of rendering a log.
                    results.Add(CallbackResult.CreateJavaScript("top.ManagerApplication.LoadPageForMenuItem('GISServer','ViewHostMachines');"));
                    return results;
                }
                // An empty Log document still renders a header and footer, and disconnectedSOM is
                // handed to the header template.
                logText = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n<Log>\r\n</Log>\r\n";
                disconnectedSOM = true;
            }
            else
            {
                throw;
            }
        }

        if (!string.IsNullOrEmpty(logText))
        {
            DataSet ds = new DataSet();
            // The schema must be loaded first; ReadXml in ReadSchema mode then fills the
            // predefined Msg table from the text.
            ds.ReadXmlSchema(new StringReader(logSchema));
            ds.ReadXml(new StringReader(logText), XmlReadMode.ReadSchema);

            bool hasRecords = true;
            int length = 0;
            // An empty Log yields a table with no rows, giving hasRecords false and length 0 while
            // header and footer are still rendered.
            if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
            {
                hasRecords = false;
            }
            else
            {
                length = ds.Tables[0].Rows.Count;
            }

            // Ceiling division: 23 rows give 23 / 10 = 2 plus one for the remainder, so 3 pages,
            // while 20 rows give exactly 2.
            int numPages = length / pageSize;
            if (length % pageSize != 0)
            {
                numPages++;
            }

            if (!string.IsNullOrEmpty(sortExpression))
            {
                ds.Tables[0].DefaultView.Sort = sortExpression;
            }

            // The page index passes through Utility.EnsureCorrectPagination with the row count and
            // page size. The returned value is used both for slicing and for the header and
            // footer.
            pageNumber = Utility.EnsureCorrectPagination(length, pageSize, pageNumber);
            // Slices the sorted DefaultView rather than the raw table, so sorting applies across
            // all rows before paging.
            List<LogRecord> pagedLogRecords = GetPagedListOfLogRecords(ds.Tables[0].DefaultView, pageSize, pageNumber);

            // The Repeater is built in code and rendered to a string because the callback returns
            // HTML text rather than a page postback.
            Repeater pagedView = new Repeater();
            pagedView.ItemTemplate = new LogRecordsItemTemplate(pagedLogRecords, logColumnMask);
            pagedView.HeaderTemplate = new LogRecordsHeaderFooterTemplate(hasRecords, pageNumber, numPages, pageSize, length, true, logColumnMask, disconnectedSOM);
            // The footer always receives false for the disconnected flag; only the header gets the
            // real value.
            pagedView.FooterTemplate = new LogRecordsHeaderFooterTemplate(hasRecords, pageNumber, numPages, pageSize, length, false, logColumnMask, false);
            pagedView.DataSource = pagedLogRecords;
            pagedView.DataBind();
            StringWriter sw = new StringWriter();
            HtmlTextWriter tw = new HtmlTextWriter(sw);
            pagedView.RenderControl(tw);
            // The rendered header, rows and footer are wrapped in a single 95%-wide table element.
            string html = string.Format("<table cellpadding=\"0\" cellspacing=\"0\" width=\"95%\">{0}</table>", sw.ToString());
            sw.Close();

            // Replaces the inner content of LogRecordsListingPanel on the client.
            results.Add(new CallbackResult(LogRecordsListingPanel, "innercontent", html));

            // save the updated mask.
            HttpCookie cookie = new HttpCookie("logColumnsMask", logColumnMask);
            // Kept for 31 days; LogColumnMask reads it back on a later first load.
            cookie.Expires = DateTime.Now.Add(new TimeSpan(31, 0, 0, 0));
            HttpContext.Current.Response.Cookies.Set(cookie);
        }

        return results;
    }

    /// <summary>
    /// If the path is empty or the directory does not exist, Response.Redirect ends the current
    /// response, so the callback returns no log.
    /// </summary>
    private void GetLogRecordsInOfflineMode(out string logText, DateTime startTime, int maxRecords, string levelString)
    {
        List<string> fileNameList = new List<string>();

        string path = GetServerLogPath();
        if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
        {
            // Files are first narrowed by the timestamp in their names, and messages are then
            // filtered one by one.
            fileNameList = GetLogFileNamesList(path, startTime);
            logText = GetLogRecordsForDisconnectedSOM(levelString, startTime, maxRecords, fileNameList);
        }
        else
        {
            logText = string.Empty;
            Response.Redirect("~/NotConnected.aspx?msgId=ServerLogPathNotFound");
        }
    }

    /// <summary>
    /// Lookup order: application state (as set by SaveLogSettings), then the server configuration
    /// file on this machine, then the app setting.
    /// </summary>
    private string GetServerLogPath()
    {
        string logPath = string.Empty;

        if (HttpContext.Current.Application["DisconnectedSOMServerLogPath"] != null)
        {
            logPath = HttpContext.Current.Application["DisconnectedSOMServerLogPath"].ToString();
        }

        if (string.IsNullOrEmpty(logPath))
        {
            //Get log path from ArcGIS Server Configuration file
            logPath = GetServerLogPathFromDisk();

            if (string.IsNullOrEmpty(logPath))
            {
                logPath = AppSettings.DisconnectedSOMServerLogPath.ToString();
            }

        }
        return logPath;
    }

    private string GetServerLogPathFromDisk()
    {
        try
        {
            // The local configuration file is read only when the server host name equals this
            // machine's name. Otherwise, and on any exception, it returns empty so
            // GetServerLogPath falls through to the app setting.
            if (ServerManagerFactory.GetSOMServerHost().ToString() == Environment.MachineName.ToString())
            {

                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\ESRI\\ArcGIS", Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree);
                string ArcGISInstallDir = key.GetValue("InstallDir").ToString();
                string filePath = ArcGISInstallDir + "\\server\\system\\Server.dat";
                string logStringPath = string.Empty;

                //Read Server.dat file
                StreamReader serverDatFile = new StreamReader(filePath);
                //Loop through the file lines
                while (!serverDatFile.EndOfStream)
                {
                    //Get a File Line
                    logStringPath = serverDatFile.ReadLine();
                    //Remove tabulations from line
                    logStringPath = logStringPath.Replace("\t", "");

                    //If it's a Log Path line
                    if (logStringPath.Contains("<LogPath>") && logStringPath.Contains("</LogPath>"))
                    {
                        //Remove tags from string
                        logStringPath = logStringPath.Replace("<LogPath>", "");
                        // Returns the first line containing both tags, with tabs and tags removed.
                        // Spaces and any other text on that line stay in the result.
                        logStringPath = logStringPath.Replace("</LogPath>", "");
                        return logStringPath;
                    }
                }

                // Reached when no line holds both tags.
                return string.Empty;
            }
            else
            {
                return string.Empty;
            }
        }

        catch (Exception)
        {
            return string.Empty;
        }
    }

    private string GetLogRecordsForDisconnectedSOM(string levelString, DateTime startTime, int maxRecords, List<string> fileNameList)
    {
        string logText = string.Empty;
        StringBuilder sb = new StringBuilder();

        int numOfMessages = 0;
        bool limitExceeded = false;
        string xmlString = string.Empty;

        sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n<Log>\r\n");

        // Names come sorted ascending, so walking the list backwards processes the newest-named
        // file first; the count limit below therefore keeps the most recent files.
        for (int i = fileNameList.Count - 1; i >= 0; i--)
        {
            string path = fileNameList[i].ToString();
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(fs);
            // Each file holds a sequence of Msg elements with no single root, so its content is
            // wrapped in a RootMsg element to parse as one XML document.
            xmlString = "<RootMsg>";
            xmlString += sr.ReadToEnd();
            xmlString += "</RootMsg>";

            XmlDocument doc = new XmlDocument();
            // A null resolver stops the parser from loading external resources referenced by the
            // file.
            doc.XmlResolver = null;
            doc.LoadXml(xmlString);

            XmlNode root = doc.DocumentElement;
            string xpath = ConstructXPath(levelString);
            XmlNodeList nodeList = root.SelectNodes(xpath);

            for (int j = 0; j < nodeList.Count; j++)
            {
                // A true result means the message is older than startTime and is left out.
                if (!FilterMessagesOnTime(startTime, maxRecords, nodeList.Item(j)))
                {
                    sb.Append(nodeList.Item(j).OuterXml.ToString());
                    sb.Append("\n");
                }

                // The count limit applies only when maxRecords is 100 or less, which covers the L
                // options (25, 50, 100). For those, no message is time-filtered, so with 25 the
                // inner loop stops after the 25th match, and the outer break skips the remaining
                // files.
                if (maxRecords <= 100)
                {
                    numOfMessages = numOfMessages + 1;
                    if (numOfMessages >= maxRecords)
                    {
                        limitExceeded = true;
                        break;
                    }
                }
            }

            // Disposing the reader also closes the underlying FileStream.
            sr.Dispose();

            if (limitExceeded)
            {
                break;
            }
        }

        sb.Append("</Log>\r\n");
        logText = sb.ToString();
        return logText;
    }

    private string ConstructXPath(string levelString)
    {

        string xPath = string.Empty;

        xPath = "/RootMsg/Msg";

        // Maps the drop-down level value to the type attribute, so "1" gives /RootMsg/Msg[@type =
        // 'ERROR']. The empty all-levels value, "0" and any other value add no predicate and
        // select every Msg.
        switch (levelString)
        {
            case "1":
                xPath += "[@type = 'ERROR']";
                break;
            case "2":
                xPath += "[@type = 'Normal']";
                break;
            case "3":
                xPath += "[@type = 'Info1']";
                break;
            case "4":
                xPath += "[@type = 'Info2']";
                break;
            case "5":
                xPath += "[@type = 'Info3']";
                break;
            case "100":
                xPath += "[@type = 'Verbose']";
                break;
        }
        return xPath;
    }

    /// <summary>
    /// Returns true only for time-limited requests, where maxRecords is above 100 (the H, W and S
    /// options), and only when the message is older than startTime. For the L options it never
    /// filters.
    /// </summary>
    private bool FilterMessagesOnTime(DateTime startTime, int maxRecords, XmlNode node)
    {

        string time = node.Attributes["time"].Value.ToString();

        DateTime msgTime;
        msgTime = new DateTime();

        // The time attribute must match yyyy-MM-ddTHH:mm:ss exactly, or ParseExact throws
        // FormatException.
        msgTime = DateTime.ParseExact(time, "yyyy-MM-ddTHH:mm:ss", null);

        if (maxRecords > 100)
        {
            if (msgTime < startTime)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Selects .dat files whose name timestamps are later than startTime, sorted by path.
    /// </summary>
    private List<string> GetLogFileNamesList(string path, DateTime startTime)
    {
        List<string> fileNameList = new List<string>();

        string[] filesInLogPath = Directory.GetFiles(path);

        foreach (string filePath in filesInLogPath)
        {
            // These are substring tests on the whole path, so ".dat" anywhere qualifies a file and
            // ".bak" anywhere excludes it.
            if ((filePath.Contains(".dat")) && !(filePath.Contains(".bak")))
            {
                string modDateTime = string.Empty;
                string format = "yyyyMMddHHmmss";
                modDateTime = filePath.Replace("Server", "");
                modDateTime = modDateTime.Replace("-", "");
                modDateTime = modDateTime.Replace(".dat", "");
                // After "Server", dashes and ".dat" are removed, the last 14 characters must read
                // yyyyMMddHHmmss. A shorter remainder makes Substring throw, and anything else
                // makes ParseExact throw.
                modDateTime = modDateTime.Substring(modDateTime.Length - 14);

                //Convert the date & time from the file name to type DateTime
                DateTime fileTime = DateTime.ParseExact(modDateTime, format,null);
                // Round-tripping through a seconds-precision string drops fractional seconds,
                // matching the precision of the file names; with startTime at MinValue every file
                // passes.
                startTime = DateTime.Parse(startTime.ToString("yyyy-MM-ddTHH:mm:ss"));
                if (fileTime > startTime)
                {
                    fileNameList.Add(filePath);
                }
            }
        }
        // The default string sort over paths that share one directory orders the files by name,
        // which GetLogRecordsForDisconnectedSOM then walks backwards.
        fileNameList.Sort();
        return fileNameList;
    }

    private List<LogRecord> GetPagedListOfLogRecords(DataView records, int pageSize, int pageNum)
    {
        List<LogRecord> pagedFormattedRecord = new List<LogRecord>();

        // pageNum is zero-based: page 2 with size 10 reads view rows 20 to 29, stopping early at
        // the last row.
        int startIndex = pageNum * pageSize;
        int endIndex = startIndex + pageSize;
        int recordsLength = records.Count;

        string[] mappedFields = Constants.GetLogColumnHeaders();

        for (int i = startIndex; i < endIndex && i < recordsLength; i++)
        {
            LogRecord formattedRecord = new LogRecord();
            for (int j = 0; j < mappedFields.Length; j++)
            {
                string key = mappedFields[j];
                // Field j comes from the column named by the j-th header of
                // Constants.GetLogColumnHeaders; Convert.ToString turns DBNull into an empty
                // string.
                formattedRecord.LogRecordFields[j] = Convert.ToString(records[i][key]);
            }
            pagedFormattedRecord.Add(formattedRecord);
        }
        return pagedFormattedRecord;
    }

    private void LoadDropDowns(bool IsSOMConnected)
    {

        ddlLevel.Items.Clear();
        // The filter list starts with an empty-valued all-levels entry, while the settings list
        // below starts with "0" for none. The remaining values match ConstructXPath; the third
        // ListItem argument is its enabled flag.
        ddlLevel.Items.Add(new ListItem(Resources.ManagerResources.AllLevels, string.Empty));
        ddlLevel.Items.Add(new ListItem(Resources.ManagerResources.LogLevelError, "1"));
        ddlLevel.Items.Add(new ListItem(Resources.ManagerResources.LogLevelNormal, "2", true));
        ddlLevel.Items.Add(new ListItem(Resources.ManagerResources.LogLevelInfoSimple, "3"));
        ddlLevel.Items.Add(new ListItem(Resources.ManagerResources.LogLevelInfoStandard, "4"));
        ddlLevel.Items.Add(new ListItem(Resources.ManagerResources.LogLevelInfoDetailed, "5"));
        ddlLevel.Items.Add(new ListItem(Resources.ManagerResources.LogLevelVerbose, "100"));
        ddlLevel.Attributes["onchange"] = "LogRecordsUIManager.ConstrainOnLevel(this);";

        ddlLogLevel.Items.Clear();
        ddlLogLevel.Items.Add(new ListItem(Resources.ManagerResources.LogLevelNone, "0"));
        ddlLogLevel.Items.Add(new ListItem(Resources.ManagerResources.LogLevelError, "1"));
        ddlLogLevel.Items.Add(new ListItem(Resources.ManagerResources.LogLevelNormal, "2", true));
        ddlLogLevel.Items.Add(new ListItem(Resources.ManagerResources.LogLevelInfoSimple, "3"));
        ddlLogLevel.Items.Add(new ListItem(Resources.ManagerResources.LogLevelInfoStandard, "4"));
        ddlLogLevel.Items.Add(new ListItem(Resources.ManagerResources.LogLevelInfoDetailed, "5"));
        ddlLogLevel.Items.Add(new ListItem(Resources.ManagerResources.LogLevelVerbose, "100"));


        if (IsSOMConnected)
        {
            IArcGISServerManager manager = ServerManagerFactory.GetArcGISServerManager();
            IHostMachinesManager hostMachineManager = ServerManagerFactory.GetHostMachinesManager();
            IServicesManager serviceManager = ServerManagerFactory.GetServicesManager();

            // Each service's NameAndType serves as both text and value, and that value comes back
            // to RefreshLog as the config argument.
            IServiceInfo[] serviceInfos = serviceManager.GetServices(null);
            ddlConfiguration.Items.Clear();
            ddlConfiguration.Items.Add(new ListItem(Resources.ManagerResources.LogFileOptionAllConfig, string.Empty));
            foreach (IServiceInfo serviceInfo in serviceInfos)
            {
                ddlConfiguration.Items.Add(new ListItem(serviceInfo.NameAndType, serviceInfo.NameAndType));
            }
            ddlConfiguration.Attributes["onchange"] = "LogRecordsUIManager.ConstrainOnConfiguration(this);";

            // load the host name dropdown list
            IMachineInfo[] machines = hostMachineManager.GetMachines();
            ddlHost.Items.Clear();
            ddlHost.Items.Add(new ListItem(Resources.ManagerResources.LogFileOptionAllHosts, string.Empty));
            foreach (IMachineInfo machineInfo in machines)
            {
                ddlHost.Items.Add(new ListItem(machineInfo.Name, machineInfo.Name));
            }
            ddlHost.Attributes["onchange"] = "LogRecordsUIManager.ConstrainOnHost(this);";

            // Configure the log setting properties panel.
            IServerInfo serverInfo = manager.GetServerInfo(false, false, false);

            // These properties feed the startup script that Page_Load builds after this method
            // returns.
            ServerLogPath = serverInfo.LogPath;
            ServerLogFileSize = serverInfo.LogSize;
            ServerLogLevel = serverInfo.LogLevel;

            txtLogFilePath.Text = serverInfo.LogPath;
            txtLogFileSize.Text = ServerLogFileSize.ToString();
            Utility.SelectDropDownListItemByValue(ddlLogLevel, ServerLogLevel.ToString());
            int logLevelValue = ServerLogLevel;
            string slevel = logLevelValue.ToString();
            // Server level 0 has no entry in the filter list, so the filter shows all levels; any
            // other level selects the matching entry, so 2 selects Normal.
            if (slevel == "0")
            {
                Utility.SelectDropDownListItemByValue(ddlLevel, string.Empty);
            }
            else
            {
                Utility.SelectDropDownListItemByValue(ddlLevel, slevel);
            }

        }
        else
        {
            // Without a server connection only the catch-all entries are added, so host and
            // configuration filters send empty values.
            ddlConfiguration.Items.Add(new ListItem(Resources.ManagerResources.LogFileOptionAllConfig, string.Empty));
            ddlHost.Items.Add(new ListItem(Resources.ManagerResources.LogFileOptionAllHosts, string.Empty));
        }

        LoadMessageOptionsDropDown();
    }

    /// <summary>
    /// Adds one checkbox per resource LogColumn0 to LogColumn9 (pageSize is 10), then ticks each
    /// position whose mask character is '1'.
    /// </summary>
    private void LoadLogColumnsCheckBoxes()
    {
        for (int i = 0; i < pageSize; i++)
        {
            string key = string.Format("LogColumn{0}", i);
            string header = HttpContext.GetGlobalResourceObject("ManagerResources", key) as String;
            cblColumns.Items.Add(new ListItem(header));
        }

        string logMask = LogColumnMask;
        // Commas are removed first, so "1,1,0" becomes "110"; the default "1111100000" ticks the
        // first five columns.
        logMask = logMask.Replace(",", string.Empty);
        for (int i = 0; i < logMask.Length && i < pageSize; i++)
        {
            cblColumns.Items[i].Selected = logMask[i] == '1';
        }
    }

    private void LoadMessageOptionsDropDown()
    {
        // Each value is a type letter plus an optional number, which RefreshLog splits the same
        // way, so both places must stay in step.
        string[] options = { "L25", "L50", "L100", "H1", "H6", "H12", "H24", "W", "S" };

        ddlMessageOptions.Items.Clear();

        foreach (string option in options)
        {
            string optType = option.Substring(0, 1);
            string optValue = option.Substring(1);
            string text = null;

            switch (optType)
            {
                case "L":
                    text = string.Format(Resources.ManagerResources.LogOptionL, optValue);
                    break;
                case "H":
                    // "H1" is the only value here ending in "1", so it alone gets the singular
                    // text.
                    if (optValue.EndsWith("1"))
                    {
                        text = Resources.ManagerResources.LogOptionH1;
                    }
                    else
                    {
                        text = string.Format(Resources.ManagerResources.LogOptionH, optValue);
                    }
                    break;
                case "W":
                    text = Resources.ManagerResources.LogOptionW;
                    break;
                case "S":
                    text = Resources.ManagerResources.LogOptionS;
                    break;
            }

            ddlMessageOptions.Items.Add(new ListItem(text, option));
        }

        ddlMessageOptions.Attributes["onchange"] = "LogRecordsUIManager.ConstrainOnOption(this);";
    }

    #endregion

    #region Member Variables

    private string _ServerLogPath;
    private int _ServerLogFileSize;
    private int _ServerLogLevel;

    /// <summary>
    /// Uses the default mask, with the first five columns on, when the cookie is missing or shorter
    /// than ten characters. Longer values are returned unchanged.
    /// </summary>
    private string LogColumnMask
    {
        get
        {
            HttpCookie cookie = this.Request.Cookies["logColumnsMask"];
            string value = null;

            if (cookie == null)
            {
                value = "1111100000";
            }
            else if (cookie.Value.Length < pageSize)
            {
                value = "1111100000";
            }
            else
            {
                value = cookie.Value;
            }

            return value;
        }
    }
    #endregion


}
