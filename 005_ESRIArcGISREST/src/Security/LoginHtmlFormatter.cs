/*
 * Renders the HTML login page for ordinary and admin logins. Init runs the handler's validation
 * after the base setup. WriteBody then shows a failure message when a user name was submitted,
 * followed by a posting form with user name, password and a hidden redirect field. Header and help
 * sections are suppressed and the breadcrumbs show only the title.
 */
using System.Web;

namespace ESRI.ArcGIS.REST.Security
{
  class LoginHtmlFormatter : HtmlFormatter
  {
    LoginRequestHandler handler;

    public LoginHtmlFormatter(LoginRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
    }

    public override void Init()
    {
      base.Init();
      handler.Validate();
    }

    protected override void WriteLoginSection()
    {
      // The token link appears only when a token service URL is configured, and opens in a new
      // window.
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
        if (!handler.IsAdminLogin)
        {
          return GetString("Rest_LoginTitle");
        }
        else
        {
          return GetString("Rest_AdminLoginTitle");
        }
      }

    }

    /// <summary>
    /// The onload script focuses the username input that WriteBody writes.
    /// </summary>
    protected override void WriteBodyStartTag()
    {
      // Override to set focus on login
      WriteLine("<body onload=\"javascript:document.all.username.focus();\">");
    }

    protected override void WriteBody()
    {
      // A non-null user name triggers a failure message; the admin case is checked before lockout,
      // so admin logins never show the locked-account text.
      if (handler.UserName != null)
      {
        WriteBreakingLine();
        if (handler.IsAdminLogin)
        {
          WriteBreakingLine(GetString("Rest_AdminLoginFailed"));
          WriteBreakingLine(GetString("Rest_InvalidAdminUsernameOrPassword"));
        }
        else if (handler.IsAccountLocked)
        {
          WriteBreakingLine(GetString("Rest_AccountLocked"));
        }
        else
        {
          WriteBreakingLine(GetString("Rest_InvalidUsernameOrPassword"));
        }
      }

      WriteLine("<form method=\"post\">");
      WriteLine(string.Format("<table id=\"{0}\">", handler.IsAdminLogin ? "adminLoginTable" : "loginTable"));
      WriteLine("<tbody>");
      WriteLine(string.Format("<tr><td colspan=\"2\"><b>{0}</b></td></tr>", GetString("Rest_Login")));
      WriteLine("<tr>");
      // The submitted user name is echoed HTML-encoded; the password box is never prefilled.
      WriteLine(string.Format("<td>{0}</td><td><input type=\"text\" name=\"{1}\" value=\"{2}\" /></td>",
          GetString("Rest_UserName"), "username", HttpUtility.HtmlEncode(handler.UserName)));
      WriteLine("</tr>");
      WriteLine("<tr>");
      WriteLine(string.Format("<td>{0}</td><td><input type=\"password\" name=\"{1}\" /></td>",
          GetString("Rest_Password"), "password"));
      WriteLine("</tr>");
      WriteLine("<tr>");
      WriteLine(string.Format("<td colspan=\"2\"><input type=\"submit\" value='{0}' /></td>", GetString("Rest_Login")));
      WriteLine("</tr>");
      WriteLine("</tbody>");
      WriteLine("</table>");
      // The redirect target rides along in a hidden field, so the post carries it back to the
      // handler.
      WriteLine(string.Format("<input type=\"hidden\" name=\"{0}\" value=\"{1}\" />", "redirect", HttpUtility.HtmlEncode(handler.RedirectUrl)));
      WriteLine("</form>");
    }

    protected override void WriteBreadcrumbs()
    {
      Write(Title);
    }
  }
}
