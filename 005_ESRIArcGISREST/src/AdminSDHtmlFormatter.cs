/*
 * Renders the services directory admin page, which both applies and reports the directory's on/off
 * state. WriteBody first acts on an operation taken from the request, turning HTML output on or
 * off, then prints the current state and a link whose URL asks for the opposite operation.
 */
using System;
using System.Web;

namespace ESRI.ArcGIS.REST
{
  class AdminSDHtmlFormatter : HtmlFormatter
  {
    AdminSDRequestHandler handler;

    public AdminSDHtmlFormatter(AdminSDRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
    }

    #region Overrides  
    
    protected override string Header
    {
      get
      {
        return GetString("Rest_ServicesDirectoryOptions");
      }
    }

    protected override void WriteBreadcrumbs()
    {
      BreadcrumbWriter.WriteAdminBreadcrumbs(Handler);
    }
    protected override void WriteBody()
    {
      // With no operation the page only reports state; the comparison is case-insensitive, so
      // DISABLE also matches.
      if (handler.Operation != null)
      {
        if (handler.Operation.ToLower() == "disable")
        {
          handler.EnableHTMLFormat(false);
        }
        else if (handler.Operation.ToLower() == "enable")
        {
          handler.EnableHTMLFormat(true);
        }
        else
        {
          // Any other operation is echoed HTML-encoded inside a message, and the page stops
          // without state or link.
          string no_op = string.Format(GetString("Rest_InvalidCacheOperation"), HttpUtility.HtmlEncode(handler.Operation));
          WriteBreakingLine(string.Format("{0}", no_op));
          return;
        }
      }
      WriteBreakingLine(string.Format("{0}", (handler.ServicesDirectoryEnabled ? GetString("Rest_ServicesDirectoryIsEnabled") : GetString("Rest_ServicesDirectoryIsDisabled"))));
      WriteBreakingLine();
      string message = handler.ServicesDirectoryEnabled? GetString("Rest_DisableServicesDirectory") : GetString("Rest_EnableServicesDirectory");
      // The link always requests the reverse of the current state, e.g. when enabled it points to
      // AdminPath/sd/disable.
      string operation = handler.ServicesDirectoryEnabled ? "disable" : "enable";
      WriteBreakingLine(string.Format("<a href=\"{0}/{1}/{2}\">{3}</a>", handler.AdminPath, "sd", operation, message));
      WriteBreakingLine();
    }


    #endregion

  }
}
