/*
 * Calls helper methods and reads helper properties by name for a web application given by virtual
 * path and app path, with the arguments passed as an object array and their types as a matching
 * Type array, position by position.
 */
using System;

public interface IRemoteProvider
{
    object CallWebAdminHelperMethod(string virtualPath, string appPath, bool isMembership, string methodName, object[] parameters, Type[] paramTypes);

    /// <summary>
    /// Returns an object array instead of a single object.
    /// </summary>
    object[] CallWebAdminHelperMethodOutParams(string virtualPath, string appPath, bool isMembership, string methodName, object[] parameters, Type[] paramTypes);

    object GetWebAdminHelperProperty(string virtualPath, string appPath, bool isMembership, string propertyName);
}
