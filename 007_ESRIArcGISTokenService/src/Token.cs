using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Web;
using System.Security.Cryptography;
using System.Security.Policy;

namespace ESRI.ArcGIS.TokenService
{
    /// <summary>
    /// Token for authentication of HTTP requests.
    /// </summary>
    public class Token
    {
        /// <summary>
        /// Separate cookie names for http and https. Over https the https cookie is tried first,
        /// then the plain one.
        /// </summary>
        private const string m_cookieKey = "agstoken";
        private const string m_sslCookieKey = "agstoken2";
        private bool m_isValid;
        private bool m_isCookieToken;
        private string m_referer;
        private string m_token = "";
        private string m_username = "";
        private string m_roles = "";
        private string m_password = "";
        private string m_clientID = "";
        private string m_serverKey = "";
        private double m_shortTokenTime = 60; // 60 mins (1 hr)
        private double m_longTokenTime = 14400; // 10 days
        /// <summary>
        /// Minutes added to the current time when the expiry is written. It is set by the issuing
        /// constructor.
        /// </summary>
        private double m_tokenTime = 60;

        /// <summary>
        /// Generate a token.
        /// </summary>
        /// <param name="username">The token owner's username</param>
        /// <param name="password">The token owner's password</param>
        /// <param name="clientID">The ID of the client requesting the token</param>
        /// <param name="validTokenTimeInMinutes"></param>
        public Token( string username, string password, string clientID, string validTokenTimeInMinutes )
        {
            m_username = username;
            m_password = password;
            m_clientID = clientID;
            m_isValid = true;
            LoadApplicationSettings();

            // Handle requested token timeout.
            //
            m_tokenTime = m_shortTokenTime;
            if ( !String.IsNullOrEmpty( m_clientID ) && !string.IsNullOrEmpty( validTokenTimeInMinutes ) )
            {
                // If the requested token expiration is less then the long token time then configure the token for the specified
                // timeout.  If the requested token expiration is greater than the configured long token time then default to
                // this value.
                //
                if (Convert.ToDouble(validTokenTimeInMinutes) <= m_longTokenTime)
                {
                    m_tokenTime = Convert.ToDouble(validTokenTimeInMinutes);
                }
                else
                {
                    m_tokenTime = m_longTokenTime;
                }
            }
        }

        /// <summary>
        /// Extract and validate token from the current HTTPContext.
        /// </summary>
        public Token()
            : this( true )
        {
        }

        /// <summary>
        /// Extract and validate token from the current HTTPContext.
        /// </summary>
        /// <param name="cookiePrecedence">Specify cookie token precedence</param>
        public Token( bool cookiePrecedence )
        {
            // Settings must load first, because Validate decrypts with the TokenKey value read
            // here.
            LoadApplicationSettings();
            // Extract and validate from HTTPContext
            ExtractTokenFromRequest( cookiePrecedence );
            if ( String.IsNullOrEmpty( m_token ) )
            {
                // NOTE:  If there is no token it is assumed that there is no authentication imposed.
                UserName = "?";
                // "?" matches the "?;?" placeholder from Utility.GetUserInfo. Because m_roles is
                // non-empty, GetRoles skips the lookup.
                m_roles = "?";
                m_isValid = true;
            }
            else
            {
                Validate();
            }
        }

        /// <summary>
        /// Key used to access the cookie token (without https).
        /// </summary>
        public static string CookieKey
        {
            get
            {
                return m_cookieKey;
            }
        }

        /// <summary>
        /// Key used to access the cookie token (with https).
        /// </summary>
        public static string SSLCookieKey
        {
            get
            {
                return m_sslCookieKey;
            }         
        }

        /// <summary>
        ///  The name of the user which will be encoded into the token.
        /// </summary>
        public string UserName
        {
            get { return m_username; }
            set { m_username = value; }
        }

        /// <summary>
        /// The collection of roles that the user belongs to
        /// </summary>
        public string Roles
        {
            get
            {
                return GetRoles();
            }
        }

        /// <summary>
        /// The password that will be used to encrypt the token.
        /// </summary>
        public string Password
        {
            set { m_password = value; }
        }

        /// <summary>
        /// The client ID will be encoded into the token as a trusted identifier
        /// </summary>
        /// <example>
        /// ArcGIS Server instances validate the client's IP is the same as the client 
        /// ID for HTTP requests.
        /// </example>
        public string ClientID
        {
            get { return m_clientID; }
            set { m_clientID = value; }
        }

