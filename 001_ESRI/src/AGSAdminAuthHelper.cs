using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.Connection;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.Server;
using System.IO;
using System.Collections;
using WindowsHost.DirectoryServices;
using ESRI.ArcGIS.ADF.Connection.AGS;

/// <summary>
/// Class used by the server to authenticate the incoming user.
/// </summary>
public class AGSAdminAuthHelper
{
    /// <summary>
    /// Given a user name and domain, make sure the user is in the agsadmin
    /// group of the specified host.
    /// </summary>
    /// <param name="username">Name of the user to check.</param>
    /// <param name="host">Host whose agsadmin group is to be examined.</param>
    /// <param name="domain">Domain the user must belong to.</param>
    /// <param name="password">PAssword for the user.</param>
    public static bool IsUserIn_agsadmin_Group(string username, string domain, string password, string host)
    {
        bool bAuthenticated = false;

        // Active Directory Services
        //  http://msdn.microsoft.com/en-us/library/aa746475.aspx
        // Getting Group members.
        //  http://support.microsoft.com/?scid=kb%3Ben-us%3B287632&x=11&y=24
        DirectoryEntry root;

        // Only a host that matches this machine's name or "localhost" (case-insensitively) is
        // checked by reading its local agsadmin group. Any other host is checked by logging on to
        // its SOM as the user. The password is used only on that remote path.
        if (string.Compare(host, System.Environment.MachineName, true) == 0 || string.Compare(host, "localhost", true) == 0)
        {
            // The WinNT provider path names the agsadmin group on the host, and the ",group"
            // suffix binds it as a group object.
            root = new DirectoryEntry(string.Format("WinNT://{0}/agsadmin,group", host));
            bAuthenticated = IsUserInGroup(root, username);
        }
        else
        {
            bAuthenticated = IsValidUserOnSOMHost(host, username, password, domain);
        }
        return bAuthenticated;
    }

    /// <summary>
    /// If the user is not local, impersonate the user at the given host name,
    /// and then see if they can connect to the SOM as that user.  If they can,
    /// then this means that they are in the agsadmin group at the given host.
    /// </summary>
    /// <returns>True if the user identified by the user/password/domain
    /// is in the agsadmin group at the given host.</returns>
    private static bool IsValidUserOnSOMHost(string host, string user, string password, string domain)
    {
        Impersonation impersonator = new Impersonation();
        bool bResult = false;
        AGSServerConnection impersonateConnection = new AGSServerConnection();
        impersonateConnection.Host = host;
        try
        {
            //Impersonate
            impersonator.Impersonate(user, password, domain);
            // If impersonation did not take effect, no connection is tried and the result stays
            // false.
            if (impersonator.IsImpersonating)
            {
                // The connect runs under the impersonated identity, so getting through here is
                // what counts as membership.
                impersonateConnection.Connect(true); //With Authentication
                bResult = true;   //Yey we are into the agsadmin group
            }
        }
        catch (System.UnauthorizedAccessException)
        {
            System.Console.WriteLine("Unable to access SOM");
            bResult = false;
        }
        catch (Exception ex)
        {
            System.Console.WriteLine("Unable to access SOM " + ex.Message + "\r\n" + ex.StackTrace);
            //bug NIM035002:  once the user has logged on, its not a credential related issue.  Errors other than credential errors should be considered success.
            bResult = impersonator.IsImpersonating;
        }
        finally
        {
            if (impersonateConnection != null)
                impersonateConnection.Dispose();
            // Undo only while impersonating, so a failed Impersonate call leaves nothing to
            // revert.
            if (impersonator != null && impersonator.IsImpersonating)
                impersonator.UndoImpersonation();
        }

        return bResult;
    }

    /// <summary>
    /// Recursively examine the passed in DirectoryEntry to determine
    /// if a user with the specified name is in the group, and also
    /// all of the subgroup.
    /// </summary>
    /// <param name="group">DirectoryEntry object to look into.</param>
    /// <param name="user">Name of the user to look for.</param>
    private static bool IsUserInGroup(DirectoryEntry group, string user)
    {
        bool bFound = false;
        if (group != null)
        {
            try
            {
                // The ADSI "members" call returns native member objects, and each one is wrapped
                // in a DirectoryEntry below.
                object members = group.Invoke("members", null);
                foreach (object member in (IEnumerable)members)
                {
                    DirectoryEntry childDir = new DirectoryEntry(member);
                    if (childDir != null)
                    {
                        // Class names are compared case-sensitively against "User" and "Group",
                        // and members of any other class are skipped. The user name itself is
                        // compared case-insensitively.
                        if (string.Compare(childDir.SchemaClassName, "User") == 0)
                        {
                            //we found a user
                            if (string.Compare(childDir.Name, user, true) == 0)
                            {
                                bFound = true;
                                break;
                            }
                        }
                        else if (string.Compare(childDir.SchemaClassName, "Group") == 0)
                        {
                            // The nested group is bound again by its path and searched the same
                            // way, so membership through any depth of groups counts.
                            DirectoryEntry childDir1 = new DirectoryEntry(childDir.Path);
                            bFound = IsUserInGroup(childDir1, user);
                            if (bFound)
                            {
                                break;
                            }
                        } //else ignore this user, and go onto the next one in the group 
                    }
                }
            }
            catch (System.Exception ex)
            {
                // bFound is only true just before a break, so an exception here always reports the
                // user as not found.
                System.Console.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
            }
        }
        return bFound;
    }
}
