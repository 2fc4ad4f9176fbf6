/*
 * Renders the page shown after logging out: a success message and a link back to the matching
 * login page, plus, after an admin logout, a link to the services explorer. Header and help
 * sections are suppressed and the breadcrumbs show only the title.
 */
namespace ESRI.ArcGIS.REST.Security
{
  class LogoutHtmlFormatter : HtmlFormatter
  {
    LogoutRequestHandler handler;

    public LogoutHtmlFormatter(LogoutRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
    }

    protected override void WriteLoginSection()
    {
      // The token link appears only when a token service URL is configured.
      if (!string.IsNullOrEmpty(Handler.RestAppConfig.TokenServiceURL))
      {        
        WriteLine("<td align=\"right\">");
        WriteLine(string.Format("<a href=\"{0}\" target=\"_blank\">{1}</a>", Handler.RestAppConfig.TokenServiceURL, GetString("Rest_GetToken")));        
        WriteLine("</td>");
      }
    }


    protected override void WriteHeaderSection()
    {
      // Override to write nothing
    }

    protected override void WriteHelpSection()
    {
      // Override to write nothing
    }

    protected override string Title
    {
      get 
      {
        // The title follows the same admin choice as the links in WriteBody.
        if (!handler.IsAdminLogout)
        {
          return GetString("Rest_LogoutTitle");
        }
        else
        {
          return GetString("Rest_AdminLogoutTitle");
        }
      }
    }

    protected override void WriteBody()
    {
      WriteBreakingLine();
      WriteBreakingLine(GetString("Rest_LogoutSuccessful"));
      WriteBreakingLine();
      // Admin logouts link to the admin login path, others to the ordinary login path.
      WriteLine(string.Format("<b><a href=\"{0}\">{1}</a></b>", (handler.IsAdminLogout ? handler.AdminLoginPath : handler.LoginPath), GetString("Rest_LoginAgain")));
      if (handler.IsAdminLogout)
      {
        WriteBreakingLine(@"<br/>");
        WriteLine(string.Format("<b><a href=\"{0}\">{1}</a></b>", handler.ServicesApplicationPath, GetString("Rest_GoToServicesExplorer")));
      }
    }

    protected override void WriteBreadcrumbs()
    {
      Write(Title);
    }
  }
}
