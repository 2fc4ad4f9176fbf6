using System;
using ESRI.ArcGIS.Mobile.Geometries;
using System.IO;
using ESRI.ArcGIS.Mobile;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// The <see cref="ESRI.ArcGIS.Mobile.MobileServices.CreateVersionRequest"/> request  is used
    /// to create and register a new Mobile Version.
    /// </summary>
    public class CreateVersionRequest : Request
    {
        private Workspace m_workspace;
        private string m_versionName;

        internal CreateVersionRequest(MobileService mobileService, Workspace workspace, string versionName,
            object userState)
            : base(mobileService, userState)
        {
            // The request keeps its own Workspace instance, built from the argument.
            this.m_workspace = new Workspace(workspace);
            this.m_versionName = versionName;
        }
        internal override byte RequestCode
        {
            get { return (byte)RequestType.CreateVersion; }
        }
        /// <summary>
        /// After the header come the workspace id as one byte, then the workspace's version name,
        /// then the new name. A null name makes Write throw, and Execute reports that as a failed
        /// completion.
        /// </summary>
        protected override bool GetRequestData(BinaryWriter bw)
        {
            base.GetRequestData(bw);
            // Ids must fit in 0–255, because the cast keeps only the low 8 bits, so 300 is sent as
            // 44.
            bw.Write((Byte)this.m_workspace.ServerWorkspaceId);
            bw.Write(this.m_workspace.VersionName);
            bw.Write(m_versionName);
            return true;
        }
        /// <summary>
        /// Gets the mobile version name that will request will operate on.
        /// </summary>
        public string VersionName
        {
            get { return m_versionName; }
        }
        /// <summary>
        /// Gets the <see cref="T:ESRI.ArcGIS.Mobile.MobileServices.Workspace"/> that will be used to create
        /// mobile version.
        /// </summary>
        public Workspace Workspace
        {
            get { return m_workspace; }
        }
    }

}
