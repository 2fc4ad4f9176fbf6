/*
 * Page that, when the request carries a msg value, calls the client function WriteInitialMessage
 * with that value once the page starts up.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class DebugConsole : System.Web.UI.Page, IRequiresSessionState
{
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    #region Page Properties

    protected global::System.Web.Profile.DefaultProfile Profile {
        get {
            return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }

    protected global::ASP.global_asax ApplicationInstance {
        get {
            return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
    #endregion

    protected void Page_Load(object sender, EventArgs e)
  {
  }

  protected void Page_PreRender(object sender, System.EventArgs e)
  {
    // Request["msg"] looks in the query string, then form, cookies and server variables, so any of
    // these can supply the message.
    if (Request["msg"] != null)
    {
      string msg = Request["msg"];
      // The serializer turns the text into a quoted, escaped JavaScript string literal: msg a"b
      // becomes "a\"b", which becomes the function's argument.
      string encodedMsg = new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(msg);
      string script = string.Format("WriteInitialMessage({0});", encodedMsg);
      this.Page.ClientScript.RegisterStartupScript(this.GetType(), "startupScript", script, true);
    }
  }
}