        /// <summary>
        /// The server key will be used to encrypt the token.
        /// </summary>
        public string ServerKey
        {
            set { m_serverKey = value; }
        }

        /// <summary>
        /// Test whether the token is valid.
        /// </summary>
        /// <returns>true if the token is valid, false otherwise</returns>
        public bool IsValid()
        {
            return m_isValid;
        }
        
        /// <summary>
        /// Validate the state of the token.
        /// </summary>
        public void Validate()
        {
            // The token starts out invalid, so every early return below leaves it rejected.
            m_isValid = false;
            if ( String.IsNullOrEmpty( m_token ) )
                return;

            string toDecrypt = "";
            try
            {
                toDecrypt = Utility.UrlDecodeToken( m_token );
                toDecrypt = Decrypt( toDecrypt );
            }
            catch
            {
                return;
            }
            string[] tokens = toDecrypt.Split( ":".ToCharArray(), 4 );
            if ( tokens == null || tokens.Length < 2 )
                return;

            long expiry;
            if ( !long.TryParse( tokens[ 1 ], out expiry ) )
                return;
            // Expiry is compared in UTC milliseconds since 1970. Cookie tokens skip this check;
            // only query and form tokens are checked.
            if ( !m_isCookieToken && (GetEpochTime( DateTime.Now ) > expiry ) )
            {
                // The token is invalidated if the token expires.
                //
                return;
            }

            if ( tokens.Length >= 3 )
            {
                // ToString writes " " as the roles field. It is read back as null here, so
                // GetRoles looks the roles up later.
                m_roles = tokens[ 2 ] == " " ? null : tokens[ 2 ];
            }
            if ( tokens.Length >= 4 )
            {
                string clientId = tokens[ 3 ].ToString();

                if ( clientId != null && clientId.Length > 0 )
                {
                    if ( clientId.StartsWith( "ip." ) == true )
                    {
                        // If the client ID is IP based then compare it with the address of a remote client.
                        //
                        if ( HttpContext.Current.Request.IsLocal == false && clientId.ToLower() != "ip." + HttpContext.Current.Request.UserHostAddress.ToLower() )
                        {
                            return;
                        }
                    }
                    else if ( clientId.StartsWith( "ref.") == true )
                    {
                        string referer = Referer;
                        if ( String.IsNullOrEmpty( referer ) || referer.ToLower().Contains(clientId.Substring("ref.".Length).ToLower()) == false)
                        {
                            return;
                        }
                    }
                    else
                    {
                        // Any other non-empty client ID rejects the token. An empty fourth field
                        // is accepted.
                        return;
                    }
                }
            }
            m_isValid = true;
            // The user name is taken only after every check has passed.
            m_username = tokens[ 0 ].ToString();
        }

        /// <summary>
        /// Current HTTPContext referer.
        /// </summary>
        public string Referer
        {
            get
            {
                // The referer is read once per instance and then cached. The setter lets a caller
                // supply it directly.
                if ( m_referer == null )
                {
                    m_referer = HttpContext.Current.Request.ServerVariables[ "HTTP_REFERER" ];
                }
                return m_referer;
            }
            set
            {
                m_referer = value;
            }
        }

        /// <summary>
        /// Generate a string representation of the token.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Once a token has been generated or extracted, the same string is returned. Later
            // changes to UserName or ClientID do not alter it.
            if ( !string.IsNullOrEmpty( m_token ) )
            {
                return m_token;
            }
            if ( string.IsNullOrEmpty( UserName ) )
                throw new ArgumentException();

            // This layout must match the split in Validate. An empty ClientID leaves an empty
            // fourth field, which Validate accepts.
            m_token = Utility.UrlEncodeToken( Encrypt( UserName + ":" + GetDateString() + ": :" + ClientID ) );
            return m_token;
        }
            
        /// <summary>
        /// Encrypt a clear text string.
        /// </summary>
        /// <param name="toEncrypt"></param>
        /// <returns></returns>
        private string Encrypt( string toEncrypt )
        {
            return AesEncryptor.Encrypt( toEncrypt, m_serverKey );
        }

