/*
 * Handles the login page for regular and admin sign-in. When SSL is required, the constructor sets
 * a redirect to the HTTPS form of the request; otherwise it reads username, password and redirect
 * from the posted form. Validate then checks the credentials: admin logins by opening a server
 * connection as that identity, others through the ASP.NET membership provider or an
 * operating-system logon. On success it sets token cookies and points base.RedirectUrl at a
 * redirect target on the same host. On failure it returns false and the HTML formatter renders the
 * page.
 */
using System;
using System.Web;
using System.Security;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF.Connection;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.TokenService;

namespace ESRI.ArcGIS.REST.Security
{
    internal class LoginRequestHandler : RequestHandler
    {
        private string redirectUrl;
        private string username;
        private string password;
        private bool isAdminLogin;
        private bool isAccountLocked;

        public LoginRequestHandler(HttpContext context, bool isAdminLogin) : base(context, null)
        {
            // First, check if SSL should be used for all authorization purposes
            if (this.RestConfig.UseSslForLoginAndAdmin && context.Request.Url.Scheme != Uri.UriSchemeHttps)
            {
                string host = RestUtils.GetHost(context); // returns string name:port
                int index = host.IndexOf(':');
                if (index > 0) host = host.Substring(0, index); // remove host's port
                if (this.RestConfig.SslPort != 443)
                    host = String.Format("{0}:{1}", host, this.RestConfig.SslPort);   // set host's port

                base.RedirectUrl = String.Format("https://{0}{1}", host, context.Request.Url.PathAndQuery);
                // Returning here leaves username, password and isAdminLogin unset. Validate sees
                // the redirect and returns false without checking anything.
                return;
            }

            this.isAdminLogin = isAdminLogin;

            // Get Query params
            username = context.Request.Form["username"];
            password = context.Request.Form["password"];
            // With no posted redirect, admin logins default to an empty target and others to the
            // services application path.
            redirectUrl = context.Request.Form["redirect"] ?? (isAdminLogin ? String.Empty : ServicesApplicationPath);
        }

        protected override void ProcessQueryParameter(string name, string value)
        {
            // A redirect or ReturnUrl query value replaces whatever the constructor stored.
            if (String.Compare(name, "redirect", true) == 0 ||
                String.Compare(name, "ReturnUrl", true) == 0)
                redirectUrl = value;
            else
                base.ProcessQueryParameter(name, value);
        }

        #region Properties

        public string UserName
        {
            get
            {
                return username;
            }
        }
        public string RedirectUrl
        {
            get
            {
                return redirectUrl;
            }
        }
        public bool IsAdminLogin
        {
            get
            {
                return isAdminLogin;
            }
        }
        public bool IsAccountLocked
        {
            get
            {
                return isAccountLocked;
            }
        }

        #endregion

        protected override ResponseFormatter GetFormatter()
        {
            return new LoginHtmlFormatter(this);
        }

        #region Internal Methods

        internal bool Validate()
        {
            // Bail out if we are doing secure login (HTTPS)
            if (!String.IsNullOrEmpty(base.RedirectUrl))
                return false;

            // Validate username/password - Generate Request
            if (!String.IsNullOrEmpty(username) && !String.IsNullOrEmpty(password))
            {
                if (isAdminLogin)
                    return this.ValidateForAdminRequest();

                return this.ValidateNonAdminRequest();
            }

            // Reached when either credential is missing. The response cookie for this kind of
            // login is removed and the page is shown again.
            Context.Response.Cookies.Remove(CookieName);
            return false;
        }

        #endregion

        #region Private Properties

        private string CookieName
        {
            get
            {
                // Uses "a" for admin logins and "agstoken" otherwise; ValidateNonAdminRequest also
                // sets the separate SSL cookie.
                return isAdminLogin ? "a" : "agstoken";
            }
        }
        private string SSLCookieName
        {
            get
            {
                return "agstoken2";
            }
        }

        #endregion

        #region Validate Methods

