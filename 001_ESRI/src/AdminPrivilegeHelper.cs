using System;
using System.Security.Principal;
using WindowsHost.DirectoryServices;
using System.Web.Security;

/// <summary>
/// This class has methods for querying whether the user account has local administrator privileges or not.
/// Due to the IIS Metabase not being accessible and there being no COM library support to query local computer name information,
/// we have to use ADSI for this. Otherwise, we would have to host the SMTask service on the IIS server which is not good.
/// </summary>
public abstract class AdminPrivilegeHelper
{
    /// <summary>
    /// Checks to see if the current user is a member of the local administrator group or not.
    /// </summary>
    /// <returns>True if the user belongs to the local computer administrator group. Otherwise, False.</returns>
    public static bool IsUserInBuildInAdminGroup()
    {
        // isAdmin stays false on every failure path: no logged-in user, a failed logon or any
        // exception. Callers cannot tell these cases apart from a user who is not an
        // administrator.
        bool isAdmin = false;
        IntPtr winToken = IntPtr.Zero;
        
        try
        {
            //get the user logged in
            MembershipUser user = Membership.GetUser();
            if (user != null)
            {
                // The provider user key is parsed into an Identity that carries user name, domain
                // and password. These are used to log on as that Windows account.
                string strProviderUserKey = user.ProviderUserKey.ToString();
                ESRI.ArcGIS.ADF.Identity idUser = ESRI.ArcGIS.ADF.Identity.FromString(strProviderUserKey);

                bool logonSuccess;
                winToken = WindowsTokenProvider.GetWindowsTokenForUser(idUser.UserName, idUser.Domain, idUser.Password, out logonSuccess);
                // A principal is built only when the logon succeeded.
                if (logonSuccess)
                {
                    WindowsIdentity winIdentity = new WindowsIdentity(winToken);

                    WindowsPrincipal p = new WindowsPrincipal(winIdentity);
                    isAdmin = p.IsInRole(WindowsBuiltInRole.Administrator);
                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("Unable to determine if user was in local admin group" + ex.Message);
        }
        finally
        {
            // This runs on every path. winToken is still IntPtr.Zero if there was no user or the
            // token call threw before assigning it.
            WindowsTokenProvider.ReleaseWindowsToken(winToken);
        }
        return isAdmin;
    }

    /// <summary>
    /// Checks the ability of the machine the Web Service hosted on to query the specified IIS server via Active Directory.
    /// </summary>
    /// <param name="server">The IIS server name</param>
    /// <returns>True if we can query the IIS server via Active Directory. Otherwise, False.</returns>
    public static bool CanUserQueryIISServerViaActiveDirectory(string server)
    {
        bool hasAccess = false;
        try
        {
            DirectoryEntry localServer = new DirectoryEntry(string.Format("IIS://{0}/W3SVC", server));
            if (localServer == null)
                return false;

            // Reading AppRoot is the step that proves access. Any failure here, including an empty
            // value collection, is caught and returns false.
            string appRoot = (string)localServer.Properties["AppRoot"][0];

            hasAccess = true;
        }
        catch (Exception ex)
        {
            string strError = "Exception when querying ADSI for IIS " + ex.Message + "\r\n" + ex.StackTrace;
            Console.WriteLine(strError);
            // Failures go to both the console and the Windows event log under the "ArcGIS Server
            // Manager" source.
            System.Diagnostics.EventLog.WriteEntry("ArcGIS Server Manager", strError, System.Diagnostics.EventLogEntryType.Error);
        }
        return hasAccess;
    }
}
