// Stand-in for the maker's ServicesBrowser: a dialog that lists a web application's data sources and lets the user
// pick one of their services. Rendered plainly (its title and the data sources); the pick comes back as a callback
// "datasource=<index>&resource=<resource definition>&type=<ResourceType>&name=<display name>" (or "cancel=true"),
// which raises ServicePicked (or ServicePickCancelled). The maker's browsing tree of a data source is not part of it.
using System;
using System.Collections.Specialized;
using System.Web.UI;
using ESRI.ArcGIS.ADF.Web.DataSources;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public class ServicesBrowser : CompositeControl
    {
        public delegate void OnDataSourceAdd(CompositeControl sender, DataSourceInfo dsi);
        public delegate void OnDataSourceRemove(CompositeControl sender, DataSourceInfo dsi);
        public delegate void OnServicePicked(CompositeControl sender, ResourceInfo resourceInfo, string resourceName, DataSourceInfo dataSourceInfo);
        public delegate void OnServicePickCancelled(CompositeControl sender, EventArgs args);
        public delegate void OnFilterServices(CompositeControl sender, ref TreeViewPlusNode root);
        public delegate void OnDataSourceListReset(CompositeControl sender, out DataSourceInfoCollection args);

        public event OnDataSourceAdd DataSourceAdd;
        public event OnDataSourceRemove DataSourceRemove;
        public event OnServicePicked ServicePicked;
        public event OnServicePickCancelled ServicePickCancelled;
        public event OnFilterServices FilterServices;
        public event OnDataSourceListReset DataSourceListReset;

        public DataSourceInfoCollection DataSources { get; set; }
        public bool ArcGISServerOnly { get; set; }
        public bool ArcGISServerInternetOnly { get; set; }
        public bool Include_OGC_WMS_DataSources { get; set; }
        public ResourceType[] ResourceTypes { get; set; }
        public string TitleText { get; set; }

        public override void RaiseCallbackEvent(string eventArgument)
        {
            base.RaiseCallbackEvent(eventArgument);
            NameValueCollection arguments = CallbackUtility.ParseStringIntoNameValueCollection(eventArgument);
            if (arguments["cancel"] != null)
            {
                if (ServicePickCancelled != null)
                    ServicePickCancelled(this, EventArgs.Empty);
                return;
            }
            int index;
            if (DataSources == null || !int.TryParse(arguments["datasource"], out index) || index < 0 || index >= DataSources.Count)
                return;
            ResourceType type = (ResourceType)Enum.Parse(typeof(ResourceType), arguments["type"] ?? ResourceType.MapServer.ToString());
            if (ServicePicked != null)
                ServicePicked(this, new ResourceInfo(arguments["resource"], type), arguments["name"], DataSources[index]);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write(TitleText);
            if (DataSources == null)
                return;
            writer.RenderBeginTag(HtmlTextWriterTag.Ul);
            foreach (DataSourceInfo source in DataSources)
            {
                writer.RenderBeginTag(HtmlTextWriterTag.Li);
                writer.WriteEncodedText(source.DataSourceType + ": " + source.DataSourceDefinition);
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
        }
    }
}