        private bool ValidateForAdminRequest()
        {
            // Any exception while connecting or reading the security state makes the method return
            // false, and no cookie is set.
            try
            {
                // Try to connect
                string[] parts = username.Split('\\');
                Identity identity = parts.Length == 2 ? new Identity(parts[1], password, parts[0]) : new Identity(username, password, null);
                // Note hardcoded .NET server object manager for admin
                using (AGSServerConnection connection = new AGSServerConnection(RestAppConfig.RestConfig.GISServer.ServerName, identity, true))
                {
                    // Cast the server obect manager admin to a .NET 9.3 interface to check security state
                    IServerObjectAdmin4 admin = connection.ServerObjectAdmin as IServerObjectAdmin4;
                    if (admin.IsSecurityEnabled) { };

                    AdminToken adminToken = new AdminToken(username, this);
                    Context.Response.Cookies.Add(new HttpCookie(CookieName, adminToken.ToString()));
                    base.RedirectUrl = GetRedirectTarget();
                    return true;
                }
            }
            catch { return false; }
        }
        private bool ValidateNonAdminRequest()
        {
            try
            {
                if (this.AuthenticateUser())
                {
                    // Two tokens are issued from the same credentials: one for TokenClientID in
                    // the regular cookie and one for SSLTokenClientID in agstoken2.
                    Token token = new Token(username, password, TokenClientID, null);
                    Context.Response.Cookies.Add(new HttpCookie(CookieName, token.ToString()));
                    token = new Token(username, password, SSLTokenClientID, null);
                    Context.Response.Cookies.Add(new HttpCookie(SSLCookieName, token.ToString()));
                    base.RedirectUrl = GetRedirectTarget();
                    return true;
                }
            }
            catch { }

            return false;
        }
        /// <summary>
        /// Only a target that IsLocalUrl accepts is used; anything else falls back to the same
        /// defaults as the constructor.
        /// </summary>
        private string GetRedirectTarget()
        {
            if (IsLocalUrl(redirectUrl))
                return redirectUrl;

            return isAdminLogin ? String.Empty : ServicesApplicationPath;
        }
        private bool IsLocalUrl(string url)
        {
            if (String.IsNullOrEmpty(url))
                return true;

            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri))
                return (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps) &&
                    String.Compare(uri.Host, Context.Request.Url.Host, true) == 0;

            string trimmed = url.Trim();
            if (trimmed.StartsWith("//") || trimmed.StartsWith("/\\") || trimmed.StartsWith("\\"))
                return false;

            return Uri.TryCreate(url, UriKind.Relative, out uri);
        }
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        private bool AuthenticateUser()
        {
            // REST Services application is configured to use the ASP.NET MembershipProvider,
            // Use that for authenticating the user
            if (this.RestAppConfig.IsMembershipProviderConfigured)
            {
                // When this check fails, the user is looked up without updating their online
                // status, so a locked account can be reported through IsAccountLocked. Errors in
                // that lookup are ignored.
                bool bValid = System.Web.Security.Membership.ValidateUser(username, password);

                isAccountLocked = false;
                if (!bValid)
                {
                    try
                    {
                        // Check if account is locked
                        System.Web.Security.MembershipUser user = System.Web.Security.Membership.GetUser(username, false);
                        if (user != null && user.IsLockedOut)
                            isAccountLocked = true;
                    }
                    catch { }
                }
                return bValid;
            }

            // Otherwise, REST Services is configured to use OS authentication to authenticate user
            try
            {
                String filepart = null;
                String userpart = username;
                int splitPosition = username.IndexOf(@"\");

                // It is a domain account if there is a domain separator
                if (splitPosition != -1)
                {
                    filepart = username.Substring(0, splitPosition);
                    userpart = username.Substring(splitPosition + 1);
                }
                else
                    userpart = username;

                IntPtr userToken;
                bool bAllow = Impersonation.LogonUser(userpart, password, filepart, Impersonation.LogonSessionType.Interactive, out userToken);
                // kernel32 exists only on Windows; elsewhere the logon's token is no handle to close.
                if (userToken != IntPtr.Zero && Environment.OSVersion.Platform == PlatformID.Win32NT)
                    CloseHandle(userToken);
                // After a successful logon, a plain name is rewritten as MachineName\name, so
                // UserName and the issued tokens carry the machine-qualified form.
                if (bAllow && splitPosition == -1)
                    username = String.Format(@"{0}\{1}", Environment.MachineName, username);
                return bAllow;
            }
            catch (Exception ex)
            {
                // Exceptions are logged with the username, and the method returns false.
                Logger.Error("Error authenticating user " + username, ex);
            }

            return false;
        }

        #endregion

        #region Token Client IDs - Used by Gateway

        private string TokenClientID
        {
            get
            {
                // Client IDs are "ref." followed by the application's full path; the SSL variant
                // uses SSLApplicationFullPath.
                return String.Format("ref.{0}", ApplicationFullPath);
            }
        }
        private string SSLTokenClientID
        {
            get
            {
                return String.Format("ref.{0}", SSLApplicationFullPath);
            }
        }

        #endregion
    }
}
