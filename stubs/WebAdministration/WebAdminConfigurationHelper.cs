// Stand-in for the framework's web administration helper (System.Web.Administration.WebAdminConfigurationHelper),
// which Mono's System.Web does not have. The manager creates it inside another web application (its own
// application domain, through the ApplicationManager), where it calls that application's membership or role
// provider by method name, as its web.config sets them up.
using System;
using System.Reflection;
using System.Web.Hosting;
using System.Web.Security;

namespace System.Web.Administration
{
    public sealed class WebAdminConfigurationHelper : MarshalByRefObject, IRegisteredObject
    {
        public WebAdminConfigurationHelper()
        {
            HostingEnvironment.RegisterObject(this);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Stop(bool immediate)
        {
            HostingEnvironment.UnregisterObject(this);
        }

        /// <summary>Calls a method of the default membership provider: the result first, then the arguments as the
        /// call left them (so that out parameters come back).</summary>
        public object[] CallMembershipProviderMethod(string methodName, object[] parameters, Type[] paramTypes)
        {
            return Call(Membership.Provider, methodName, parameters, paramTypes);
        }

        public object[] CallRoleProviderMethod(string methodName, object[] parameters, Type[] paramTypes)
        {
            return Call(Roles.Provider, methodName, parameters, paramTypes);
        }

        public object GetMembershipProviderProperty(string propertyName)
        {
            return Membership.Provider.GetType().GetProperty(propertyName).GetValue(Membership.Provider, null);
        }

        public object GetRoleProviderProperty(string propertyName)
        {
            return Roles.Provider.GetType().GetProperty(propertyName).GetValue(Roles.Provider, null);
        }

        private static object[] Call(object provider, string methodName, object[] parameters, Type[] paramTypes)
        {
            parameters = parameters ?? new object[0];
            MethodInfo method = paramTypes == null ? provider.GetType().GetMethod(methodName, Type.EmptyTypes)
                : provider.GetType().GetMethod(methodName, paramTypes);
            if (method == null)
                throw new MissingMethodException(provider.GetType().FullName, methodName);
            object result = method.Invoke(provider, parameters);
            object[] values = new object[parameters.Length + 1];
            values[0] = result;
            parameters.CopyTo(values, 1);
            return values;
        }
    }
}
