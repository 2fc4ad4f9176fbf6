using System;
using System.Net.Sockets;
using System.Web;
using System.Web.UI;
using ESRI.ArcGIS.ServerManager;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;

namespace ASP
{
    /// <summary>
    /// Contains Events that are thrown by ASP.NET application model..
    /// </summary>
    public class global_asax : System.Web.HttpApplication
    {

        /// <summary>
        /// This is called when the application is starting.
        /// This will be called only first time and all subsequent
        /// requests will not trigger this event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Application_Start(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// This is called only once when the application is ending.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Application_End(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// This is called when an unhandled exception is thrown at any level
        /// in ASP .Net application mofel. The common exceptions that are
        /// handled by Application Error event are 
        ///
        /// 1. Web configuration errors.
        /// 2. Changing content of bin folder.
        ///
        /// You can handle all the Appilcation level errors here, 
        /// such as redirecting such errors to common error page, 
        /// displaying the erorr, logging, etc.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Application_Error(object sender, EventArgs e)
        {
            Exception err = Server.GetLastError();
            if (err == null) { return; }
            // The innermost exception is used so wrapped errors from page handlers are matched by
            // type below.
            err = err.GetBaseException();

            string errMsg = string.Empty;
            string eventLogMsg = string.Empty;
            string errPage = "~/ErrorPage.aspx";
            if (err is System.Net.Sockets.SocketException)
            {
                errMsg = eventLogMsg = Resources.ManagerResources.NoConnectionToService;
                errPage = "~/NotConnected.aspx";
            }
            else if (err is NoSOMConnectionException)
            {
                NoSOMConnectionException serviceDirectoryNoConnection = err as NoSOMConnectionException;
                errMsg = string.Format(Resources.ManagerResources.NotConnectedToSOM, serviceDirectoryNoConnection.Message);
                errPage = "~/NotConnected.aspx";
            }
            else if (err is SOMVersionMismatchException)
            {
                SOMVersionMismatchException serviceDirectoryVersionMismatch = err as SOMVersionMismatchException;
                errMsg = string.Format(Resources.ManagerResources.SOMVersionMismatch, serviceDirectoryVersionMismatch.Message);
                errPage = "~/NotConnected.aspx";
            }
            else if (err is InsufficientLicenseLevelException)
            {
                InsufficientLicenseLevelException ex = err as InsufficientLicenseLevelException;
                // The license message is passed in the query string, so that page can read it
                // without Context.Items.
                errPage = "~/InsufficientLicenseLevel.aspx?message=" + ex.Message;
            }
            else if (err is SessionExpiredException)
            {
                // Ending the response here skips the event log and error page; an expired session
                // is treated as a normal login redirect.
                Response.Redirect("~/Login.aspx", true);
                return;
            }
            else
            {
                errMsg = err.Message;
                eventLogMsg = "Error Caught in Application_Error event\n" +
                      "Error in: " + Request.Url.ToString() +
                      "\nError Message:" + err.Message.ToString() +
                      "\nStack Trace:" + err.StackTrace.ToString();
            }
            // Failures to write the event log are swallowed so logging problems never hide the
            // original error; source errors or access limits end here.
            try
            {
                // Only socket and unmatched errors set eventLogMsg, so the other branches write an
                // entry with an empty message.
                System.Diagnostics.EventLog.WriteEntry("ArcGIS Server Manager", eventLogMsg, System.Diagnostics.EventLogEntryType.Error);
            }
            catch { }

            //this is added so that when there are errors on partial pages, the custom error page is not rendered on it, instead the partial page is updated with the custom error message 
            bool isPartialPage = Request != null && !string.IsNullOrEmpty(Request.Headers["x-microsoftajax"]);
            if (isPartialPage)
            {
                string partialPageResponse = GetPartialPagePostBackMessage(err);
                Response.Clear();
                Response.Write(partialPageResponse);
                // Clearing the error stops ASP.NET from replacing the written delta with its own
                // error page.
                Server.ClearError();
            }
            else
            {
                // The error page reads these Context.Items during the same request, which
                // Server.Transfer preserves and a redirect would not.
                Context.Items["errMsg"] = errMsg;
                Context.Items["exceptionJSON"] = Utility.GetExceptionAsJSON(err);
                if (Request != null && Request.Url != null) Context.Items["errSource"] = Request.Url.ToString();
                // The error must be cleared before the transfer, or the transferred page would
                // still see it as pending.
                Server.ClearError();
                Server.Transfer(errPage);
            }
        }

        private string GetPartialPagePostBackMessage(Exception ex)
        {
            string exceptionJSON = Utility.GetExceptionAsJSON(ex);
            // An empty target still yields a well-formed field with length 0.
            string controlID = Request["__EVENTTARGET"] == null ? string.Empty : Request["__EVENTTARGET"];
            // The message is escaped because it is placed inside a single-quoted JavaScript string
            // literal.
            string safeMessage = Utility.MakeStringJavascriptSafe(ex.Message);
            string javascript = String.Format("var f = window.ClientSideMessageDisplay ? ClientSideMessageDisplay.OnServer_ApplicationError:alert;f('{0}',{1});", safeMessage, exceptionJSON);

            // Pipe-delimited async postback reply read by the ASP.NET AJAX client: each field is
            // length|type|id|content. Placeholder {0} is the script length and {1} the script; {2}
            // and {3} are the postback control ID length and text. For a script of 40 characters
            // and control "Grid1", the first field is "40|dataItemJson|Grid1|...".
            string partialPagePostBackMessage = "{0}|dataItemJson|{3}|{1}|0|postBackControlIDs|||0|updatePanelIDs|||0|childUpdatePanelIDs|||0|panelsToRefreshIDs|||0|asyncPostBackTimeout|||{2}|asyncPostBackControlIDs||{3}|";
            // Lengths must count the exact characters written, so the script and control ID are
            // measured after formatting and escaping.
            return string.Format(partialPagePostBackMessage, javascript.Length, javascript, controlID.Length, controlID);
        }

        /// <summary>
        /// This is called when a new session begins. This happens when either a new user accesses
        /// the site or when the application is restarted.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Session_Start(object sender, EventArgs e)
        {  
           
        }

        /// <summary>
        /// This is called when a session ends.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Session_End(object sender, EventArgs e)
        {
            // cleanup any non-pooled gis server contexts in the session
            try { GISDataSourceLocal.ReleaseNonPooledContexts(Session); } catch { }

            // Cleanup any session items that implement IDisposable.
            foreach (string key in Session)
            {
                // Items are disposed but left in the session, which is being discarded anyway.
                object val = Session[key];
                IDisposable disposable = val as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
    }
}
