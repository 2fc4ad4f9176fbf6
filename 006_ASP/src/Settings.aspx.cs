/*
 * Backs a settings page that shows and changes the account stored as the identity of the first GIS
 * server in the services configuration. On first load it fills the user name box from that stored
 * identity and tries a save to check that the configuration file can be written. The change button
 * unlocks the name box and shows the password row, and SaveSettings only writes a new identity
 * once that has happened. A separate callback checks a typed account against the Administrators
 * role and the agsadmin group, then asks the server manager for VE account details and sends back
 * JavaScript that shows either success or failure.
 */
using System;

using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security.Principal;
using System.Security.Cryptography;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.Manager;
using ESRI.ArcGIS.ADF.Manager.Framework;
using ESRI.ArcGIS.ADF.Manager.Configuration;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

public partial class Modules_Services_Settings : ManagerWebPage
{
    #region Page Events

        #region Page_Load
        /// <summary>
        /// The identity box is filled only on the first full request, so later postbacks keep
        /// whatever the user has typed.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //Make sure all page loads are wrapped in this check.
            //It prevents postbacks that are not related to the page load from
            //causing the whole thing to reload (at a potentially big performance hit)
            bool blnContinue;
            // Async postbacks come through ScriptManager1, so both checks are needed to skip
            // reloading on partial updates as well as full postbacks.
            if ((Page.IsPostBack) || ScriptManager1.IsInAsyncPostBack)
            {
                blnContinue = false;
            }
            else
            {
                blnContinue = true;
            }
            if (blnContinue)
            {
                // The finally block calls UndoImpersonation even when an exception is thrown
                // before Impersonate runs.
                WindowsVistaImpersonation wvi = new WindowsVistaImpersonation();
                try
                {
                    // populate identity info
                    //
                    try
                    {
                        string currentIdentity = ServicesConfig.Current.GISServers[0].Identity.EncodedString;
                        ESRI.ArcGIS.ADF.Identity identity = ESRI.ArcGIS.ADF.Identity.FromString(currentIdentity);
                        txtUserName.Text = identity.Domain + "\\" + identity.UserName;

                        // Impersonate current user so that we have rights to create, modify, or delete configuration file
                        wvi.Impersonate();
                        // Saving with no changes only tests write access; an
                        // UnauthorizedAccessException here means the file cannot be changed under
                        // this identity.
                        ServicesConfig.SaveCurrentConfig(); // to force security check
                    }
                    catch (System.UnauthorizedAccessException)
                    {
                        // Response.Redirect ends the request from inside the try, so the outer
                        // finally still undoes the impersonation.
                        Response.Redirect("~/InsufficientPrivileges.aspx?resource=ManagerResources&msgid=UnableToAccessServicesConfigFile");
                    }
                }
                finally
                {
                    wvi.UndoImpersonation();
                }
            }
        }
        #endregion


        #region btnChange_Click
        /// <summary>
        /// Only enables editing; nothing is saved until btnOK_Click calls SaveSettings, which
        /// checks txtUserName.Enabled to decide whether to save.
        /// </summary>
        protected void btnChange_Click(object sender, EventArgs e)
        {
            txtUserName.Enabled = true;
            rowPassword.Visible = true;
        }
        #endregion


        #region btnOK_Click
        /// <summary>
        /// On failure SaveSettings has already set FailureText, so the page stays open and shows
        /// that message.
        /// </summary>
        protected void btnOK_Click(object sender, EventArgs e)
        {
            bool bSaved = SaveSettings();

            if(bSaved == true)
            {
                Response.Redirect("~/Modules/Services/OrganizeServices.aspx");
            }
        }
        #endregion


        #region GetVEAccountDetails event
        /// <summary>
        /// Callback handler for a CallbackButton, so the result goes to the page as JavaScript in
        /// CallbackResults rather than as a redraw of the page.
        /// </summary>
        protected void GetVEAccountDetails(object sender, EventArgs e)
        {
            CallbackButton btn = sender as CallbackButton;

            string userNameDomain = btn.CallbackArguments["uName"];
            string password = btn.CallbackArguments["password"];
            
            string domain = string.Empty;

            int index = userNameDomain.IndexOf('\\');

            if (index > -1)
            {
                domain = userNameDomain.Substring(0, index);
                userNameDomain = userNameDomain.Substring(index + 1);

            }

            string strErrMsg = string.Empty;

            // The checks run in order and stop at the first failure, so the agsadmin group is only
            // checked for an account already found to be an administrator.
            if(isValidAdminUserAccount(userNameDomain, domain, password) == false)
            {
                 btn.CallbackResults.Add(createVEOperationFailResponse
                    (Resources.ManagerResources.NotAnAdminAccount));
            }
            else if (AGSAdminAuthHelper.IsUserIn_agsadmin_Group
                (userNameDomain, domain, password, ServerManagerFactory.GetSOMServerHost()
                               ) == false)
            {
                 btn.CallbackResults.Add(createVEOperationFailResponse
                    (Resources.ManagerResources.NotAnAgsAdminAccount));
            }
            else
            {
                IArcGISServerManager arcGISServerManager =
                    ESRI.ArcGIS.ADF.Manager.ServerManagerFactory.GetArcGISServerManager();

                string user = string.Empty; string pass = string.Empty;
                int result = 0;
                // The out values are read only when result is 0; a value from 1 to 4 picks a
                // failure message, and any other value adds no callback result.
                arcGISServerManager.GetVEAccountDetails(out result, out user, out pass);

                if (result == 0)
                {
                   //create success response

                    btn.CallbackResults.Add(createVEOperationSuccessResponse(user, pass));
                }
                else if(result == 1)
                {
                    //create failure response

                    btn.CallbackResults.Add(createVEOperationFailResponse(Resources.ManagerResources.VELicenseNotFound));
                }
                else if(result == 2)
                {
                    //create failure response

                    btn.CallbackResults.Add(
                        createVEOperationFailResponse(Resources.ManagerResources.VELicenseExpired));
                }
                else if (result == 3)
                {
                    //create failure response

                    btn.CallbackResults.Add(
                        createVEOperationFailResponse(
                        Resources.ManagerResources.VELicenseDecryptFailed));
                }
                else if(result == 4)
                {
                    //create failure response
                    
                    btn.CallbackResults.Add(
                        createVEOperationFailResponse(
                        Resources.ManagerResources.VELicenseUnknownError));
                }
                    
            }
        }


        /// <summary>
        /// One flag first records whether a Windows token was obtained, then is overwritten with
        /// whether that token's principal is in the built-in Administrators role.
        /// </summary>
        private bool isValidAdminUserAccount(string userName, string domain,
                 string password)
        {
            IntPtr userToken = IntPtr.Zero;
            bool bUserTokenObtained = false;
            try
            {
                userToken = WindowsTokenProvider.GetWindowsTokenForUser
                    (userName, domain, password, out bUserTokenObtained);

                if (bUserTokenObtained == true)
                {
                    WindowsPrincipal winPrincipal =
                        new WindowsPrincipal(new WindowsIdentity(userToken));

                    // Any exception is caught below, and the method returns the flag's value at
                    // that moment.
                    bUserTokenObtained = winPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
                }
            }
            catch
            {
                //gobble exceptions
            }
            finally
            {
                // The token is released in finally, so it is freed whether or not the role check
                // succeeds.
                WindowsTokenProvider.ReleaseWindowsToken  (userToken);
            }

            return bUserTokenObtained;
        }


       /// <summary>
       /// Each single quote is escaped so the values stay inside the single-quoted JavaScript
       /// literals: "it's" becomes "it\'s".
       /// </summary>
       private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResult createVEOperationSuccessResponse
                (string userName, string password)
        {
            return ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResult.CreateJavaScript
                (string.Format("showVEOperationSuccess('{0}','{1}');", userName.Replace("'","\\'"), password.Replace("'","\\'")));
        }


       /// <summary>
       /// Same quote escaping as the success response, so a message with an apostrophe does not end
       /// the script string early.
       /// </summary>
       private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResult createVEOperationFailResponse
            (string message)
        {
            return ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResult.CreateJavaScript
                (string.Format("showVEOperationFailure('{0}');", message.Replace("'","\\'")));
        }

        #endregion


        #region btnCancel_Click
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/Modules/Services/OrganizeServices.aspx");
        }
        #endregion

    #endregion


    #region internal methods
    /// <summary>
    /// Returns true when there is nothing to save or the save worked, and false after setting
    /// FailureText.
    /// </summary>
    public bool SaveSettings()
    {
        // The box is enabled only after btnChange_Click; when it is still disabled no identity is
        // written and the method returns true.
        if (txtUserName.Enabled == true)
        {
            // parse user name and domain from fully-qualified user name
            //
            string userName = txtUserName.Text;
            string domain = String.Empty;
            int index = userName.IndexOf('\\');
            if (index > -1)
            {
                domain = userName.Substring(0, index);
                userName = userName.Substring(index + 1);
            }
            // and password
            //
            string password = txtPassword.Text;

            // Logon as the specified user to verify password
            //
            ESRI.ArcGIS.ADF.Impersonation impersonation = new ESRI.ArcGIS.ADF.Impersonation();
            // A logon as the entered user only checks the password, and it is undone at once,
            // before the configuration is written under a different impersonation.
            if (impersonation.Impersonate(userName, password, domain) != false) 
            {
                impersonation.UndoImpersonation();

                // Impersonate current user so that we have rights to create, modify, or delete configuration file
                WindowsVistaImpersonation wvi = new WindowsVistaImpersonation();
                // Called before the try, while the finally still undoes it after both a normal
                // save and an access failure.
                wvi.Impersonate();
                try
                {
                    ESRI.ArcGIS.ADF.Identity identity = new ESRI.ArcGIS.ADF.Identity(userName, password, domain);
                    // The new identity is stored in encoded form, the same form Page_Load decodes
                    // with Identity.FromString.
                    ESRI.ArcGIS.ADF.Manager.Configuration.ServicesConfig.Current.GISServers[0].Identity.EncodedString = identity.ToString();

                    ServicesConfig.SaveCurrentConfig();
                }
                catch (System.UnauthorizedAccessException)
                {
                    FailureText.Text = Resources.ManagerResources.UnableToAccessServicesConfigFile;
                    return false;
                }
                finally
                {
                    wvi.UndoImpersonation();
                }
            }
            else
            {
                //failed to impersonate
                FailureText.Text = Resources.ManagerResources.InvalidUserPassword;
                return false;
            }
        }
        return true;
    }

    #endregion
}
