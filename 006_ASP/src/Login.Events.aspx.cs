/*
 * Handles the login page: loading it abandons the session, the UI culture comes from the i18next
 * cookie, and logging in is cancelled unless a check against the entered ArcGIS server succeeds.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Threading;
using System.Globalization;
public partial class Login : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Session.Abandon();
    }

    protected override void InitializeCulture()
    {
        HttpCookie cultureCookie = Request.Cookies["i18next"];
        if (cultureCookie != null)
        {
            // A cookie value of "de-AT,en" takes the first entry "de-AT", then trims it to the
            // neutral "de".
            string culture = cultureCookie.Value.Split(',')[0];
            if (culture.Contains("-")) {
                culture = culture.Substring(0, culture.IndexOf('-')); // e.g de-AT
            }
            if ((!String.IsNullOrEmpty(culture)) && (culture != Thread.CurrentThread.CurrentUICulture.Name))
            {
				// The culture switches only if a matching resource folder exists.
				if (System.IO.Directory.Exists(Server.MapPath(@"App_GlobalResources\" + culture))) {
					Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(culture);
					Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
				}
            }
           
        }
    }

    protected void Login1_LoggedIn(object sender, EventArgs e)
    {
        Login1.UserName = Login1.UserName.Trim().ToLower();
    }

    protected void Login1_LoggingIn(object sender, LoginCancelEventArgs e)
    {
        TextBox txtAGS = (TextBox)Login1.FindControl("txtAGS");
        Label lblInstruction = (Label)Login1.FindControl("lblInstruction");
        if (String.IsNullOrEmpty(txtAGS.Text))
            lblInstruction.Text = Login1.FailureText = GetGlobalResourceObject("ManagerResources", "NoAGS").ToString();
        else
        {
            ESRI.ArcGIS.ADF.Connection.AGS.AGSServerConnection conn = new ESRI.ArcGIS.ADF.Connection.AGS.AGSServerConnection(txtAGS.Text);
            ESRI.ArcGIS.ADF.Connection.AGS.AGSObjectFactoryServer aosf = new ESRI.ArcGIS.ADF.Connection.AGS.AGSObjectFactoryServer(conn);
            // An empty result from ServerAvailable means success; any other text is shown to the
            // user.
            lblInstruction.Text = Login1.FailureText = aosf.ServerAvailable(Login1.UserName, Login1.Password);
        }
        // Cancelling whenever FailureText is set stops the login for both a blank server field and
        // a failed server check.
        e.Cancel = !String.IsNullOrEmpty(Login1.FailureText);
    }
}
