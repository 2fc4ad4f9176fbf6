/*
 * Extension settings whose publish defaults add a fixed set of string-valued properties on top of
 * the base defaults, and which report that web access cannot be enabled.
 */
using System;
using System.Web;

namespace ESRI.ArcGIS.ServerManager
{
    [Serializable]
    public class KMLExtensionInfo : ExtensionInfo
    {
        public KMLExtensionInfo(string typename) : base(typename) {  }

        public override void SetPublishDefault()
        {
            // The base runs first, so any key it sets with the same name is overwritten by the
            // values below.
            base.SetPublishDefault();
            Properties["ImageSize"] = "1024";
            Properties["Composite"] = "true";
            Properties["FeatureLimit"] = "1000000";
            Properties["Dpi"] = "96";
            Properties["UseNetworkLinkControlTag"] = "false";
            Properties["MinRefreshPeriod"] = "30";
            Properties["LinkDescription"] = string.Empty;
            Properties["LinkName"] = string.Empty;
            Properties["Message"] = string.Empty;
            Properties["UseDefaultSnippets"] = "false";
            Properties["EndPointURL"] = string.Empty;
       }

        /// <summary>
        /// Returns false whatever the properties hold.
        /// </summary>
        public override bool CanEnableWebAccess
        {
            get { return false; }
        }
    }
}
