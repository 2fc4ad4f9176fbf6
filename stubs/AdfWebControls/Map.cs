// Stand-in for the maker's Map control: shows the resources of its map resource manager (named by ID) at an
// extent; its primary resource gives the map's default extent. The stand-in draws no map: the browser is told by
// callback results which resources to draw again (a drawn map is blank).
using System.ComponentModel;
using System.Web.UI;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.Geometry;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public class Map : WebControl
    {
        public Map() : base(HtmlTextWriterTag.Div) { }

        /// <summary>The ID of the map resource manager whose resources the map shows.</summary>
        public string MapResourceManager { get; set; }
        public string PrimaryMapResource { get; set; }
        public Envelope Extent { get; set; }
        public bool ScrollWheelZoom { get; set; }
        public bool EnableProgressBar { get; set; }

        private MapResourceManager Manager
        {
            get { return string.IsNullOrEmpty(MapResourceManager) || NamingContainer == null ? null : NamingContainer.FindControl(MapResourceManager) as MapResourceManager; }
        }

        /// <summary>The primary resource (the first of the manager when none is named), or null.</summary>
        [Browsable(false)]
        public IMapResource PrimaryMapResourceInstance
        {
            get
            {
                MapResourceManager manager = Manager;
                if (manager == null)
                    return null;
                foreach (MapResourceItem item in manager.ResourceItems)
                    if (string.IsNullOrEmpty(PrimaryMapResource) || item.Name == PrimaryMapResource)
                    {
                        if (item.Resource == null || ((IMapResource)item.Resource).MapInformation == null)
                            item.InitializeResource();
                        return item.FailedToInitialize ? null : item.Resource as IMapResource;
                    }
                return null;
            }
        }

        /// <summary>Tells the browser to draw a resource again.</summary>
        public void RefreshResource(string resourceName)
        {
            CallbackResults.Add(new CallbackResult(this, "refreshResource", resourceName));
        }

        /// <summary>Forgets the extent and the functionalities made for the resources.</summary>
        public void Reset()
        {
            Extent = null;
        }

        /// <summary>Makes the map's functionalities: the primary resource must be there and answer.</summary>
        public void InitializeFunctionalities()
        {
            IMapResource primary = PrimaryMapResourceInstance;
            if (primary != null && Extent == null && primary.MapInformation != null)
                Extent = primary.MapInformation.DefaultExtent;
        }

        /// <summary>The stand-in's resources give no tiles: there is nothing more to make.</summary>
        public void InitializeTileFunctionalities() { }
    }
}