        /// <summary>
        /// Decrypt an encoded string.
        /// </summary>
        /// <param name="toDecrypt"></param>
        /// <returns></returns>
        private string Decrypt( string toDecrypt )
        {
            return AesEncryptor.Decrypt( toDecrypt, m_serverKey );
        }

        private string GetRoles()
        {
            // A null roles value, set from a " " field, also triggers the lookup.
            if ( String.IsNullOrEmpty( m_roles ) )
            {
                string rolesInfo = Utility.GetUserInfo( UserName );
                string[] results = rolesInfo.Split( ";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries );
                // GetUserInfo returns "user;roles", and roles are kept only when exactly two parts
                // result. "?;?" gives roles "?".
                if ( results.Length == 2 )
                {
                    m_roles = results[ 1 ];
                }
            }
            return m_roles;
        }

        private void ExtractTokenFromRequest( bool cookiePrecedence )
        {
            // Order with cookie precedence: cookie, query, form. Without it: query, form, cookie.
            // Each extractor overwrites m_token, so a failed lookup leaves it empty or null.
            if ( cookiePrecedence )
            {
                if ( !ExtractTokenFromCookie() && !ExtractTokenFromQuery() )
                    ExtractTokenFromPost();
            }
            else
            {
                if ( !ExtractTokenFromQuery() && !ExtractTokenFromPost() )
                    ExtractTokenFromCookie();
            }
        }

        private bool ExtractTokenFromCookie()
        {
            HttpRequest request = HttpContext.Current.Request;
            bool saslEnabled = request.Url.Scheme == "https";
            string cookieKey = saslEnabled ? SSLCookieKey : CookieKey;
            HttpCookie cookie = HttpContext.Current.Request.Cookies[ cookieKey ];
            if ( cookie == null )
            {
                if ( saslEnabled )
                {
                    // Over https the plain http cookie is used as a fallback.
                    cookie = HttpContext.Current.Request.Cookies[ CookieKey ];
                }
            }
            if ( cookie != null )
            {
                m_token = cookie.Value;
                // Marks a cookie origin so Validate skips the expiry check.
                m_isCookieToken = true;
                return true;
            }
            return false;
        }

        private bool ExtractTokenFromPost()
        {
            m_token = HttpContext.Current.Request.Form[ "token" ];
            if ( !String.IsNullOrEmpty( m_token ) )
            {
                m_isCookieToken = false;
                return true;
            }
            return false;
        }

        private bool ExtractTokenFromQuery()
        {
            m_token = HttpContext.Current.Request.QueryString[ "token" ];
            if ( !String.IsNullOrEmpty( m_token ) )
            {
                m_isCookieToken = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Load settings from web.config.
        /// </summary>
        private void LoadApplicationSettings()
        {
            NameValueCollection appValues = ConfigurationManager.AppSettings;
            double appValue = Convert.ToDouble( appValues[ "ShortTokenTime" ] );
            if ( appValue != 0 )
            {
                m_shortTokenTime = appValue;
            }
            appValue = Convert.ToDouble( appValues[ "LongTokenTime" ] );
            if ( appValue != 0 ) 
            {
                m_longTokenTime = appValue;
            }
            if ( appValues[ "TokenKey" ] != null )
            {
                ServerKey = Convert.ToString( appValues[ "TokenKey" ] );
            }
        }

        /// <summary>
        /// The expiration time of the token as the number of milliseconds since epoch
        /// (midnight GMT on 1/1/1970). If the period in minutes has passed since the token 
        /// was signed, the token is invalid.
        /// </summary>
        /// <returns></returns>
        private string GetDateString()
        {
            // With m_tokenTime 60, the expiry is now plus one hour, written as epoch milliseconds.
            DateTime oDate = DateTime.Now.AddMinutes( m_tokenTime );
            return System.Convert.ToString( GetEpochTime( oDate ) );
        }

        private long GetEpochTime( DateTime dt )
        {
            DateTime jan1970 = new DateTime( 1970, 1, 1, 0, 0, 0 );
            DateTime oDate = dt.ToUniversalTime();
            TimeSpan oTicks = oDate - jan1970;
            // Ticks are 100 ns, so dividing by 10000 gives milliseconds; one second (10,000,000
            // ticks) becomes 1000. dt is converted to UTC first, so the result is UTC-based.
            Int64 dblSec = Convert.ToInt64( oTicks.Ticks / 10000 );
            return dblSec;
        }
    }
}
