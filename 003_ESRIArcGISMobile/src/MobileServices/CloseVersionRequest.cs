using System;
using System.IO;

using ESRI.ArcGIS.Mobile.Properties;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
	/// <summary>
	/// Defines the CloseVersion request.
	/// </summary>
	public class CloseVersionRequest : Request
	{
		private CloseVersionActions m_closeAction;
		private Workspace m_workspace;
		private string m_versionName;

		internal CloseVersionRequest(MobileService mobileService, 
															Workspace workspace, 
															string versionName,
															CloseVersionActions closeAction,
															Object userState)
			:
			base(mobileService, userState)
		{
			m_closeAction = closeAction;
			// A separate Workspace instance is held, so the Workspace property never returns the
			// caller's object.
			m_workspace = new Workspace(workspace); // Clone workspace
			m_versionName = versionName;
		}

		internal override byte RequestCode
		{
			get
			{
				return 5;
			}
		}

		/// <summary>
		/// Gets the request data.
		/// </summary>
		/// <param name="bw"></param>
		/// <returns></returns>
		protected override bool GetRequestData(BinaryWriter bw)
		{
			base.GetRequestData(bw);

			// Order after the header: the workspace id truncated to one byte, then the version
			// name as a length-prefixed string, then the action as one byte.
			bw.Write((Byte)m_workspace.ServerWorkspaceId);
			bw.Write(m_versionName);
			bw.Write((Byte)m_closeAction);
			
			return true;
		}

		/// <summary>
		/// Processes the response.
		/// </summary>
		/// <param name="responseData"></param>
		protected override void ProcessResponse(RequestResponse responseData)
		{
			base.ProcessResponse(responseData);

			using (BinaryReader reader = responseData.CreateCurrentReader())
			{
				// Only the first status byte is read. Values 1 and 2 both raise the
				// reconcile-and-post failure, and any other value counts as success.
				Byte code = reader.ReadByte();
				if (code == 1 || code == 2)
					throw new InvalidOperationException(Resources.InvalidOperationException_CouldNotReconcileAndPost);
			}
		}

		/// <summary>
		/// The workspace.
		/// </summary>
		public Workspace Workspace
		{
			get
			{
				return m_workspace;
			}
		}

		/// <summary>
		/// The version name.
		/// </summary>
		public String VersionName
		{
			get
			{
				return m_versionName;
			}
		}

		/// <summary>
		/// The CloseAction.
		/// </summary>
		public CloseVersionActions CloseAction
		{
			get
			{
				return m_closeAction;
			}
		}
	}
}
