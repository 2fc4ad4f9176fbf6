/*
 * Calls membership and role provider operations for another web application. Using reflection, it
 * reaches a helper type found by name and invokes that type's nonpublic methods. The helper
 * instance is created inside an ASP.NET application domain that is hosted for the target's virtual
 * path and physical path. All three public methods follow the same path: get the helper, choose
 * the membership or role variant of a helper method by name, look it up, invoke it, and convert
 * any failure into an exception. If the helper or the method cannot be obtained, they return null
 * or an empty array instead of throwing. Callers get the single shared instance through Instance.
 */
using System;
using System.Reflection;
using System.Web;
using System.Web.Configuration;
using System.Web.Hosting;
using System.Web.Util;
using System.Web.Management;
using System.Security.Principal;
using System.Configuration.Provider;
using System.Globalization;

/// <summary>
/// Calling private methods using Reflection
/// </summary>
internal class RemoteProvider : IRemoteProvider
{
    #region Singleton
    private RemoteProvider()
    {
    }

    private static RemoteProvider _remoteProvider = null;

    /// <summary>
    /// The instance is created on the first read and reused afterwards; the private constructor
    /// leaves this as the only way to get one.
    /// </summary>
    public static IRemoteProvider Instance
    {
        get
        {
            if (_remoteProvider == null)
                _remoteProvider = new RemoteProvider();

            return _remoteProvider;
        }
    }
    #endregion

    #region IRemoteProvider Members

    /// <summary>
    /// Returns the first element of the helper's object-array result, or null when the helper, the
    /// method or the result is missing.
    /// </summary>
    public Object CallWebAdminHelperMethod(string virtualPath, string appPath, bool isMembership, string methodName, 
        object[] parameters, Type[] paramTypes)
    {
        object retObj = null;
        object wahInstance = GetConfigurationHelper(virtualPath, appPath);

        if (wahInstance == null)
            return retObj;

        string strConfigurationType = string.Empty;

        if (isMembership)
            strConfigurationType = "CallMembershipProviderMethod";          
        else
            strConfigurationType = "CallRoleProviderMethod";            
        System.Type webAdminConfigurationHelperType = Type.GetType(AssemblyVersionString);

        BindingFlags BindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        MethodInfo helperMethodInfo = webAdminConfigurationHelperType.GetMethod(strConfigurationType, BindingFlags);

        if (helperMethodInfo == null)
            return retObj;

        // The helper takes three arguments, so the caller's parameters array and type array each
        // travel as one argument.
        object[] reflectedParams = new object[] { methodName, parameters, paramTypes };
        try
        {
            object[] res = (object[])helperMethodInfo.Invoke(wahInstance, reflectedParams);
            if (res != null)
            {
                retObj = res[0];
            }
        }
        catch (Exception e)
        {
            // Invoke wraps the helper's exception in a TargetInvocationException. The innermost of
            // up to two inner levels is rethrown as it is, so callers can catch the original
            // exception type.
            if (e.InnerException != null)
            {
                if (e.InnerException.InnerException != null)
                {
                    throw e.InnerException.InnerException;
                }
                else
                {
                    throw e.InnerException;
                }
            }
            else
            {
                throw new Exception(e.Message);
            }
        }
        return retObj;

    }// CallWebAdminHelperMethod()


    /// <summary>
    /// Returns the helper's whole result array, so callers can read values placed after the first
    /// one. An empty array, not null, means nothing was obtained.
    /// </summary>
    public Object[] CallWebAdminHelperMethodOutParams(string virtualPath, string appPath, bool isMembership, string methodName,
        object[] parameters, Type[] paramTypes)
    {
        object[] retObj = new object[0];
        object wahInstance = GetConfigurationHelper(virtualPath, appPath);

        if (wahInstance == null)
            return retObj;

        string strConfigurationType = string.Empty;

        if (isMembership)
            strConfigurationType = "CallMembershipProviderMethod";
        else
            strConfigurationType = "CallRoleProviderMethod";
        System.Type webAdminConfigurationHelperType = Type.GetType(AssemblyVersionString);

