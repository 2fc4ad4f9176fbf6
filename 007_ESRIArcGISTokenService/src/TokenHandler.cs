/*
 * Issues a plain-text token for a getToken request. The base class calls ValidateParameters first,
 * which refuses non-SSL requests when SSL is required and fills the credential, client ID and
 * expiration fields from the form or query string. HandleRequest then checks the credentials and
 * writes the encrypted token. The fields hold one request's values between these two calls and are
 * cleared afterward, because the base class marks the handler reusable. Credentials pass if the
 * identity is already authenticated, if a configured membership provider accepts them, or if a
 * Windows logon succeeds.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.Configuration;
using System.Configuration;
using System.Collections.Specialized;
using ESRI.ArcGIS.ADF;
using System.Runtime.InteropServices;

namespace ESRI.ArcGIS.TokenService
{
    /// <summary>
    /// HttpHandler that validates client credentials and generates a token.
    /// </summary>
    public class TokenHandler : BaseHttpHandler
    {
        private string m_userName = "";
        private string m_password = "";
        private string m_clientID = "";
        private string m_expirationInMinutes = "";
        /// <summary>
        /// Defaults to true; only a RequireSSL app setting can turn it off.
        /// </summary>
        private bool m_requireSSL = true;

        public TokenHandler()
        {
            LoadApplicationSettings();
        }

        public string Username
        {
            get { return m_userName; }
            set { m_userName = value; }
        }

        public string Password
        {
            get { return m_password; }
            set { m_password = value; }
        }

        public string ClientID
        {
            get { return m_clientID; }
            set { m_clientID = value; }
        }

        public string TokenExpirationInMinutes
        {
            get { return m_expirationInMinutes; }
            set { m_expirationInMinutes = value; }
        }

        public override void HandleRequest( HttpContext context )
        {
            string msg;
            if ( !CheckAuthentication( context, out msg ) )
            {
                // msg can be empty, as after a failed Windows logon, which gives a 403 with no
                // body.
                WriteError( context, System.Net.HttpStatusCode.Forbidden, msg );
                return;
            }

            // Generate the token string.
            //
            Token token = new Token( Username, Password, ClientID, TokenExpirationInMinutes );
            // Token.ToString encrypts the user name, the expiry and the client ID with the
            // configured server key.
            context.Response.Write( token.ToString() );
            context.Response.StatusCode = 200;

            // Clean up.
            //
            token = null;
            // Cleared so the reused instance carries no credentials into the next request.
            Username = "";
            Password = "";
            ClientID = "";
            TokenExpirationInMinutes = "";
            // Ends the response so nothing is appended after the token.
            context.Response.End();
        }

        /// <summary>
        /// Validate the client credentials.
        /// </summary>
        /// <param name="ctx">HTTP context</param>
        /// <param name="msg">Credential error</param>
        /// <returns></returns>
        public bool CheckAuthentication( HttpContext ctx, out string msg )
        {
            msg = "";

            // If the web site is configured to use windows authentication,
            // then there is no need to validate for membership
            //
            if ( !string.IsNullOrEmpty( ctx.User.Identity.AuthenticationType ) && ctx.User.Identity.IsAuthenticated )
            {
                // An identity the web server has already authenticated is accepted without
                // checking a password.
                return true;
            }

            bool validCredentials = false;

            if ( IsMembershipProviderConfigured() )
            {
                try
                {
                    validCredentials = Membership.ValidateUser( Username, Password );
                    if ( validCredentials == false )
                    {
                        msg = "Invalid credentials specified.";
                        // Looked up only to tell a locked-out account apart from a wrong password
                        // in the message.
                        MembershipUser user = Membership.GetUser( Username );
                        if ( user != null && user.IsLockedOut == true )
                        {
                            msg = "Account has been locked.  Please contact your system administrator for further assistance.";
                        }
                    }
                }
                catch ( Exception e )
                {
                    // Any provider error becomes the message, and the credentials stay invalid.
                    msg = e.Message;
                }
            }
            else
            {
                // Default is windows authentication.
                // Validate the credentials with the domain.
                //
                string domain = "";
                string userName = m_userName;
                // A name like "DOM\alice" gives domain "DOM" and user "alice"; without a backslash
                // the domain stays empty and the whole name is the user.
                int slashIndex = m_userName.IndexOf( "\\" );
                if ( slashIndex != -1 )
                {
                    domain = m_userName.Substring( 0, slashIndex );
                    userName = m_userName.Substring( slashIndex + 1 );
                }
                IntPtr token = IntPtr.Zero;
                validCredentials = Impersonation.LogonUser( userName, Password, domain, Impersonation.LogonSessionType.Interactive, out token );
                // The token is an OS handle only on Windows; elsewhere the logon is checked by the host's
                // stand-in and there is no handle to close.
                if ( token != IntPtr.Zero && Environment.OSVersion.Platform == PlatformID.Win32NT )
                {
                    // Releases the logon handle; only the success result is needed.
                    CloseHandle( token );
                }
            }
            return validCredentials;
        }

        public override bool ValidateParameters( HttpContext context )
        {
            // WriteError ends the response here, so the base class's 400 for a false result is not
            // written after this 403.
            if ( context.Request.IsSecureConnection == false && m_requireSSL == true )
            {
                WriteError( context, System.Net.HttpStatusCode.Forbidden, Utility.GetString( "SSLRequired" ) );
                return false;
            }

            NameValueCollection keys = null;
            // Uses the same source rule as the module: form fields for a POST that has them,
            // otherwise the query string.
            if ( context.Request.HttpMethod == Constants.Post && context.Request.Form.Count > 0 )
            {
                keys = context.Request.Form;
            }
            else
            {
                keys = context.Request.QueryString;
            }
            string request = keys[ Constants.Request ];
            if ( request == null || String.Compare( request.ToLower(), Constants.GetToken, true ) != 0 )
            {
                return false;
            }
            // When an authentication type is set, the user name comes from the logon identity and
            // no password is read; CheckAuthentication later accepts it if that identity is
            // authenticated.
            if ( context.User != null && String.IsNullOrEmpty(context.User.Identity.AuthenticationType ) == false )
            {
                // Wndows authentication is enabled.
                //
                Username = context.Request.LogonUserIdentity.Name;
            }
            else
            {
                Username = keys[ Constants.UserName ];
                Password = keys[ Constants.Password ];
                if ( String.IsNullOrEmpty( Username ) || String.IsNullOrEmpty( Password ) )
                {
                    return false;
                }
            }

            ClientID = keys[ Constants.ClientID ];
            if (!string.IsNullOrEmpty(ClientID))
            {
                // The value "requestip" binds the token to the caller's own address, written as
                // "ip." followed by that address.
                if (ClientID.ToLower() == Constants.RequestIP)
                {
                    ClientID = "ip." + context.Request.UserHostAddress.ToLower();
                }
                else if (ClientID.ToLower().Contains("ip.") == false && ClientID.ToLower().Contains("ref.") == false)
                {
                    // If the clientID doesn't contain a protocol (ip. or ref.) then we'll assume this is an ip address.
                    //
                    ClientID = "ip." + ClientID;
                }
            }
            // Left as a string; Token parses it and caps it at the configured long token time.
            TokenExpirationInMinutes = keys[ Constants.Expiration ];
            return true;
        }

        public override bool RequiresAuthentication
        {
            get
            {
                // False because this handler checks the supplied credentials itself in
                // HandleRequest, instead of requiring an authenticated user first.
                return false;
            }
        }

        public override string ContentMimeType
        {
            get
            {
                return "text/plain";
            }
        }

        /// <summary>
        /// Load settings from web.config.
        /// </summary>
        private void LoadApplicationSettings()
        {
            NameValueCollection appValues = ConfigurationManager.AppSettings;
            if ( appValues[ "RequireSSL" ] != null )
            {
                // Convert.ToBoolean accepts only "true" or "false" in any case and throws on other
                // text, which would make the constructor throw.
                m_requireSSL = Convert.ToBoolean( appValues[ "RequireSSL" ] );
            }
        }

        /// <summary>
        /// Native call that releases the handle returned by the Windows logon.
        /// </summary>
        [DllImport( "kernel32.dll", SetLastError = true )]
        private static extern bool CloseHandle( IntPtr handle );

        private bool IsMembershipProviderConfigured()
        {
            // Determine whether or not a MembershipProvider is registered with the application.
            //
            bool retVal = false;
            // Reads the web.config hierarchy for this application's path.
            Configuration config = WebConfigurationManager.OpenWebConfiguration(HttpContext.Current.Request.ApplicationPath);
            MembershipSection authSection = config.GetSection("system.web/membership") as MembershipSection;
            if (authSection != null)
            {
                foreach ( ProviderSettings provider in authSection.Providers )
                {
                    // IsPresent counts only provider elements that appear in the configuration,
                    // and the first one found is enough.
                    if ( provider.ElementInformation.IsPresent )
                    {
                        retVal = true;
                        break;
                    }
                }
            }
            return retVal;
        }
    }
}
