/*
 * Helpers for a web post-install step on Windows. They manage local accounts and group membership
 * through WinNT directory paths, check credentials with LogonUser, and find an IIS site's physical
 * root by matching a port against its bindings. They also grant file-system rights, edit XML
 * config files in place, and merge server connection entries into the Manager's
 * ServerConnectionInfo.xml. The usual path is GetIISPath, then GetPhysicalIISRootDirectory, then
 * GetIISDirectoryPath, whose result feeds ServicesConfiguration and RestConfiguration. The class
 * shares static state: _validateError holds the last validation failure, RemoteWebSiteDirectory
 * overrides the computed site root, and messages collects migration log text. Most methods catch
 * exceptions and report failure as false, null or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using WindowsHost.DirectoryServices;
using System.Windows.Forms;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32;
using System.Configuration;
using System.Threading;
using System.Globalization;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.Web.DataSources;
using System.IO;
using System.Xml;
using ESRI.ArcGIS.ADF.Web.Migration;
using ESRI.ArcGIS.Server;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.REST;

namespace WebPostInstall
{
    /// <summary>
    /// Stateless apart from the static fields at the bottom and _validateError, so every caller in
    /// the process sees the same validation error text and migration log.
    /// </summary>
    internal class Util
    {
        /// <summary>
        /// Compared with each W3SVC child's SchemaClassName so that only web site entries are
        /// examined for bindings and other kinds of child entries are skipped.
        /// </summary>
        private static readonly String IIsWebServerName = "IIsWebServer";

        // Active Directory / network management error codes
        private const int ErrorPasswordPolicyNotMet = -2147022651;
        /// <summary>
        /// These codes are matched against COMException.ErrorCode in AddUser and ValidateUser to
        /// choose a resource message instead of the raw COM text.
        /// </summary>
        private const int ErrorUserAlreadyExists = -2147022672;
        private const int ErrorUserNotFound = -2147022675;

        // Results of AddUserToGroup
        private const int AddUserToGroupSucceeded = 0;
        private const int AddUserToGroupUserAlreadyInGroup = 1;
        /// <summary>
        /// AddUserToGroup starts from this value, so any exception caught there returns 2 even if
        /// part of the work was already done.
        /// </summary>
        private const int AddUserToGroupFailed = 2;

        /// <summary>
        /// Fallback used by GetDefaultSSLPort when the scanned bindings yield no port, a
        /// non-numeric port, or a port of zero or less.
        /// </summary>
        private const Int32 DEFAULT_SSL_PORT = 443;
        /// <summary>
        /// Compared as a string in MigrateDataSourcesForManager. Only the exact text "80" is left
        /// out of the built URL, so "080" or "443" is kept as host:port.
        /// </summary>
        private const String DEFAULT_HTTP_STRING_PORT = "80";
        /// <summary>
        /// Display names given to the built-in data sources. The ArcGIS Online endpoint and the
        /// instance's public URL both use DATASOURCE_NAME_INTERNET.
        /// </summary>
        private const String DATASOURCE_NAME_LOCAL = "ArcGIS Server Local";
        private const String DATASOURCE_NAME_INTERNET = "ArcGIS Server Internet";

        /// <summary>
        /// Set only on failure paths in ValidateUser and ValidateLogin and never cleared on
        /// success, so read it only after one of them returns false.
        /// </summary>
        private static String _validateError = "";
        public static String ValidateError
        {
            get
            {
                return _validateError;
            }
        }

        #region PInvoke
        /// <summary>
        /// Members without an explicit value count up from the previous one. Network is 3, Batch 4,
        /// Service 5, and NewCredentials is 9 after NetworkCleartext = 8. Only Interactive is used,
        /// by ValidateLogin.
        /// </summary>
        enum LogonSessionType : uint
        {
            Interactive = 2,
            Network,
            Batch,
            Service,
            NetworkCleartext = 8,
            NewCredentials
        }
        /// <summary>
        /// Only Default is passed to LogonUser. The other members are declared but not used here.
        /// </summary>
        enum LogonProvider : uint
        {
            Default = 0, // default for platform (use this!)
            WinNT35,
            WinNT40,     // uses NTLM
            WinNT50      // negotiates Kerb or NTLM
        }

        /// <summary>
        /// SetLastError = true is what lets ValidateLogin read LogonUser's failure reason with
        /// Marshal.GetLastWin32Error. Without it the switch there would see an unrelated code.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool LogonUser(
            String lpszUserName,
            String lpszDomain,
            String lpszPassword,
            LogonSessionType dwLogonType,
            LogonProvider dwLogonProvider,
            out IntPtr phToken
            );

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern int FormatMessage(int dwFlags, IntPtr lpSource, 
            int dwMessageId, int dwLanguageId, String lpBuffer, 
            int nSize, IntPtr Arguments);

        /// <summary>
        /// Releases the logon token that LogonUser hands back. ValidateLogin calls it in its
        /// finally block.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern bool CloseHandle(IntPtr handle);
        #endregion

        /// <summary>
        /// Asks the system message table for errorCode, with no insert arguments and the language
        /// left to FormatMessage. A return of 0 characters is turned into an Exception whose text
        /// is the resource message followed by the code and ". ". Otherwise the Buffer variable is
        /// returned.
        /// </summary>
        public static string GetErrorMessage(int errorCode)
        {
            // Flags... See winbase.h
            int FORMAT_MESSAGE_ALLOCATE_BUFFER = 0x00000100;
            int FORMAT_MESSAGE_IGNORE_INSERTS = 0x00000200;
            int FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000;
            // Passed as nSize, the character size limit given to FormatMessage for the message.
            int MAX_PATH = 255;

            String Buffer = "";

            // Calculate pass...
            int nFlags = FORMAT_MESSAGE_ALLOCATE_BUFFER | 
                FORMAT_MESSAGE_FROM_SYSTEM | FORMAT_MESSAGE_IGNORE_INSERTS;
            IntPtr ptrSource = IntPtr.Zero;
            IntPtr Arguments = IntPtr.Zero;

            int nChars = FormatMessage(nFlags, /* For errcodes, this should be 0 */
                ptrSource,
                errorCode, 
                0, /*  Apps must have LANGID, or use 0, which uses whatever 
                      criteria this function uses to choose an ID.*/
                Buffer, 
                MAX_PATH, /* The size of the char buffer to hold the message. */
                Arguments /* This can be IntPtr.Zero if no inserts are required. */);

            // Zero characters is FormatMessage's failure result, for example for a code the system
            // table has no text for. This is the only place in the class that throws on purpose.
            if (nChars == 0)
            {
                throw new Exception(WebPostInstall.Properties.Resources.FailedtoFormatMessageForErrorCode + 
                    errorCode.ToString() + ". ");
            }

            return Buffer;
        }

        /// <summary>
        /// Creates a local account named user.User on host through the WinNT provider. It sets the
        /// password, a description and a full name from resources before calling CommitChanges.
        /// Returns true unless an exception occurs. COM failures also show a message box, and any
        /// other exception returns false silently.
        /// </summary>
        public static bool AddUser(WebUser user, String host)
        {
            bool retVal = true;

            String _host = host;
            if (String.IsNullOrEmpty(_host))
            {
                _host = Environment.MachineName;
            }
            try
            {
                String connectionString = String.Format("WinNT://{0},Computer", _host);

                DirectoryEntry localServer = new DirectoryEntry(connectionString);
                if (localServer != null)
                {
                    // The password, description and full name are all applied to this new entry
                    // before CommitChanges is called. Keep that order when adding properties.
                    DirectoryEntry newUser = localServer.Children.Add(user.User, "user");
                    if (newUser != null)
                    {
                        newUser.Invoke("SetPassword", new object[] { user.Password });
                        newUser.Invoke("Put", new object[] { "Description", WebPostInstall.Properties.Resources.
                            AccountThatWebServicesAccessTheGISSOM });
                        newUser.Invoke("Put", new object[] { "FullName", WebPostInstall.Properties.Resources.
                            GISWebServiceAccount });
                        newUser.CommitChanges();

                        newUser.Close();
                    }
                    localServer.Close();
                }
            }
            catch (COMException cex)
            {
                // Checked in order. A policy failure gets the policy text with the window title,
                // an existing account gets AccountAlreadyExists with no title, an empty COM
                // message gets the generic text, and anything else shows the COM message itself.
                if (cex.ErrorCode == ErrorPasswordPolicyNotMet)
                {
                    MessageBox.Show(WebPostInstall.Properties.Resources.WebPostInstallPasswordPolicyRequirement, 
                        WebPostInstall.Properties.Resources.WebPostInstallTitle);
                }
                else if (cex.ErrorCode == ErrorUserAlreadyExists)
                {
                    MessageBox.Show(WebPostInstall.Properties.Resources.
                        AccountAlreadyExists);
                }
                else if (String.IsNullOrEmpty(cex.Message))
                {
                    MessageBox.Show(WebPostInstall.Properties.Resources.
                        UnspecifiedErrorHasOccurred, WebPostInstall.Properties.Resources.WebPostInstallTitle);
                }
                else
                {
                    MessageBox.Show(cex.Message, WebPostInstall.Properties.Resources.
                        WebPostInstallTitle);
                }

                retVal = false;
            }
            catch (Exception)
            {
                // Non-COM exceptions give false without any message to the user, so callers cannot
                // tell them apart from COM failures by the return value.
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Removes the local account user.User from host, or from this machine when host is null or
        /// empty. Returns true only when the lookup gave an entry and the removal ran without an
        /// exception. Every exception gives false.
        /// </summary>
        public static bool DeleteUser(WebUser user, String host)
        {
            bool retVal = false;

            String _host = host;
            if (String.IsNullOrEmpty(_host))
            {
                _host = Environment.MachineName;
            }
            try
            {
                String connectionString = String.Format("WinNT://{0},Computer", _host);

                DirectoryEntry localServer = new DirectoryEntry(connectionString);
                if (localServer != null)
                {
                    DirectoryEntry oUser = localServer.Children.Find(user.User, "user");
                    if (oUser != null)
                    {
                        localServer.Children.Remove(oUser);

                        oUser.Close();
                        retVal = true;
                    }
                    localServer.Close();
                }
            }
            catch (COMException)
            {
                retVal = false;
            }
            catch (Exception)
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Returns AddUserToGroupSucceeded (0) after adding the user,
        /// AddUserToGroupUserAlreadyInGroup (1) if a current member matches, and
        /// AddUserToGroupFailed (2) on any exception. The catch below swallows everything.
        /// </summary>
        public static int AddUserToGroup(String userName,
            String groupName, String computerName)
        {
            int retVal = AddUserToGroupFailed;

            try
            {
                bool isUserInGroup = false;
                // Turns "DOMAIN\name" into "DOMAIN/name". The same normalised text is used both
                // for the ADsPath given to Add and for the membership test below.
                userName = userName.Replace("\\", "/");
                String adsiPath = String.Format("WINNT://{0}",
                    userName);

                DirectoryEntry groupEntry = new DirectoryEntry(
                    String.Format("WinNT://{0}/{1}, group", computerName, groupName));
                if (groupEntry != null)
                {
                    //Get existing members
                    object members = groupEntry.Invoke("members", (object[])null);
                    foreach (object member in ((IEnumerable)members))
                    {
                        DirectoryEntry memberEntry =
                            new DirectoryEntry(member);
                        if (memberEntry != null)
                        {
                            // The membership test is a case-insensitive check that the member's
                            // path contains the normalised userName. For example, "WS/app" matches
                            // a member path ending in "ws/App".
                            if (memberEntry.Path.ToLower().Contains(userName.ToLower()))
                            {
                                isUserInGroup = true;
                                retVal = AddUserToGroupUserAlreadyInGroup;
                            }
                            memberEntry.Close();
                        }

                        // Stops enumerating once a match is found, so the group is not changed and
                        // the result stays 1.
                        if (isUserInGroup)
                            break;
                    }

                    //Add new one
                    if (!isUserInGroup)
                    {
                        groupEntry.Invoke("Add", new object[] { adsiPath });
                        groupEntry.CommitChanges();
                        retVal = AddUserToGroupSucceeded;
                    }
                    groupEntry.Close();
                }
            }
            catch
            {
            }
            return retVal;
        }

        #region Read/Write Configurations
        /// <summary>
        /// Builds the physical folder of a web instance. It takes the root folder of the IIS site
        /// bound to instancePort on host (with "localhost" as the default) and combines it with
        /// instance. For example, a root of "c:\inetpub\wwwroot" and the instance "arcgis" give
        /// "c:\inetpub\wwwroot\arcgis". An empty root is returned unchanged, and an exception gives
        /// null.
        /// </summary>
        public static String GetIISPath(String host, String instance, String instancePort)
        {
            String _host = host;
            if (String.IsNullOrEmpty(_host))
            {
                _host = "localhost";
            }

            try
            {
                String _webSiteDirectory =
                    GetPhysicalIISRootDirectory(_host, instancePort);
                if (!String.IsNullOrEmpty(_webSiteDirectory))
                {
                    _webSiteDirectory = Path.Combine(_webSiteDirectory, instance);
                }

                return _webSiteDirectory;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Loads services\services.config under iisPath. _servicesFile is set to that path before
        /// loading, so it is still set when the load fails and null is returned. When iisPath is
        /// null or empty, both results are null.
        /// </summary>
        public static ServicesConfig ServicesConfiguration(
            String iisPath, out String _servicesFile)
        {
            _servicesFile = null;
            ServicesConfig sc = null;
            try
            {
                if (!String.IsNullOrEmpty(iisPath))
                {
                    _servicesFile = Path.Combine(iisPath, "services", "services.config");
                    sc = ServicesConfig.LoadServicesConfig(_servicesFile);
                }
            }
            catch
            {
            }

            return sc;
        }

        /// <summary>
        /// Same pattern as ServicesConfiguration for rest\rest.config. _restFile keeps the computed
        /// path even when loading fails and rc stays null.
        /// </summary>
        public static ESRI.ArcGIS.REST.RestConfig RestConfiguration(
           String iisPath, out String _restFile)
        {
            _restFile = null;
            ESRI.ArcGIS.REST.RestConfig rc = null;
            try
            {
                if (!String.IsNullOrEmpty(iisPath))
                {
                    _restFile = Path.Combine(iisPath, "rest", "rest.config");
                    rc = ESRI.ArcGIS.REST.RestConfig.LoadRestConfig(_restFile);
                }
            }
            catch
            {
            }

            return rc;
        }

        #endregion Read config
        #region Security permission
        /// <summary>
        /// Adds an Allow rule for Domain\User to the file's ACL. The rule grants read, write and
        /// append of data, read and write of attributes and extended attributes, and read of
        /// permissions, but not execute, delete or permission changes. Any exception, including one
        /// from resolving the account, gives false.
        /// </summary>
        public static bool AddFileAccess(String filename, WebUser wu)
        {
            try
            {
                // Get a FileSecurity object that represents the 
                // current security settings.
                FileSecurity fSecurity = System.IO.File.GetAccessControl(filename);

                // Add the FileSystemAccessRule to the security settings.
                NTAccount userAccount = new NTAccount(wu.Domain,
                    wu.User);

                FileSystemAccessRule newRule = new FileSystemAccessRule(userAccount,
                    FileSystemRights.ReadData |
                    FileSystemRights.WriteData |
                    FileSystemRights.AppendData |
                    FileSystemRights.ReadExtendedAttributes |
                    FileSystemRights.WriteExtendedAttributes |
                    FileSystemRights.ReadAttributes |
                    FileSystemRights.WriteAttributes |
                    FileSystemRights.ReadPermissions,
                    AccessControlType.Allow);
                
                // Set the new access settings.
                fSecurity.AddAccessRule(newRule);
                System.IO.File.SetAccessControl(filename, fSecurity);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same rights as AddFileAccess, applied to a directory. The rule is built without
        /// inheritance flags, so it covers the directory entry itself and does not flow down to
        /// files or subfolders created under it.
        /// </summary>
        public static bool AddDirectoryAccess(String DirectoryPath, WebUser wu)
        {
            try
            {
                // Get a DirectorySecurity object that represents the 
                // current security settings.
                DirectorySecurity ds = System.IO.Directory.GetAccessControl(DirectoryPath);

                // Add the FileSystemAccessRule to the security settings.
                NTAccount userAccount = new NTAccount(wu.Domain,
                    wu.User);

                FileSystemAccessRule newRule = new FileSystemAccessRule(userAccount,
                    FileSystemRights.ReadData |
                    FileSystemRights.WriteData |
                    FileSystemRights.AppendData |
                    FileSystemRights.ReadExtendedAttributes |
                    FileSystemRights.WriteExtendedAttributes |
                    FileSystemRights.ReadAttributes |
                    FileSystemRights.WriteAttributes |
                    FileSystemRights.ReadPermissions,
                    AccessControlType.Allow);
                
                // Set the new access settings.
                ds.AddAccessRule(newRule);
                System.IO.Directory.SetAccessControl(DirectoryPath, ds);
            }
            catch
            {
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Finds the IIS site on server bound to port, appends "/ROOT", and returns that root's
        /// "Path" property. A non-empty RemoteWebSiteDirectory replaces the result. Returns "" when
        /// no site matches and there is no override. Any exception, such as a missing Path value,
        /// returns "c:\inetpub\wwwroot" without applying the override.
        /// </summary>
        public static String GetPhysicalIISRootDirectory(String server, String port)
        {
            String ret = "";

            try
            {
                String path = String.Format("IIS://{0}/w3svc", server);
                path = GetIISDirectoryPath(path, port);
                if (!String.IsNullOrEmpty(path))
                {
                    path += "/ROOT";
                    DirectoryEntry oWebSite = new DirectoryEntry(path);
                    ret = oWebSite.Properties["Path"].Value.ToString();
                    oWebSite.Close();
                }
                if (!String.IsNullOrEmpty(RemoteWebSiteDirectory))
                {
                    ret = RemoteWebSiteDirectory;
                }
            }
            catch
            {
                ret = "c:\\inetpub\\wwwroot";
            }
            return ret;
        }

        public static String GetIISDirectoryPath(String IISDirectory, String IISPort)
        {
            if (String.IsNullOrEmpty(IISDirectory))
            {
                IISDirectory = "IIS://localhost/W3SVC";
            }
            if (String.IsNullOrEmpty(IISPort))
            {
                IISPort = "80";
            }

            String path = String.Empty;
            bool found = false;

            try
            {
                DirectoryEntry parentDir = new DirectoryEntry(IISDirectory);
                // Leaves early with an empty result when there is no parent entry or child
                // collection to enumerate.
                if (parentDir == null || parentDir.Children == null)
                {
                    return String.Empty;
                }
                foreach (DirectoryEntry child in parentDir.Children)
                {
                    if (child.SchemaClassName == IIsWebServerName)
                    {
                        String site = child.Name;
                        // path holds the current site's directory path while its bindings are
                        // checked. If no site matches, the leftover value is cleared after the
                        // loop.
                        path = child.Path;

                        PropertyCollection properties = child.Properties;
                        if (properties != null)
                        {
                            PropertyValueCollection bindings = properties["ServerBindings"];
                            if (bindings != null && bindings.Value != null)
                            {
                                String binding = String.Empty;
                                for (int index = 0; index < bindings.Count; index++)
                                {
                                    // A site with several bindings exposes Value as an object
                                    // array that is indexed per entry. With a single binding,
                                    // Value is the string itself.
                                    if (bindings.Count > 1)
                                    {
                                        Object[] pValue = bindings.Value as Object[];
                                        binding = pValue.GetValue(index) as String;
                                    }
                                    else
                                        binding = bindings.Value as String;

                                    if (!String.IsNullOrEmpty(binding))
                                    {
                                        binding = binding.Trim();
                                        // Bindings take the form "ip:port:host". For example,
                                        // ":8080:" splits into "", "8080" and "", so "8080" is the
                                        // text compared. A string with no colon is compared whole.
                                        String[] parts = binding.Split(new Char[] { ':' });
                                        if (parts.Length >= 2)
                                        {
                                            binding = parts[1];
                                        }

                                        // The comparison is an exact, case-sensitive string match
                                        // after trimming the binding only, so IISPort must be
                                        // given as bare digits such as "8080".
                                        if (binding.Equals(IISPort))
                                        {
                                            found = true;
                                            child.Close();
                                            break;
                                        }
                                    }
                                }

                                // Carries the inner loop's break out to the foreach so the
                                // matching site's path is kept. Without it the scan would move on
                                // and overwrite path.
                                if (found)
                                {
                                    break;
                                }
                            }
                            // Only reached when no ServerBindings entry matched, because a match
                            // breaks out above.
                            PropertyValueCollection bindingsSSL = properties["SecureBindings"];
                            if (bindingsSSL != null && bindingsSSL.Value != null)
                            {
                                String binding = String.Empty;
                                for (int index = 0; index < bindingsSSL.Count; index++)
                                {
                                    if (bindingsSSL.Count > 1)
                                    {
                                        Object[] pValue = bindingsSSL.Value as Object[];
                                        binding = pValue.GetValue(index) as String;
                                    }
                                    else
                                        binding = bindingsSSL.Value as String;

                                    if (!String.IsNullOrEmpty(binding))
                                    {
                                        binding = binding.Trim();
                                        String[] parts = binding.Split(new Char[] { ':' });
                                        if (parts.Length >= 2)
                                        {
                                            binding = parts[1];
                                        }

                                        if (binding.Equals(IISPort))
                                        {
                                            found = true;
                                            child.Close();
                                            break;
                                        }
                                    }
                                }

                                if (found)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    child.Close();
                }
                parentDir.Close();
                // Without this, path would still hold the last site examined even though none of
                // its bindings matched.
                if (!found)
                {
                    path = String.Empty;
                }
            }
            catch
            {
                path = String.Empty;
            }

            return path;
        }

        #region GetDefaultSSLPort
        public static Int32 GetDefaultSSLPort(String SSLDirectory)
        {
            if (String.IsNullOrEmpty(SSLDirectory))
            {
                SSLDirectory = "IIS://localhost/W3SVC";
            }

            Int32 iport = DEFAULT_SSL_PORT;
            String sport = String.Empty;
            String site = String.Empty;
            bool found = false;

            try
            {
                DirectoryEntry parentDir = new DirectoryEntry(SSLDirectory);
                if (parentDir == null || parentDir.Children == null)
                {
                    return DEFAULT_SSL_PORT;
                }
                foreach (DirectoryEntry child in parentDir.Children)
                {
                    if (child.SchemaClassName == IIsWebServerName)
                    {
                        site = child.Name;
                        String path = child.Path;

                        PropertyCollection properties = child.Properties;
                        if (properties != null)
                        {
                            PropertyValueCollection bindingsSSL = properties["SecureBindings"];
                            if (bindingsSSL != null && bindingsSSL.Value != null)
                            {
                                // Seeds sport with the raw single-string value. For a multi-valued
                                // property this cast gives null, and the loop below refills sport
                                // per entry.
                                sport = bindingsSSL.Value as String;
                                for (int index = 0; index < bindingsSSL.Count; index++)
                                {
                                    if (bindingsSSL.Count > 1)
                                    {
                                        Object[] pValue = bindingsSSL.Value as Object[];
                                        sport = pValue.GetValue(index) as String;
                                    }
                                    else
                                        sport = bindingsSSL.Value as String;

                                    // The first non-empty secure binding of a site is reduced to
                                    // its port, for example ":443:" to "443", and the inner loop
                                    // stops there. found is not set here, so the outer scan
                                    // continues with the remaining sites and can overwrite sport.
                                    if (!String.IsNullOrEmpty(sport))
                                    {
                                        sport = sport.Trim();
                                        String[] parts = sport.Split(new Char[] { ':' });
                                        if (parts.Length >= 2)
                                        {
                                            sport = parts[1];
                                        }

                                        child.Close();
                                        break;
                                    }
                                }

                                if (found)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    child.Close();
                }
                parentDir.Close();
            }
            catch
            {
            }
            // Reduces a raw binding string that is still whole, for example one seeded above when
            // the per-entry loop did not run, to its port field. For example, ":8443:" gives
            // "8443".
            if (sport.Contains(":"))
            {
                String[] parts = sport.Split(new Char[] { ':' });
                if (parts.Length >= 2)
                {
                    sport = parts[1];
                }
            }
            // TryParse writes 0 to iport when it fails, replacing the 443 start value. The check
            // below maps that 0, and any negative number, back to DEFAULT_SSL_PORT.
            Int32.TryParse(sport, out iport);
            if(iport <=0)
            {
                iport = DEFAULT_SSL_PORT;
            }
            return iport;
        }

        #endregion

        #region AssignPermission
        /// <summary>
        /// On the local machine (host "localhost" or this machine's name, ignoring case and
        /// surrounding spaces) the credentials are checked with a real logon through ValidateLogin.
        /// For a remote host, the result only says whether an account of class "user" with that
        /// name exists there; the password is not checked. Any exception records a message in
        /// _validateError and then falls back to ValidateLogin from this machine.
        /// </summary>
        public static bool ValidateUser(WebUser user, String host)
        {
            bool retVal = false;
            
            DirectoryEntry localServer = null;
            try
            {
                if (host.Trim().ToLower().Equals("localhost") ||
                    host.Trim().ToLower().Equals(Environment.MachineName.ToLower()))
                {
                    retVal = ValidateLogin(user);
                }
                else
                {
                    localServer = new DirectoryEntry("WinNT://" + host + ",computer");
                    DirectoryEntry oUser = localServer.Children.Find(user.User, "user");
                    if (oUser.SchemaClassName.ToLower().Equals("user"))
                    {
                        retVal = true;
                    }
                    if (oUser != null)
                        oUser.Close();
                }
            }
            catch (COMException cex)
            {
                // Maps the named COM codes to resource messages, and any other code to the COM
                // message. ValidateLogin, called next, overwrites _validateError if the logon also
                // fails.
                switch (cex.ErrorCode)
                {
                    case ErrorUserNotFound:
                        _validateError = WebPostInstall.Properties.Resources.UnableToValidateSpecifiedUser;
                        break;
                    case ErrorUserAlreadyExists:
                        _validateError = WebPostInstall.Properties.Resources.AccountAlreadyExists;
                        break;
                    case ErrorPasswordPolicyNotMet:
                        _validateError = WebPostInstall.Properties.Resources.WebPostInstallPasswordPolicyRequirement;
                        break;
                    default:
                        _validateError = cex.Message;
                        break;
                }

                retVal = ValidateLogin(user);
            }
            catch (Exception ex)
            {
                // Also reached for a null host, because host.Trim() throws before any lookup. The
                // fallback logon still decides the result.
                _validateError = ex.Message;
                retVal = ValidateLogin(user);
            }
            finally
            {
                if (localServer != null)
                {
                    localServer.Close();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Tries an interactive logon with user.Domain, user.User and user.Password. Returns true
        /// only if LogonUser succeeds. The token is not used and is closed in finally. On failure,
        /// the Win32 error picks the message stored in _validateError. Exceptions, such as a null
        /// user, are swallowed and give false.
        /// </summary>
        public static bool ValidateLogin(WebUser user)
        {
            IntPtr hToken = new IntPtr(0);
            bool returnValue = false;

            try
            {
                String szDomain;
                String szUserName;
                String szPassword;

                szDomain = user.Domain;
                szUserName = user.User;
                szPassword = user.Password;

                hToken = IntPtr.Zero;

                returnValue = LogonUser(szUserName, szDomain,
                    szPassword,
                    LogonSessionType.Interactive,
                    LogonProvider.Default,
                    out hToken);

                if (!returnValue)
                {
                    int ret = Marshal.GetLastWin32Error();
                    // Each listed error code selects its own resource message. Any other code
                    // gives the generic "unable to validate" text.
                    switch (Marshal.GetLastWin32Error())
                    {
                        case 1326:
                            _validateError = WebPostInstall.Properties.Resources.UnknownUserPassword;
                            break;
                        case 1327:
                            _validateError = WebPostInstall.Properties.Resources.AccountDisabled;
                            break;
                        case 1331:
                            _validateError = WebPostInstall.Properties.Resources.RestrictedByPolicies;
                            break;
                        default:
                            _validateError = WebPostInstall.Properties.Resources.UnableToValidateSpecifiedUser;
                            break;
                    };
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Only a non-zero token was issued by LogonUser, so only that one is closed.
                // hToken starts as zero, so the failure and exception paths skip the call.
                if (hToken != IntPtr.Zero)
                {
                    CloseHandle(hToken);
                }
            }
            return returnValue;
        }
        #endregion

        #region XmlModification
        /// <summary>
        /// Sets key to value in the first appSettings section of webConfig, creating the section
        /// and the add element when needed, and saves the file in place. Returns true only after a
        /// successful save. A missing root, a missing file or any other exception gives false.
        /// </summary>
        public static bool UpdateWebConfigAppSetting(String webConfig, 
            String key, String value)
        {
            bool retVal = false;
            bool hasTagFormerlyExisted = true;
            try
            {
                //Read XML file
                FileStream fs = null;
                // The whole file is read into a string and the stream is closed before parsing.
                // This means the file is not held open when doc.Save writes back to the same path.
                fs = new FileStream(webConfig, FileMode.Open, FileAccess.Read);

                StreamReader sr = new StreamReader(fs);
                string xml = sr.ReadToEnd();
                sr.Close();
                fs.Close();

                //Get XmlDocument
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);
                if (doc.DocumentElement == null)
                    return false;

                // Searching in the root element's namespace lets the lookup still find appSettings
                // when the configuration element declares an xmlns.
                String configNamespaceUri = doc.DocumentElement.NamespaceURI;
                String xmlNodeTag = "appSettings";
                XmlNodeList nodeListTag = doc.GetElementsByTagName(xmlNodeTag, configNamespaceUri);
                // If no appSettings element exists, one is appended as the last child of the root
                // in the same namespace, and the list is fetched again so that it contains the new
                // node.
                if (nodeListTag == null || nodeListTag.Count == 0)
                {
                    //Create the configuration section node.
                    XmlNode appSettings = doc.CreateNode(XmlNodeType.Element, "appSettings", configNamespaceUri);
                    XmlElement root = doc.DocumentElement;
                    root.AppendChild(appSettings);
                    nodeListTag = doc.GetElementsByTagName(xmlNodeTag, configNamespaceUri);
                }

                XmlNode tagNode;
                if (nodeListTag != null)
                {
                    if (nodeListTag.Count > 0)
                    {
                        tagNode = nodeListTag[0] as XmlNode;
                        XmlNodeList children = tagNode.ChildNodes;
                        for (int i = 0; i < children.Count; i++)
                        {
                            XmlNode addNode = children[i];
                            if (addNode.Attributes != null)
                            {
                                // Looks for an attribute named key with no namespace. The match
                                // against key is case-sensitive.
                                XmlAttribute xa = addNode.Attributes["key", ""]; 
                                if (xa != null && key.Equals(xa.Value))
                                {
                                    // Writes into the element's second attribute, which in an add
                                    // element written as key then value is value. Every matching
                                    // element is updated, not just the first, and clearing the
                                    // flag stops a duplicate from being appended.
                                    addNode.Attributes[1].Value = value;
                                    hasTagFormerlyExisted = false;
                                }
                            }
                        }

                    }
                    else
                        return false;

                    // The flag is still true only when no existing entry had this key. In that
                    // case a new add element with key and value attributes is created.
                    if (hasTagFormerlyExisted)
                    {
                        XmlAttribute xaKey = null;
                        XmlAttribute xaValue = null;
                        XmlNode newElem = doc.CreateNode(XmlNodeType.Element, "add", configNamespaceUri);
                        xaKey = doc.CreateAttribute("key");
                        xaKey.Value = key;
                        xaValue = doc.CreateAttribute("value");
                        xaValue.Value = value;
                        newElem.Attributes.Append(xaKey);
                        newElem.Attributes.Append(xaValue);
                        // Inserting after LastChild puts the new entry at the end of the section.
                        // When the section is empty, LastChild is null and XmlNode.InsertAfter
                        // puts it at the beginning, which is the same place.
                        tagNode.InsertAfter(newElem, tagNode.LastChild);
                    }
                    doc.Save(webConfig);
                    retVal = true;
                }
            }
            catch
            {
            }
            return retVal;
        }
        /// <summary>
        /// Sets the text of the first element named xmlNodeTag, in the root's namespace, to
        /// xmlNodeValue and saves the file in place. Every text child of that element is replaced.
        /// Returns true after saving and false on any exception.
        /// </summary>
        public static bool UpdateApplicationBuilderConfig(String xmlConfigFile, String xmlNodeTag, String xmlNodeValue)
        {
            bool retVal = false;
            bool hasTagFormerlyExisted = true;

            try
            {
                //Read XML file
                FileStream fs = null;
                fs = new FileStream(xmlConfigFile, FileMode.Open, FileAccess.Read);

                StreamReader sr = new StreamReader(fs);
                string xml = sr.ReadToEnd();
                sr.Close();
                fs.Close();

                //Get XmlDocument
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);
                if (doc.DocumentElement == null)
                    return false;

                String configNamespaceUri = doc.DocumentElement.NamespaceURI;

                XmlNodeList nodeListTag = doc.GetElementsByTagName(xmlNodeTag, configNamespaceUri);
                if (nodeListTag != null)
                {
                    if (nodeListTag.Count > 0)
                    {
                        XmlNode tagNode = nodeListTag[0] as XmlNode;
                        XmlNodeList children = tagNode.ChildNodes;
                        for (int i = 0; i < children.Count; i++)
                        {
                            // Only text nodes are changed. An element such as an empty
                            // self-closing tag, with no text child, leaves the flag set, so a
                            // second element with the same tag is appended.
                            if (children[i].NodeType == XmlNodeType.Text)
                            {
                                children[i].Value = xmlNodeValue;
                                hasTagFormerlyExisted = false;
                            }
                        }
                    }

                    if (hasTagFormerlyExisted)
                    {
                        XmlElement newElem = doc.CreateElement(xmlNodeTag);
                        // The new element is created with no namespace, and its content is set
                        // through InnerXml, so xmlNodeValue is parsed as markup. In the text-node
                        // branch above, the same value is stored as literal text.
                        newElem.InnerXml = xmlNodeValue;
                        doc.DocumentElement.AppendChild(newElem);
                    }
                    doc.Save(xmlConfigFile);
                    retVal = true;
                }
            }
            catch
            {
            }

            return retVal;
        }

        #endregion
        #region Datasources config
        /// <summary>
        /// Builds the Manager's connection list and writes it to
        /// instanceFolder\Manager\App_Data\ServerConnectionInfo.xml. It first takes entries
        /// migrated from the older Manager\Applications file, then any entries already in the
        /// target file, and then three built-in entries. Returns the collected migration messages,
        /// with any exception message appended, so failures arrive as text rather than as an
        /// exception.
        /// </summary>
        public static String MigrateDataSourcesForManager(String httpScheme,
            String _port, String _computerName,
            String _instanceName, String instanceFolder, String instanceHost)
        {
            try
            {
                DataSourceInfoCollection coll = new DataSourceInfoCollection();

                //Earlier local portal style using ServerConnectionInfo.xml in 
                //the instance's Manager/Applications folder
                String earlierLocalServerConfig = Path.Combine(instanceFolder,
                    "Manager", "Applications", "App_Data", "ServerConnectionInfo.xml");

                //Migrate if earlier file exist
                if (File.Exists(earlierLocalServerConfig))
                {
                    DataSourceInfoMigration dataSourceMigration = new DataSourceInfoMigration();

                    // messages is only replaced with a fresh builder on this path. When there is
                    // no older file, the returned text also contains whatever earlier calls left
                    // in the shared builder.
                    messages = new StringBuilder();
                    dataSourceMigration.OnMessage +=
                        new DataSourceInfoMigration.LogMessageEventHandler(
                        dataSourceMigration_OnMessage);

                    // Migration messages are routed to dataSourceMigration_OnMessage while this
                    // call runs. The migrated entries are added with Add, before any AddUnique
                    // call below.
                    DataSourceInfoCollection createdCollection =
                        dataSourceMigration.MigrateDataSources(earlierLocalServerConfig);
                    foreach (DataSourceInfo info in createdCollection)
                    {
                        coll.Add(info);
                    }

                    //Rename to .bak to prevent further processing
                    File.Move(earlierLocalServerConfig, earlierLocalServerConfig + ".bak");
                }

                //Newer configuration API
                String serverConfigFile = Path.Combine(instanceFolder,
                    "Manager", "App_Data", "ServerConnectionInfo.xml");

                if (File.Exists(serverConfigFile))
                {
                    // Entries already in the target file are merged in after the migrated ones,
                    // each through AddUnique.
                    DataSourceInfoCollection strays = new DataSourceInfoCollection(serverConfigFile);
                    foreach (DataSourceInfo info in strays)
                    {
                        coll.AddUnique(info);
                    }
                }

                String host = instanceHost.ToLower();
                if (!String.IsNullOrEmpty(_port) && _port != DEFAULT_HTTP_STRING_PORT)
                {
                    host = String.Format("{0}:{1}", instanceHost.ToLower(), _port);
                }
                String _internetAGS = String.Format("{0}://{1}/{2}/services", httpScheme,
                    host, _instanceName.ToLower());

                DataSourceInfo localDataSource = new DataSourceInfo(
                    _computerName.ToLower(), null, DATASOURCE_NAME_LOCAL);
                DataSourceInfo internetDataSource = new DataSourceInfo(_internetAGS,
                    null, DATASOURCE_NAME_INTERNET);
                // Read from this program's own application config. A missing key gives null from
                // ConfigurationManager.AppSettings, and that null is passed on as the endpoint.
                String builtinEndpoint = ConfigurationManager.AppSettings["ArcGISOnline_EndPoint"];
                DataSourceInfo internetEndpointDataSource = new DataSourceInfo(
                    builtinEndpoint, null, DATASOURCE_NAME_INTERNET);
                // The built-in entries are added in this order: the ArcGIS Online endpoint first,
                // then the local server by lower-cased computer name, then the public instance
                // URL.
                coll.AddUnique(internetEndpointDataSource);
                coll.AddUnique(localDataSource);
                coll.AddUnique(internetDataSource);

                //Should reside with the Manager
                String dataSourceFile =
                        Path.Combine(instanceFolder, "Manager", "App_Data", "ServerConnectionInfo.xml");

                // Overwrites the same file that was read as strays above, so the merged result
                // replaces it.
                coll.Serialize(dataSourceFile);
            }
            catch (Exception ex)
            {
                messages.AppendLine(ex.Message);
            }
            return messages.ToString();
        }

        #endregion
        #region SpecialHandles
        /// <summary>
        /// Grants the AddDirectoryAccess rights on siteFolder to the ASP.NET worker identity. That
        /// identity is host\ASPNET when the IIS major version in the registry is 5, and NT
        /// AUTHORITY\NETWORK SERVICE otherwise. Registry errors are not caught here and reach the
        /// caller, and so does a null host.
        /// </summary>
        public static bool SetAspNetPermissionOnFile(String host, String siteFolder)
        {
            bool ret = false;

            RegistryKey softwareKey = null;
            if (!host.Trim().ToLower().Equals("localhost") &&
                    !host.Trim().ToLower().Equals(Environment.MachineName.ToLower()))
            {
                // A host other than localhost or this machine's name is read through its remote
                // LocalMachine hive. Otherwise the local Registry.LocalMachine is used.
                softwareKey = RegistryKey.OpenRemoteBaseKey(Microsoft.Win32.RegistryHive.LocalMachine,
                    host);
            }
            else
            {
                softwareKey = Registry.LocalMachine;
            }

            // Stays 5 when the InetStp key is missing, which selects the ASPNET account. If the
            // key exists but MajorVersion is absent, Convert.ToInt32 of null gives 0, which
            // selects NETWORK SERVICE.
            int majorVersion = 5;
            if (softwareKey != null)
            {
                RegistryKey localKey =
                    softwareKey.OpenSubKey("SOFTWARE\\Microsoft\\InetStp", false);
                if (localKey != null)
                {
                    majorVersion = Convert.ToInt32(localKey.GetValue("MajorVersion"),
                        CultureInfo.InvariantCulture);
                    localKey.Close();
                }
                softwareKey.Close();
            }

            WebUser wu = new WebUser();
            wu.Domain = "NT AUTHORITY";
            wu.User = "NETWORK SERVICE";
            if (majorVersion == 5)
            {
                wu.Domain = host;
                wu.User = "ASPNET";
            }

            if (AddDirectoryAccess(siteFolder, wu))
            {
                ret = true;
            }

            return ret;
        }


        #endregion
        /// <summary>
        /// Handler attached in MigrateDataSourcesForManager. It appends each migration message as a
        /// line in the shared messages builder.
        /// </summary>
        public static void dataSourceMigration_OnMessage(string message)
        {
            messages.AppendLine(message);
        }

        /// <summary>
        /// When non-empty, this replaces the root folder that GetPhysicalIISRootDirectory found,
        /// unless that method fell into its exception default.
        /// </summary>
        public static String RemoteWebSiteDirectory = null;
        /// <summary>
        /// Static and shared by every caller. It is reset only when MigrateDataSourcesForManager
        /// migrates an older file, and otherwise keeps growing across calls.
        /// </summary>
        private static StringBuilder messages = new StringBuilder();
    }
}
