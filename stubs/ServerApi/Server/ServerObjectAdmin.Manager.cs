// Stand-in for the GIS server's server object admin (see ServerObjectAdmin.cs): the server's properties, the
// permissions on folders and services, and switching security on or off.
using System;
using ESRI.ArcGIS.esriSystem;
using GisServer;

namespace ESRI.ArcGIS.Server
{
    public partial class ServerObjectAdmin : IServerObjectAdmin2, IPermissionsAdmin
    {
        public IPropertySet Properties
        {
            get
            {
                store.EnsureOnline();
                return PropertySet.From(store.State.Properties);
            }
            set
            {
                store.EnsureOnline();
                PropertySet properties = (PropertySet)value;
                store.UpdateState(state => state.Properties = properties.ToList());
            }
        }

        public void AllowPermission(string principal, string resource, string operation)
        {
            SetPermission(principal, resource, true);
        }

        public void DenyPermission(string principal, string resource, string operation)
        {
            SetPermission(principal, resource, false);
        }

        private void SetPermission(string principal, string resource, bool allowed)
        {
            store.EnsureOnline();
            store.UpdatePermissions(permissions =>
            {
                permissions.RemoveAll(p => string.Equals(p.Object ?? "", resource ?? "", StringComparison.OrdinalIgnoreCase) &&
                                           string.Equals(p.Principal, principal, StringComparison.OrdinalIgnoreCase));
                permissions.Add(new Permission { Object = resource ?? "", Principal = principal, Allowed = allowed });
            });
        }

        /// <summary>Security on: everyone is denied at the root, so only the principals given permissions
        /// may use the services. Off: every permission is dropped and everyone may use everything.</summary>
        private void SetSecurityEnabled(bool enabled)
        {
            store.EnsureOnline();
            store.UpdatePermissions(permissions =>
            {
                if (!enabled)
                    permissions.Clear();
                else
                    permissions.RemoveAll(p => p.Object == "" && (p.Principal == "*" || string.Equals(p.Principal, "everyone", StringComparison.OrdinalIgnoreCase)));
                permissions.Add(new Permission { Object = "", Principal = "everyone", Allowed = !enabled });
            });
        }
    }
}
