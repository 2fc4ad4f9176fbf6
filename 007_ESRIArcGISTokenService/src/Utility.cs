/*
 * Helper methods for the token service. They build a "user;roles" string from the role provider,
 * find the machine's domain and a user's groups through WinNT directory paths, and read the
 * authentication mode. They also swap the Base64 characters '/', '+' and '=' for URL-friendly ones
 * and back. Token uses GetUserInfo to fill in roles, and its token strings pass through
 * UrlEncodeToken and UrlDecodeToken.
 */
using System;
using System.Web;
using System.Web.Configuration;
using WindowsHost.DirectoryServices;
using System.Collections.Generic;
using System.Configuration;
using System.Resources;
using System.Reflection;
using System.Text;
using ESRI.ArcGIS.ADF.Resources;

namespace ESRI.ArcGIS.TokenService
{
    public static class Utility
    {
        /// <summary>
        /// Created on first use by the ResourceManager property.
        /// </summary>
        private static System.Resources.ResourceManager rm;
        public static string GetString(string name)
        {
            // Looks strings up under this namespace's Resources.Resource base name through
            // ResourceUtility, such as the SSL-required message.
            return ResourceUtility.GetString(typeof(Utility).Namespace + ".Resources.Resource", name, typeof(Utility));
        }

        public static string GetUserInfo(string userName)
        {
            // Returned when the name is empty or is the "?" placeholder, matching the "?" user and
            // roles that Token sets when a request has no token.
            string user = "?;?";
            // An entry cached under the user name is returned as it is, skipping the role lookup.
            if (System.Web.HttpRuntime.Cache[userName] != null)
            {
                return (string)System.Web.HttpRuntime.Cache[userName];
            }
            // HACK:  Before we use the domain we must determine the machine name.  If this is a non-domain 
            //        environment the machine name will be the name of the domain.
            //
            string machineName = System.Environment.MachineName;
            string domain = GetDomainName();
            // True when the machine name differs from the name GetDomainName returns.
            bool isNonDomainEnv = machineName != domain;
            if (!String.IsNullOrEmpty(userName) && userName != "?")
            {
                CommaDelimitedStringCollection cdsc = new CommaDelimitedStringCollection();
                try
                {
                    string[] roles = System.Web.Security.Roles.GetRolesForUser(userName);
                    foreach (string role in roles)
                    {
                        // With that flag set, roles prefixed with the domain keep their prefix.
                        // Every other role loses everything up to its first backslash, so
                        // "DOM\Editors" becomes "Editors", while a role with no backslash stays
                        // whole because IndexOf gives -1 and the substring starts at 0.
                        if (isNonDomainEnv && role.StartsWith(domain + "\\") == true)
                        {
                            cdsc.Add(role);
                        }
                        else
                        {
                            string tmpRole = role.Substring(role.IndexOf("\\") + 1);
                            cdsc.Add(tmpRole);
                        }
                    }
                }
                catch
                {
                    // If the role provider throws, the roles part becomes "?".
                    cdsc.Add("?");
                    //Just eat this.  The user configured to use a MembershipProvider.  
                }
                // Gives a string like "alice;Editors,Viewers"; Token.GetRoles takes the part after
                // the semicolon.
                user = string.Format("{0};{1}", userName, cdsc.ToString());
            }
            return user;
        }

        public static string GetDomainName()
        {
            // Determine the machine name
            //
            string fullyQualifiedDomainName = System.Environment.MachineName;

            // Attempt to isolate the domain name by querying the network.
            //
            DirectoryEntry DE = new DirectoryEntry();
            DE.Path = "WinNT://" + fullyQualifiedDomainName;
            // If the machine's WinNT entry has a parent with a name, that name is returned;
            // otherwise the machine name is returned.
            if (DE.Parent != null && !String.IsNullOrEmpty(DE.Parent.Name))
            {
                // If the parent name exists it is the domain name.
                //
                fullyQualifiedDomainName = DE.Parent.Name;
            }

            return fullyQualifiedDomainName;
        }

        public static string GetUserInfo( HttpContext ctx )
        {
            // Reads the user of HttpContext.Current; when there is no user, it returns the "?;?"
            // placeholder.
            if ( HttpContext.Current.User == null )
            {
                return "?;?";
            }
            string userName = HttpContext.Current.User.Identity.Name;
            return GetUserInfo( userName );
        }

        public static bool IsWindowsAuthentication()
        {
            // Read authentication information from web.config
            //
            try
            {
                AuthenticationSection authenticationSection = (AuthenticationSection)WebConfigurationManager.GetSection("system.web/authentication");
                return authenticationSection.Mode == AuthenticationMode.Windows;
            }
            catch
            {
            }
            // Any exception while reading the section falls through to false.
            return false;
        }

        public static string[] GetGroups( string userName )
        {
            string[] userInfo = userName.Split( "\\".ToCharArray(), 2 );
            DirectoryEntry domainDE = new DirectoryEntry();
            domainDE.Path = String.Format( "WinNT://{0}", userInfo[ 0 ] );
            DirectoryEntry userDE = domainDE.Children.Find( userInfo[ 1 ], "user" );
            // Invokes the directory "groups" method, then wraps each returned object in an entry
            // to read its name.
            object groups = userDE.Invoke( "groups", null );
            List<string> groupList = new List<string>();
            foreach ( object group in (System.Collections.IEnumerable) groups )
            {
                DirectoryEntry groupDE = new DirectoryEntry( group );
                groupList.Add( groupDE.Name );
            }
            string[] validGroups = new string[ groupList.Count ];
            groupList.CopyTo( validGroups );
            return validGroups;
        }

        public static string UrlEncodeToken( string token )
        {
            // When the token is base64 encoded some of the characters may need to be translated for URL safety.
            //
            if ( string.IsNullOrEmpty( token ) )
                return "";

            string tmp = token;
            // Base64 text uses only letters, digits, '+', '/' and '='. Each of these three maps to
            // a character Base64 never produces, so UrlDecodeToken restores the original exactly:
            // "ab+/==" becomes "ab-_..".
            tmp = tmp.Replace( '/', '_' );
            tmp = tmp.Replace( '+', '-' );
            tmp = tmp.Replace('=', '.');
            return tmp;
        }

        public static string UrlDecodeToken( string token )
        {
            // A null or empty token gives an empty string, the same as in UrlEncodeToken.
            if ( string.IsNullOrEmpty( token ) )
                return "";

            string tmp = token;
            tmp = tmp.Replace( '_', '/' );
            tmp = tmp.Replace( '-', '+' );
            tmp = tmp.Replace('.', '=');
            return tmp;
        }
        private static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Built on first access from the "Resources.Resources" base name in this assembly,
                // then reused.
                if (rm == null)
                {
                    Type caller = typeof(Utility);
                    string rbn = caller.Namespace + ".Resources.Resources";
                    rm = new System.Resources.ResourceManager(rbn, caller.Module.Assembly);
                }
                return rm;
            }
        }
    }
}
