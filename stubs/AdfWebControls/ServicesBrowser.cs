// Stand-in for the maker's ServicesBrowser: lists a web application's data sources (the GIS server's: "ArcGIS Server
// Local", a host; "ArcGIS Server Internet", a services URL), adds and removes them, and browses a data source's
// services (from the server's catalog) to pick one. Its callbacks ("EventArg=..." and values):
//   add&type=&definition=&user=&password=&domain=   a new data source (DataSourceAdd; the list is read again)
//   remove&index=                                   removes a data source (DataSourceRemove)
//   services&index=                                 lists the data source's services of the asked resource types
//   pick&index=&service=&type=                      picks a service (ServicePicked with its resource; type=Folder
//                                                   picks the service itself, the folder of its data frames)
//   cancel                                          closes the browser (ServicePickCancelled)
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF.Web.DataSources;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public class ServicesBrowser : CompositeControl
    {
        public delegate void OnDataSourceAdd(CompositeControl sender, DataSourceInfo dataSource);
        public delegate void OnDataSourceRemove(CompositeControl sender, DataSourceInfo dataSource);
        public delegate void OnServicePicked(CompositeControl sender, ResourceInfo resourceInfo, string resourceName, DataSourceInfo dataSourceInfo);
        public delegate void OnServicePickCancelled(CompositeControl sender, EventArgs args);
        public delegate void OnFilterServices(CompositeControl sender, ref TreeViewPlusNode root);
        public delegate void OnDataSourceListReset(CompositeControl sender, out DataSourceInfoCollection dataSources);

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
        /// <summary>The browser's title (HTML).</summary>
        public string TitleText { get; set; }

        /// <summary>The data sources the browser shows: only the GIS server's on the Internet, or only the GIS server's,
        /// or all but OGC (WMS) ones unless asked for.</summary>
        private List<DataSourceInfo> Shown
        {
            get
            {
                List<DataSourceInfo> shown = new List<DataSourceInfo>();
                foreach (DataSourceInfo source in DataSources ?? new DataSourceInfoCollection())
                {
                    string type = source.DataSourceType ?? "";
                    if ((ArcGISServerInternetOnly && type != "ArcGIS Server Internet") || (ArcGISServerOnly && !type.StartsWith("ArcGIS Server"))
                        || (!Include_OGC_WMS_DataSources && type.Contains("WMS")))
                        continue;
                    shown.Add(source);
                }
                return shown;
            }
        }

        public override void RaiseCallbackEvent(string eventArgument)
        {
            base.RaiseCallbackEvent(eventArgument);
            NameValueCollection values = CallbackUtility.ParseStringIntoNameValueCollection(eventArgument);
            List<DataSourceInfo> shown = Shown;
            int index;
            DataSourceInfo source = int.TryParse(values["index"], out index) && index >= 0 && index < shown.Count ? shown[index] : null;
            switch (values["EventArg"])
            {
                case "add":
                    ESRI.ArcGIS.ADF.Identity identity = string.IsNullOrEmpty(values["user"]) ? null : new ESRI.ArcGIS.ADF.Identity(values["user"], values["password"], values["domain"]);
                    if (DataSourceAdd != null)
                        DataSourceAdd(this, new DataSourceInfo(values["definition"], identity, values["type"]));
                    ResetList();
                    break;
                case "remove":
                    if (source != null && DataSourceRemove != null)
                        DataSourceRemove(this, source);
                    ResetList();
                    break;
                case "services":
                    if (source != null)
                        CallbackResults.Add(CallbackResult.CreateSetInnerContent(ClientID + "_services", ServicesHtml(index, source)));
                    break;
                case "pick":
                    ResourceType type;
                    if (source != null && ServicePicked != null && values["type"] == ResourceType.Folder.ToString())
                        ServicePicked(this, new ResourceInfo(values["service"], ResourceType.Folder), NameOf(values["service"]), source);
                    else if (source != null && ServicePicked != null && TryResourceTypeOf(values["type"], out type))
                        ServicePicked(this, new ResourceInfo(IsMapType(type) ? "(default)@" + values["service"] : values["service"], type), NameOf(values["service"]), source);
                    break;
                case "cancel":
                    if (ServicePickCancelled != null)
                        ServicePickCancelled(this, EventArgs.Empty);
                    break;
            }
        }

        private void ResetList()
        {
            DataSourceInfoCollection sources = DataSources;
            if (DataSourceListReset != null)
                DataSourceListReset(this, out sources);
            DataSources = sources;
            CallbackResults.Add(CallbackResult.CreateSetInnerContent(ClientID + "_sources", SourcesHtml()));
        }

        private static string NameOf(string service)
        {
            return service.Substring(service.LastIndexOf('/') + 1);
        }

        private static bool IsMapType(ResourceType type)
        {
            return type == ResourceType.MapResource || type == ResourceType.MapServer;
        }

        /// <summary>The browser's resource type (of those asked for) of a server's service type.</summary>
        private bool TryResourceTypeOf(string serviceType, out ResourceType type)
        {
            foreach (ResourceType asked in ResourceTypes ?? new ResourceType[0])
            {
                type = asked;
                string served = asked == ResourceType.MapResource ? "MapServer" : asked == ResourceType.Geocode ? "GeocodeServer"
                    : asked == ResourceType.Geoprocessing ? "GPServer" : asked == ResourceType.NetworkAnalystServer ? "NAServer" : asked.ToString();
                if (served == serviceType)
                    return true;
            }
            type = ResourceType.MapResource;
            return false;
        }

        /// <summary>The data source's services of the asked types (from the server's catalog), as a tree.</summary>
        private TreeViewPlusNode Services(DataSourceInfo source)
        {
            // The data source's node holds the data source; each service's node, the service (the folder of its data frames).
            TreeViewPlusNode root = new TreeViewPlusNode(source.DataSourceDefinition) { Data = source };
            using (Catalog catalog = Catalog.Create(source.DataSourceDefinition, source.Identity))
            {
                List<string> folders = new List<string> { "" };
                folders.AddRange(catalog.GetFolders());
                foreach (string folder in folders)
                    foreach (ServiceDescription service in catalog.GetServiceDescriptions(folder))
                    {
                        ResourceType type;
                        if (TryResourceTypeOf(service.Type, out type))
                            root.Nodes.Add(new TreeViewPlusNode(service.Type, service.Name) { Data = new ResourceInfo(service.Name, ResourceType.Folder) });
                    }
            }
            if (FilterServices != null)
                FilterServices(this, ref root);
            return root;
        }

        private string ServicesHtml(int index, DataSourceInfo source)
        {
            StringBuilder html = new StringBuilder("<ul>");
            foreach (TreeViewPlusNode service in Services(source).Nodes)
                html.AppendFormat("<li><a href=\"#\" ondblclick=\"{0}\">{1} ({2})</a> <a href=\"#\" onclick=\"{3};return false;\">[service]</a></li>", HttpUtility.HtmlAttributeEncode(CallbackScript.For(this,
                    "'EventArg=pick&index=" + index + "&service=" + HttpUtility.UrlEncode(service.Text) + "&type=" + service.Value + "'", "null")), HttpUtility.HtmlEncode(service.Text), service.Value,
                    HttpUtility.HtmlAttributeEncode(CallbackScript.For(this, "'EventArg=pick&index=" + index + "&service=" + HttpUtility.UrlEncode(service.Text) + "&type=Folder'", "null")));
            return html.Append("</ul>").ToString();
        }

        private string SourcesHtml()
        {
            StringBuilder html = new StringBuilder("<ul>");
            List<DataSourceInfo> shown = Shown;
            for (int i = 0; i < shown.Count; i++)
                html.AppendFormat("<li><a href=\"#\" onclick=\"{0};return false;\">{1}</a> ({2}) <a href=\"#\" onclick=\"{3};return false;\">x</a></li>",
                    HttpUtility.HtmlAttributeEncode(CallbackScript.For(this, "'EventArg=services&index=" + i + "'", "null")), HttpUtility.HtmlEncode(shown[i].DataSourceDefinition),
                    HttpUtility.HtmlEncode(shown[i].DataSourceType), HttpUtility.HtmlAttributeEncode(CallbackScript.For(this, "'EventArg=remove&index=" + i + "'", "null")));
            return html.Append("</ul>").ToString();
        }

        protected override void RenderContents(System.Web.UI.HtmlTextWriter writer)
        {
            writer.Write(TitleText);
            writer.Write("<div id=\"" + ClientID + "_sources\">" + SourcesHtml() + "</div><div id=\"" + ClientID + "_services\"></div>");
        }
    }
}
