/// <summary>
/// Summary description for IPermissionsManager
/// </summary>
public interface IPermissionsManager
{
    /// <summary>
    /// Each permission call names a principal, a resource and an operation; Allow and Deny set a
    /// permission, and CheckPermission reads it back as a bool.
    /// </summary>
    void AllowPermission(string principal, string resource, string operation);
    void DenyPermission(string principal, string resource, string operation);
    bool CheckPermission(string principal, string resource, string operation);
    string[] GetPrincipalsWithPermissionOnResource(string resource, string operation);
    bool CheckForDescendantsWithDifferentPermissions(string principal, string resource, string operation);
    bool IsSecurityEnabled();
    /// <summary>
    /// Takes a flag, so the same call turns security off as well as on; IsSecurityEnabled reads the
    /// current setting.
    /// </summary>
    void EnableSecurity(bool enableSecurity);
}
