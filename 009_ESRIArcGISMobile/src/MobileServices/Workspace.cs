using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// A geodatabase workspace of the server that editable layers belong to, as stored in the
    /// cache: its name, the version its layers use and its connection properties. A workspace is
    /// versioned when the cache gives it a version name.
    /// </summary>
    public class Workspace : IComparable<Workspace>
    {
        private readonly int m_serverWorkspaceId;
        private readonly string m_name;
        private readonly string m_defaultVersionName;
        private string m_versionName;
        private readonly Dictionary<string, string> m_connectionProperties = new Dictionary<string, string>();

        internal Workspace(MobileService mobileService, int serverWorkspaceId)
        {
            m_serverWorkspaceId = serverWorkspaceId;
            IntPtr handle = MobileCoreApi.MobileServiceCache_GetWorkspace(mobileService.NativeHandle, serverWorkspaceId);
            if (handle == IntPtr.Zero)
                return;
            m_name = MobileCoreApi.Workspace_GetName(handle);
            m_defaultVersionName = MobileCoreApi.Workspace_GetVersionName(handle);
            m_versionName = m_defaultVersionName;
            int count = MobileCoreApi.Workspace_GetPropertyCount(handle);
            for (int i = 0; i < count; i++)
                m_connectionProperties[MobileCoreApi.Workspace_GetPropertyName(handle, i)] = MobileCoreApi.Workspace_GetPropertyValue(handle, i);
        }

        /// <summary>A copy of the workspace, for requests that keep it after the layer changes.</summary>
        internal Workspace(Workspace workspace)
        {
            m_serverWorkspaceId = workspace.m_serverWorkspaceId;
            m_name = workspace.m_name;
            m_defaultVersionName = workspace.m_defaultVersionName;
            m_versionName = workspace.m_versionName;
            m_connectionProperties = new Dictionary<string, string>(workspace.m_connectionProperties);
        }

		#region Public Properties
        public string Name
        {
            get { return m_name; }
        }

        public string VersionName
        {
            get { return m_versionName; }
            // Only this assembly changes the version; callers can only read it.
            internal set { m_versionName = value; }
        }

		/// <summary>
		/// VersionName is meaningful only for a versioned workspace.
		/// </summary>
		public bool Versioned
		{
			get { return !string.IsNullOrEmpty(m_defaultVersionName); }
		}

		public IDictionary<string, string> ConnectionProperties
		{
			get { return m_connectionProperties; }
		}
		#endregion Public Properties

        /// <summary>The id the server gives the workspace; requests send it as a byte.</summary>
        internal int ServerWorkspaceId
        {
            get { return m_serverWorkspaceId; }
        }

        /// <summary>The version the layers used when they were downloaded.</summary>
        internal string DefaultVersionName
        {
            get { return m_defaultVersionName; }
        }

        /// <summary>Orders workspaces by name.</summary>
        public int CompareTo(Workspace other)
        {
            if (other == null)
                return 1;
            return string.Compare(m_name, other.m_name, StringComparison.Ordinal);
        }
    }
}