        BindingFlags BindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        MethodInfo helperMethodInfo = webAdminConfigurationHelperType.GetMethod(strConfigurationType, BindingFlags);

        if (helperMethodInfo == null)
            return retObj;

        object[] reflectedParams = new object[] { methodName, parameters, paramTypes };
        try
        {
            object[] res = (object[])helperMethodInfo.Invoke(wahInstance, reflectedParams);
            if (res != null)
                retObj = res;
        }
        catch (Exception e)
        {
            // Unlike CallWebAdminHelperMethod, this keeps only the message in a plain Exception,
            // so callers cannot tell failures apart by type.
            if (e.InnerException != null)
            {
                if (e.InnerException.InnerException != null)
                {
                    throw new Exception(e.InnerException.InnerException.Message);
                }
                else
                {
                    throw new Exception(e.InnerException.Message);
                }
            }
            else
            {
                throw new Exception(e.Message);
            }
        }
        return retObj;

    }// CallWebAdminHelperMethodOutParams()


    /// <summary>
    /// The property helpers take only the property name, and their result is returned unchanged,
    /// without the array unpacking the method calls use.
    /// </summary>
    public Object GetWebAdminHelperProperty(string virtualPath, string appPath, bool isMembership, string propertyName)
    {
        object retObj = null;
        object wahInstance = GetConfigurationHelper(virtualPath, appPath);

        if (wahInstance == null)
            return retObj;

        string strConfigurationType = string.Empty;

        if (isMembership)
            strConfigurationType = "GetMembershipProviderProperty";
        else
            strConfigurationType = "GetRoleProviderProperty";
        System.Type webAdminConfigurationHelperType = Type.GetType(AssemblyVersionString);

        BindingFlags BindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        MethodInfo helperMethodInfo = webAdminConfigurationHelperType.GetMethod(strConfigurationType, BindingFlags);

        if (helperMethodInfo == null)
            return retObj;

        object[] reflectedParams = new object[] { propertyName };
        try
        {
            retObj = helperMethodInfo.Invoke(wahInstance, reflectedParams);
           
        }
        catch (Exception e)
        {
            if (e.InnerException != null)
            {
                if (e.InnerException.InnerException != null)
                {
                    throw new Exception(e.InnerException.InnerException.Message);
                }
                else
                {
                    throw new Exception(e.InnerException.Message);
                }
            }
            else
            {
                throw new Exception(e.Message);
            }
        }
        return retObj;

    }// GetWebAdminHelperProperty()

    #endregion    

    #region Private Methods

  
    /// <summary>
    /// The name gives a type and an assembly but no version, so Type.GetType loads that assembly by
    /// its simple name.
    /// </summary>
    private string AssemblyVersionString
    {
        get
        {
            // The helper is found by name. Mono's System.Web has none, so the stand-in's assembly holds it.
            return "System.Web.Administration.WebAdminConfigurationHelper, WebAdministration";
        }
    }// AssemblyVersionString


    private object GetConfigurationHelper(String virtualPath, String filePath)
    {
        string _virPath = virtualPath;
        string _filePath = filePath;
        string _appID = string.Empty;
        string strAssemblyVersion = AssemblyVersionString;
        System.Type webAdminConfigurationHelperType = Type.GetType(strAssemblyVersion);


        // Hashing the two paths and formatting the hash as lowercase hex gives one application ID
        // per virtual and physical path pair. Within a process, repeated calls for the same pair
        // therefore reach the same hosted application.
        string appMgrAppId = (virtualPath + filePath).GetHashCode().ToString("x", CultureInfo.InvariantCulture);

        // Mono's application host reads no web.config for an application path that ends with "/".
        string hostVirtualPath = virtualPath.Length > 1 ? virtualPath.TrimEnd('/') : virtualPath;
        // A virtual path of "/app/" is passed as "/app", while "/" stays "/". With failIfExists
        // false, a helper that already exists in that application is returned rather than causing
        // an error; with throwOnError true, a failure to create the application throws.
        object wahInstance = ApplicationManager.GetApplicationManager().CreateObject(appMgrAppId, webAdminConfigurationHelperType, hostVirtualPath, filePath, false, true);

        return wahInstance;       
    }
    #endregion
}
