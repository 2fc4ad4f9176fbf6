using System.Collections.Generic;
using ESRI.ArcGIS.Mobile.Geodatabase;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    public class Workspace
    {
		#region Public Properties

        public string Name
        {
            get
            {
                return null;
            }
        }

        public string VersionName
        {
            get
            {
                return null;
            }
            // Only this assembly changes the version; callers can only read it.
            internal set
            { }
        }
		
		/// <summary>
		/// VersionName is meaningful only for a versioned workspace.
		/// </summary>
		public bool Versioned
		{
			get
			{
				return false;
			}

		}

		public IDictionary<string, string> ConnectionProperties
		{
			get
			{
				return null;
			}
		}

		#endregion Public Properties
    }
}
