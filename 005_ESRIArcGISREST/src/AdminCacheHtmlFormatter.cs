/*
 * Renders the HTML admin page for the response cache. It first carries out any operation the
 * handler holds, then always writes a clear-cache link and a policy form. "clear" calls
 * handler.ClearCache and reports success. "policy" prints the message returned by
 * handler.UpdatePolicy. Any other non-null operation prints an invalid-operation message. The form
 * submits mode, time and delay to the cache/policy path under AdminPath, with the radio button
 * matching handler.Mode preselected.
 */
using System;
using System.Web;
using ESRI.ArcGIS.ADF;

namespace ESRI.ArcGIS.REST
{
  class AdminCacheHtmlFormatter : HtmlFormatter
  {
    /// <summary>
    /// Typed copy of the handler passed to the base constructor, kept so the cache-specific members
    /// Operation, ClearCache, UpdatePolicy, Mode, Time, Period and AdminPath can be reached without
    /// casting.
    /// </summary>
    private AdminCacheRequestHandler handler;

    /// <param name="handler"></param>
    public AdminCacheHtmlFormatter(AdminCacheRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
    }

    protected override string Header
    {
      get { return GetString("Rest_ClearCacheOptions"); }
    }


    protected override void WriteBreadcrumbs()
    {
      BreadcrumbWriter.WriteAdminBreadcrumbs(Handler);
    }

    protected override void WriteBody()
    {
      // A null operation means nothing is executed and only the link and form are written.
      if (handler.Operation != null)
      {
        // Both sides are compared after lowercasing, so "Clear" or "CLEAR" also trigger clearing.
        if (handler.Operation.ToLower() == "clear")
        {
          handler.ClearCache();
          WriteBreakingLine(string.Format("{0} <br/>", GetString("Rest_CacheCleared")));
        }
        else if (handler.Operation.ToLower() == "policy")
        {
          string message = handler.UpdatePolicy();
          WriteBreakingLine(message);
          WriteBreakingLine();
        }
        else
        {
          // The unrecognised operation text is echoed into the page, so it is HTML-encoded before
          // it is formatted into the localized message.
          string message = string.Format(GetString("Rest_InvalidCacheOperation"), HttpUtility.HtmlEncode(handler.Operation));
          WriteBreakingLine(string.Format("{0}<br/>", message));
        }
      }

      WriteLine(string.Format("<a href=\"{0}/cache/clear\">{1}</a>", handler.AdminPath, GetString("Rest_ClearCacheNow")));
      WriteLine(string.Format("<b>{0}</b>", GetString("Rest_ClearsTheCache")));
      WriteLine("<br/><br/><hr/>");
      WriteLine(string.Format("<h3>{0}</h3>", GetString("Rest_ClearCachePolicySettings")));
      WriteLine(string.Format("<form action=\"{0}/cache/policy\">", handler.AdminPath));
      // The comparison is exact and case-sensitive, so a Mode other than "manual", "scheduled" or
      // "periodic" leaves every radio button unchecked.
      WriteLine(string.Format(
        "<input type=\"radio\" name=\"mode\" value=\"manual\"  {0}/> <b>{1}</b>",
        handler.Mode == "manual" ? "checked = 'true'" : "", GetString("Rest_Manual")));
      WriteLine("<ul>");
      WriteLine(GetString("Rest_CacheNeverExpires"));
      WriteLine("</ul>");
      WriteLine(string.Format(
        "<input type=\"radio\" name=\"mode\" value=\"scheduled\" {0}/> <b>{1}</b>",
        handler.Mode == "scheduled" ? "checked = 'true'" : "",
        GetString("Rest_Scheduled")));
      WriteLine("<ul>");
      WriteLine(GetString("Rest_ScheduledCacheTimeLabel"));      
      // Time and Period are turned into strings and HTML-encoded before they go into the value
      // attributes of the time and delay fields.
      WriteLine(string.Format(
        "&nbsp;<input type=\"text\" name=\"time\" size=\"5\" value=\"{0}\"/>&nbsp;", HttpUtility.HtmlEncode(Convert.ToString(handler.Time))));
      WriteLine(GetString("Rest_ScheduledCacheTimeDesc"));
      WriteLine("</ul>");
      WriteLine(string.Format(
        "<input type=\"radio\" name=\"mode\" value=\"periodic\" {0}/> <b>Periodic</b>",
        handler.Mode == "periodic" ? "checked = 'true'" : "", GetString("Rest_Periodic")));
      WriteLine("<ul>");
      WriteLine(GetString("Rest_PeriodicCacheLabel"));
      WriteLine(string.Format(
        "&nbsp;<input type=\"text\" name=\"delay\" size=\"3\" value=\"{0}\"/>&nbsp;", HttpUtility.HtmlEncode(Convert.ToString(handler.Period))));
      WriteLine(GetString("Rest_minutes"));
      WriteLine("</ul>");
      WriteLine(string.Format(
        "<input type=\"submit\" value='{0}' />", GetString("Rest_ApplySettings")));
      WriteLine("</form>");

    }
  }
}
