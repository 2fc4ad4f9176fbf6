/*
 * Exposes ArcGIS Server permission management over two COM objects. The admin object held by the
 * base class grants and denies permissions and toggles security, while the server object manager
 * checks permissions and lists principals. Each call casts the stored object to the interface it
 * needs at the moment of use, so neither interface is checked at construction. Dispose releases
 * the server object manager and clears the field.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Server;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>
    /// This class provides access to all the APIs that allow database administrator to manage
    /// the secure config stored in an ArcGIS Server.
    /// </summary>
    internal class PermissionsManager : ServerManagerBase, IPermissionsManager
    {
        #region Private variables

        /// <summary>
        /// Set only by the constructor and cleared by Dispose, so calls that read it after Dispose
        /// fail on a null reference.
        /// </summary>
        protected IServerObjectManager2 _svrManager = null;

        #endregion

        #region Constructor

        public PermissionsManager(IServerObjectAdmin2 svrAdmin, IServerObjectManager2 svrManager)
        {
            _svrAdmin = svrAdmin;
            _svrManager = svrManager;
        }

        #endregion

        #region IPermissionsManager Members

        public void AllowPermission(string principal, string resource, string operation)
        {
            // A direct cast, so an admin object lacking IPermissionsAdmin throws
            // InvalidCastException instead of silently doing nothing.
            IPermissionsAdmin perAdmin = (IPermissionsAdmin)_svrAdmin;
            perAdmin.AllowPermission(principal, resource, operation);
        }

        public void DenyPermission(string principal, string resource, string operation)
        {
            IPermissionsAdmin perAdmin = (IPermissionsAdmin)_svrAdmin;
            perAdmin.DenyPermission(principal, resource, operation);
        }

        public bool CheckPermission(string principal, string resource, string operation)
        {
            ESRI.ArcGIS.Server.IPermissionsManager perManager = (ESRI.ArcGIS.Server.IPermissionsManager)_svrManager;
            return perManager.CheckPermission(principal, resource, operation);       }

        public string[] GetPrincipalsWithPermissionOnResource(string resource, string operation)
        {
            // Public wrapper; the enumeration-to-array work lives in GetPrincipals.
            return GetPrincipals(resource, operation);
        }

        public bool CheckForDescendantsWithDifferentPermissions(string principal, string resource, string operation)
        {
            ESRI.ArcGIS.Server.IPermissionsManager perManager = (ESRI.ArcGIS.Server.IPermissionsManager)_svrManager;
            return perManager.CheckForDescendentsWithDifferentPermissions(principal, resource, operation);
        }

        public bool IsSecurityEnabled()
        {
            // IServerObjectAdmin4 is optional: an admin object without it reports security as
            // disabled here and makes EnableSecurity a no-op.
            IServerObjectAdmin4 svrAdmin4 = _svrAdmin as IServerObjectAdmin4;
            if (svrAdmin4 == null)
                return false;

            return svrAdmin4.IsSecurityEnabled;
        }

        public void EnableSecurity(bool enableSecurity)
        {
            IServerObjectAdmin4 svrAdmin4 = _svrAdmin as IServerObjectAdmin4;
            if (svrAdmin4 == null)
                return;
            svrAdmin4.IsSecurityEnabled = enableSecurity;
        }
        #endregion

        #region Private methods

        private string[] GetPrincipals(string resource, string operation)
        {
            ESRI.ArcGIS.Server.IPermissionsManager perManager = (ESRI.ArcGIS.Server.IPermissionsManager)_svrManager;
            IEnumBSTR principalEnum = perManager.GetPrincipalsWithPermissionOnResource(resource, operation);

            List<string> principalList = new List<string>();

            string principal;
            // Next returns null once the enumeration is exhausted, so a resource with no matching
            // principals yields an empty array rather than null.
            while ((principal = principalEnum.Next()) != null)
            {
                principalList.Add(principal);
            }

            string[] principals = new string[principalList.Count];
            principalList.CopyTo(principals);
            return principals;
        }

        #endregion

        #region IDispose Members

        public override void Dispose()
        {
            if (_svrManager != null)
            {
                ReleaseComObject(_svrManager);
                // Clearing the field keeps a second Dispose from releasing the same COM object
                // again.
                _svrManager = null;
            }
        }

        #endregion
    }
}
