/*
 * Exposes role management through the standard ASP.NET RoleProvider API by forwarding each
 * operation by name to a remote helper. Every call passes the stored virtual path and file path,
 * the method name, the arguments and their parameter types. Whatever comes back is cast to the
 * provider's return type. No role data is held locally; the instance only keeps the helper and the
 * two paths set at construction.
 */
using System;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;

public sealed class RoleHelper : RoleProvider
{
    IRemoteProvider m_helper = null;
    string m_filePath = String.Empty;
    string m_virtualPath = String.Empty;
    /// <summary>
    /// Both paths are passed unchanged to every forwarded call, so they must identify the target
    /// application before any member is used.
    /// </summary>
    public RoleHelper(string filePath, string virtualPath)
    {
        m_filePath = filePath;
        m_virtualPath = virtualPath;
        m_helper = RemoteProvider.Instance;
    }

    /// <summary>
    /// Re-fetches the shared instance when the field is null, but the forwarding members below read
    /// m_helper directly rather than through this property.
    /// </summary>
    public IRemoteProvider WebConfigHelper
    {
        get 
		{
			if(m_helper == null)
				m_helper = RemoteProvider.Instance;
			return m_helper;
		}
    }

    public override void AddUsersToRoles(string[] usernames, string[] roleNames)
    {
        m_helper.CallWebAdminHelperMethod(m_virtualPath, m_filePath, false, "AddUsersToRoles",
           new Object[] { usernames, roleNames },
           new[] { typeof(string[]), typeof(string[]) });
    }

    public override string ApplicationName
    {
        get
        {
            // Cast to string, so the remote side must return a string or null here.
            return (string)m_helper.GetWebAdminHelperProperty(m_virtualPath, m_filePath, false, "ApplicationName");
        }
        // Assignments are discarded; every read goes to the remote helper.
        set {}
    }

    public override void CreateRole(string roleName)
    {
        m_helper.CallWebAdminHelperMethod(m_virtualPath, m_filePath, false, "CreateRole",
           new Object[] { roleName},
           new[] { typeof(string)});
    }

    public override bool DeleteRole(string roleName, bool throwOnPopulatedRole)
    {
        // Unboxing a null result into bool throws NullReferenceException, so the remote side must
        // return a value for every bool member.
        return (bool)m_helper.CallWebAdminHelperMethod(m_virtualPath, m_filePath, false, "DeleteRole",
           new Object[] { roleName, throwOnPopulatedRole },
           new[] { typeof(string),typeof(bool) });
    }

    public override string[] FindUsersInRole(string roleName, string usernameToMatch)
    {
        return (string[])m_helper.CallWebAdminHelperMethod(m_virtualPath, m_filePath, false, "FindUsersInRole",
             new Object[] { roleName, usernameToMatch },
             new[] { (typeof(string)), typeof(string) });
    }

    public override string[] GetAllRoles()
    {
        // The remote method takes no arguments, so an empty argument array and a null type array
        // are sent.
        return (string[])m_helper.CallWebAdminHelperMethod(m_virtualPath, m_filePath, false, "GetAllRoles", new object[0] , null);
    }


    public override string[] GetRolesForUser(string username)
    {
        return (string[])m_helper.CallWebAdminHelperMethod(m_virtualPath, m_filePath, false, "GetRolesForUser",
             new Object[] { username },
             new[] { typeof(string)});
    }

    public override string[] GetUsersInRole(string roleName)
    {
        return (string[])m_helper.CallWebAdminHelperMethod(m_virtualPath, m_filePath, false, "GetUsersInRole",
             new Object[] { roleName },
             new[] { typeof(string) });
    }

    public override bool IsUserInRole(string username, string roleName)
    {
        return (bool)m_helper.CallWebAdminHelperMethod(m_virtualPath, m_filePath, false, "IsUserInRole",
             new Object[] { username, roleName },
             new[] { (typeof(string)), typeof(string) });
    }

    public override void RemoveUsersFromRoles(string[] usernames, string[] roleNames)
    {
        m_helper.CallWebAdminHelperMethod(m_virtualPath, m_filePath, false, "RemoveUsersFromRoles",
           new Object[] { usernames, roleNames },
           new[] { typeof(string[]), typeof(string[]) });
    }

    public override bool RoleExists(string roleName)
    {
        return (bool)m_helper.CallWebAdminHelperMethod(m_virtualPath, m_filePath, false, "RoleExists",
             new Object[] { roleName },
             new[] { (typeof(string)) });
    }
}
