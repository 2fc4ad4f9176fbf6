/*
 * Runs the login page of a GIS server management site. It prefills the form and registers client
 * scripts on load, checks credentials and the manager host before authentication, and stores
 * session and configuration data after it. Login1_LoggingIn fills the user, pwd, domain,
 * arcgisServer and impersonation fields, and Login1_LoggedIn reads them later in the same
 * postback, so the events must run in that order. Both events read GISServers[0].ServerNames: an
 * empty list or empty first name means no manager host is set yet. Only Login1_LoggedIn writes a
 * host there, from the first successful login.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.Server;
using System.Security.Principal;
using ESRI.ArcGIS.ADF.Manager;
using System.IO;
using ESRI.ArcGIS.ADF;
using System.Data.SqlClient;
using ADF = ESRI.ArcGIS.ADF;

public class Login : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Static, so it is shared by every page instance in the application. It makes the read, check
    /// and add on the data source list in checkForVEConnection run one request at a time.
    /// </summary>
    private static object connectionFileLock = new object();
    private const string VEDataSource = "Microsoft Virtual Earth";

    protected HtmlHead Head1;
    protected System.Web.UI.WebControls.Login Login1;
    protected HtmlForm form1;

    /// <summary>
    /// Set from the form in Login1_LoggingIn. A new page instance is created per request, so these
    /// values last only for the current postback.
    /// </summary>
    private string user;
    private string pwd;
    private string domain;
    private string arcgisServer;
    /// <summary>
    /// Created in Login1_LoggingIn only when the user passes the agsadmin check, then reused in
    /// Login1_LoggedIn.
    /// </summary>
    private ADF.Impersonation impersonation;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return Context.Profile as System.Web.Profile.DefaultProfile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }

    /// <summary>
    /// Read on every request to build the helpPageUrl client script in Page_Load.
    /// </summary>
    private string HelpFileLocation
    {
        get
        {
            return Utility.GetHelpFileLocation();
        }
    }

	/// <summary>
	/// Page load
	/// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Prefilling and focus happen only on the first GET, so values the user typed are kept on
        // postback.
        if (!IsPostBack)
        {
            // If the user is already logged in, and impersonating, then apply the user id to log in.
            if (!string.IsNullOrEmpty(Request.ServerVariables["LOGON_USER"]) &&
                System.Security.Principal.WindowsIdentity.GetCurrent().ImpersonationLevel == TokenImpersonationLevel.Impersonation)
            {
                // Get the windows user name.
                Login1.UserName = WindowsIdentity.GetCurrent().Name;

                // FindControl returns null when the Login template has no control with that ID,
                // hence the check.
                TextBox pass = Login1.FindControl("Password") as TextBox;
                if (pass != null)
                {
                    pass.Focus(); // make password the default focus field
                }
            }
            else
            {
                TextBox login1 = Login1.FindControl("UserName") as TextBox;

                // Set the default user name.
                string strDefaultUserName = ConfigurationManager.AppSettings["DefaultUserName"];
                if (!string.IsNullOrEmpty(strDefaultUserName))
                {
                    login1.Text = strDefaultUserName;
                }
                login1.Focus(); // make user name the default focus field
            }

			// Populate the default server manager host with an existing one
			string[] managerHosts = ADF.Manager.Configuration.ServicesConfig.Current.GISServers[0].ServerNames;
			// When the configuration already names a host, the box is filled and disabled.
			// Login1_LoggingIn then ignores the box and uses the configured host.
			if (managerHosts.Length > 0 && !string.IsNullOrEmpty(managerHosts[0]))
			{
				TextBox txtAGS = Login1.FindControl("txtAGS") as TextBox;
				if (txtAGS != null)
				{
					txtAGS.Text = managerHosts[0];
					txtAGS.Enabled = false;
				}
			}
        }

        // Default site help file
        string js = string.Format("var helpPageUrl = '.{0}';", HelpFileLocation);
        // Registered on every request, postbacks included; the key stops a second registration.
        // For example, HelpFileLocation "/help/index.htm" yields "var helpPageUrl =
        // './help/index.htm';".
        Page.ClientScript.RegisterClientScriptBlock(GetType(), "HelpPageUrl", js, true);

        // Pre-set the default password (used for testing)
        string strDefaultPassword = ConfigurationManager.AppSettings["DefaultPassword"];
        if (!string.IsNullOrEmpty(strDefaultPassword))
        {
            // The value is JavaScript-string-encoded so quotes in it cannot end the literal. The
            // script targets the rendered client ID Login1_Password and runs after the form
            // markup.
            Page.ClientScript.RegisterStartupScript(GetType(), "DefaultPassword",
                                                    string.Format("document.getElementById('Login1_Password').value='{0}';", HttpUtility.JavaScriptStringEncode(strDefaultPassword)), true);
        }
    }

    /// <summary>
    /// Raised by the Login control after authentication succeeds, using the fields set in
    /// Login1_LoggingIn.
    /// </summary>
    protected void Login1_LoggedIn(object sender, EventArgs e)
    {
        // Once a user has logged in save the user's permissions in a session.
        Session["ArcGISServer"] = arcgisServer;
        Session["CurrentPageBeingViewed"] = null;
        Session["LoggedInUser"] = this.domain + "\\" + this.user;

		// Default POST install site configuration GIS server manager hostName using
		// the one the user enters in UI login wizard.
		string[] managerHosts = ADF.Manager.Configuration.ServicesConfig.Current.GISServers[0].ServerNames;
		// Runs only while no manager host is set, so the host entered at the first successful
		// login becomes the site's host.
		if (managerHosts.Length == 0 || string.IsNullOrEmpty(managerHosts[0]))
		{
			ADF.Manager.Configuration.ServicesConfig.Current.GISServers[0].ServerNames = new string[] { this.arcgisServer };

			// Store the site's GIS server identity and impersonate when saving the
			// service configuration if required.
			ADF.Identity keeper = new ADF.Identity(this.user, this.pwd, this.domain);
			// The user's credentials are stored in encoded form as the server identity, for later
			// connections.
			ADF.Manager.Configuration.ServicesConfig.Current.GISServers[0].Identity.EncodedString = keeper.ToString();
			// The configuration is saved under the logged-in user's Windows identity.
			// Impersonation starts only if it is not already active.
			if (false == impersonation.IsImpersonating)
				impersonation.Impersonate(this.user, this.pwd, this.domain);

			try
			{
				ADF.Manager.Configuration.ServicesConfig.SaveCurrentConfig();
			}
			finally
			{
				// In finally so impersonation is undone even when saving the configuration throws.
				if (impersonation.IsImpersonating)
					impersonation.UndoImpersonation();
			}
		}

        // The data source check runs only for credentials that pass the local Administrators test
        // below.
        if (isValidAdminUserAccount(user,domain, pwd))
        {
            checkForVEConnection(arcgisServer, user, domain, pwd);
        }
    }

	/// <summary>
	/// Log in wizard step complete button
	/// </summary>
    protected void Login1_LoggingIn(object sender, LoginCancelEventArgs e)
    {
        // Runs before authentication; setting e.Cancel stops the login and leaves the form showing
        // the instruction label.
        TextBox txtAGS = Login1.FindControl("txtAGS") as TextBox;
        // Once the site has a GIS server manager host, log in against that host only.
        string[] configuredHosts = ADF.Manager.Configuration.ServicesConfig.Current.GISServers[0].ServerNames;
        if (configuredHosts.Length > 0 && !string.IsNullOrEmpty(configuredHosts[0]))
        {
            arcgisServer = configuredHosts[0];
        }
        else
        {
            arcgisServer = txtAGS.Text;
        }
        TextBox unTextBox = Login1.FindControl("UserName") as TextBox;
        user = unTextBox.Text;
        // Split the user name up to get domain and the user name.
        domain = String.Empty;
        int pos = user.IndexOf('\\');
        if (pos > -1)
        {
            domain = user.Substring(0, (pos));
            user = user.Substring((pos + 1));
        }

        TextBox pd = Login1.FindControl("Password") as TextBox;
        pwd = pd.Text;

        // check if in agsadmin group
        if (AGSAdminAuthHelper.IsUserIn_agsadmin_Group(this.user, this.domain, this.pwd, this.arcgisServer))
        {
            System.Console.WriteLine("User is in agsadmin group");
			impersonation = new ADF.Impersonation();
            impersonation.Impersonate(this.user, this.pwd, this.domain);

            // The host check below runs under the user's own identity, so it tests both that the
            // host is reachable and the user's access to it.
            if ((impersonation != null && impersonation.IsImpersonating))
            {
                string[] managerHosts = ADF.Manager.Configuration.ServicesConfig.Current.GISServers[0].ServerNames;
                if (managerHosts.Length == 0 || string.IsNullOrEmpty(managerHosts[0]))
                {
                    // Try to obtain the server information to validate the manager service host and
                    // access permissions.
                    IServerInfo si = null;

                    // Any failure to reach the manager host or read its info is written to the
                    // console and leaves si null.
                    try
                    {
                        global::IArcGISServerManager agsMgr =
                            ADF.Manager.ServerManagerFactory.GetArcGISServerManager(this.arcgisServer);
                        si = agsMgr.GetServerInfo(false, false, false);
                    }
                    catch (Exception exGetServerInfo)
                    {
                        System.Console.Write(exGetServerInfo.Message + "\r\n" + exGetServerInfo.StackTrace);
                    }

                    // A null result cancels the login with the first instruction text.
                    // Impersonation is undone before the early return.
                    if (si == null)
                    {
                        e.Cancel = true;
                        Label lblInstruction = Login1.FindControl("lblInstruction") as Label;
                        lblInstruction.Text = Resources.ManagerResources.LogInInstruction1;
                        impersonation.UndoImpersonation();
                        return;
                    }
                }

                // Undoes impersonation on the normal path, whether or not the host was checked.
                impersonation.UndoImpersonation();
            }
        }
        else
        {
            System.Console.WriteLine("User is not in agsadmin group");
            // Cancels the login with the second instruction text, so Login1_LoggedIn never runs
            // for this user.
            e.Cancel = true;
            Label lblInstruction = Login1.FindControl("lblInstruction") as Label;
            lblInstruction.Text = Resources.ManagerResources.LogInInstruction2;
        }
    }

    /// <summary>
    /// Returns true only if the token provider reports administrator and a WindowsPrincipal built
    /// from the token is in the built-in Administrators role. Any exception yields false.
    /// </summary>
    private Boolean isValidAdminUserAccount(string userName, string domain, string password)
    {
        bool administrator = false;
        IntPtr token = IntPtr.Zero;
        try
        {
            token = WindowsTokenProvider.GetWindowsTokenForUser(
                userName, domain, password,
                out administrator);

            if (administrator)
                administrator = new WindowsPrincipal(
                    new WindowsIdentity(token))
                    .IsInRole(WindowsBuiltInRole.Administrator);
        }
        catch { }
        finally
        {
            // The token is released in finally on every path, including after an exception.
            WindowsTokenProvider.ReleaseWindowsToken(token);
        }
        return administrator;
    }

    /// <summary>
    /// Check to see if there is ArcGIS Server data source connection String that has the valid VE credential.
    /// If NOT, add one.
    /// </summary>
    private void checkForVEConnection(string somHostName, string user, string domain, string pwd)
    {
        try
        {
            string sConnectionFile = Server.MapPath("~/App_Data/ServerConnectionInfo.xml");

            if (File.Exists(sConnectionFile))
            {
                ESRI.ArcGIS.ADF.Identity SOMIdentity = new ADF.Identity(user, pwd, domain);
                // The using block disposes the connection when the check ends.
                using (AGSServerConnection somConnection = new AGSServerConnection(somHostName, SOMIdentity, true))
                {
                    if (somConnection.IsConnected)
                    {
                        IServerObjectManager2 somRef = (IServerObjectManager2)
                                                               somConnection.ServerObjectManager;
                        if (somRef != null)
                        {
                            ESRI.ArcGIS.esriSystem.IPropertySet serverProps = somRef.SystemInfo;
                            int veSTatus = -1;
                            string VEUser = string.Empty;
                            string VEPwd = string.Empty;
                            // VE credentials are read only when VEStatus is 0. If a property is
                            // missing or the cast fails, the status stays -1 or the credentials
                            // stay empty, and no data source is added.
                            try
                            {
                                veSTatus = (int)serverProps.GetProperty("VEStatus");
                                if (veSTatus == 0) // Find if there is preset VE crential if VE license is found
                                {
                                    VEUser = serverProps.GetProperty("VEUsername") as string;
                                    VEPwd = serverProps.GetProperty("VEPassword") as string;
                                }
                            }
                            catch { }
                            // If there is VE credential info, check if there is already VE data soure connection that have the valid credential
                            // If not, add one.
                            if (veSTatus == 0 && !String.IsNullOrEmpty(VEUser) && !String.IsNullOrEmpty(VEPwd))
                            {
                                // Taken only when usable VE credentials exist, so logins without
                                // them never wait on the lock.
                                lock (connectionFileLock)
                                {
                                    ADF.Impersonation impersonation = null;
                                    try
                                    {
									    impersonation = new ADF.Impersonation();
                                        // Impersonates with a Network logon while the data source
                                        // list is read and changed.
                                        impersonation.Impersonate(user, pwd, domain, ADF.Impersonation.LogonSessionType.Network);
                                        // Existing entries are compared by the identity's string
                                        // form, built the same way as the one that would be added.
                                        string connStr = new ADF.Identity(VEUser, VEPwd, null).ToString();

                                        bool hasVEDataSourceForTheGivenUser = false;
                                        DataSourceInfoCollection dataSourceInfos = ServerConnectionInfoConfiguration.GetDataSources();
                                        foreach (DataSourceInfo info in dataSourceInfos)
                                        {
                                            // An entry matches only if its type and definition
                                            // both equal the VE source name and its identity
                                            // string equals connStr.
                                            if (VEDataSource.Equals(info.DataSourceType) &&
                                                VEDataSource.Equals(info.DataSourceDefinition) &&
                                                info.Identity != null &&
                                                connStr.Equals(info.Identity.ToString()))
                                            {
                                                hasVEDataSourceForTheGivenUser = true;
                                                break;
                                            }
                                        }
                                        if (!hasVEDataSourceForTheGivenUser)
                                        {
                                            // Adds at most one entry per login; the lock keeps two
                                            // logins running together from both adding one.
                                            ServerConnectionInfoConfiguration.AddNewDataSource(
                                                new DataSourceInfo(VEDataSource, new ADF.Identity(VEUser, VEPwd, null), VEDataSource));
                                        }
                                    }
                                    catch { }
                                    finally
                                    {
                                        // The null check covers a failure inside the Impersonation
                                        // constructor, before the variable was assigned.
                                        if (impersonation != null && impersonation.IsImpersonating)
                                            impersonation.UndoImpersonation();
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }
        catch
        {
        }
    }

}
