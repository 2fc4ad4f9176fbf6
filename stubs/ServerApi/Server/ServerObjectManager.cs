// Stand-in for the GIS server's server object manager (the object behind IServerObjectManager and
// IPermissionsManager), over the store: contexts on the store's services, their configuration infos, and the
// store's permissions.
using System;
using System.Runtime.InteropServices;
using GisServer;

namespace ESRI.ArcGIS.Server
{
    public partial class ServerObjectManager : IServerObjectManager, IPermissionsManager
    {
        private readonly ServerStore store;

        public ServerObjectManager(ServerStore store)
        {
            this.store = store;
        }

        /// <summary>A context on a started service; an empty name gives a context on no service.</summary>
        public IServerContext CreateServerContext(string name, string typeName)
        {
            store.EnsureOnline();
            if (!string.IsNullOrEmpty(name))
            {
                ServiceConfiguration service = ServerObjectAdmin.Find(store, name, typeName);
                if (service.Status != "Started")
                {
                    store.Log(1, 0, name + "." + typeName, "A context was asked for, but the service is not started.");
                    throw new COMException("The service is not started: " + name + "." + typeName);
                }
            }
            return new ServerContext(store, name, typeName);
        }

        public IServerObjectConfigurationInfo GetConfigurationInfo(string name, string typeName)
        {
            store.EnsureOnline();
            return new ServerObjectConfiguration(store, ServerObjectAdmin.Find(store, name, typeName));
        }

        public bool CheckPermission(string principals, string objectName, string permission)
        {
            foreach (string principal in principals.Split(','))
                if (IsAllowed(principal.Trim(), objectName ?? ""))
                    return true;
            return false;
        }

        public bool CheckForDescendentsWithDifferentPermissions(string principals, string objectName, string permission)
        {
            bool here = CheckPermission(principals, objectName, permission);
            string prefix = string.IsNullOrEmpty(objectName) ? "" : objectName + "/";
            foreach (Permission p in store.Permissions)
                if (p.Object.Length > prefix.Length && p.Object.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)
                    && CheckPermission(principals, p.Object, permission) != here)
                    return true;
            return false;
        }

        /// <summary>The permission nearest to the object decides: the object's own, then its folder's, then the
        /// root's; at each level the principal's own entry before the one for everyone.</summary>
        private bool IsAllowed(string principal, string objectName)
        {
            var permissions = store.Permissions;
            string level = objectName;
            while (true)
            {
                Permission own = permissions.Find(p => Same(p.Object, level) && Same(p.Principal, principal));
                Permission everyone = permissions.Find(p => Same(p.Object, level) && IsEveryone(p.Principal));
                if (own != null || everyone != null)
                    return (own ?? everyone).Allowed;
                if (level.Length == 0)
                    return false;
                level = ServerStore.FolderOf(level);
            }
        }

        private static bool IsEveryone(string principal)
        {
            return principal == "*" || Same(principal, "everyone");
        }

        private static bool Same(string a, string b)
        {
            return string.Equals(a ?? "", b ?? "", StringComparison.OrdinalIgnoreCase)
                || (a == "*" && Same(b, "everyone")) || (b == "*" && Same(a, "everyone"));
        }
    }
}
