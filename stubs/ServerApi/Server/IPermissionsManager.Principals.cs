// Stand-in for the GIS server's IPermissionsManager (see IPermissionsManager.cs): the principals that hold a
// permission on a folder or service, from the permissions set on the object itself.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using GisServer;

namespace ESRI.ArcGIS.Server
{
    public partial interface IPermissionsManager
    {
        IEnumBSTR GetPrincipalsWithPermissionOnResource(string objectName, string permission);
    }

    public partial class ServerObjectManager : IServerObjectManager2
    {
        public IEnumBSTR GetPrincipalsWithPermissionOnResource(string objectName, string permission)
        {
            store.EnsureOnline();
            List<string> principals = new List<string>();
            foreach (Permission p in store.Permissions)
                if (p.Allowed && string.Equals(p.Object ?? "", objectName ?? "", StringComparison.OrdinalIgnoreCase))
                    principals.Add(p.Principal);
            return new EnumBSTR(principals);
        }

        public IPropertySet SystemInfo
        {
            get
            {
                store.EnsureOnline();
                return PropertySet.From(store.State.Properties);
            }
        }
    }
}
