// Stand-in for the maker's task controls that the application builder's task list offers (App_Data/tasks.xml):
// each works on one resource item of the page (named by Resource) of its resource manager's type, and is configured
// by a TaskConfigurator. Nothing of a task runs here: they are what a page's markup holds.
using System;
using System.Collections.Generic;
using System.Web.UI;

[assembly: TagPrefix("ESRI.ArcGIS.ADF.Web.UI.WebControls", "esri")]

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    [WebConfigurator(typeof(TaskConfigurator))]
    public abstract class ResourceTask : WebControl, ITask
    {
        protected ResourceTask() : base(HtmlTextWriterTag.Div) { }

        public string Title { get; set; }
        public string NavigationPath { get; set; }
        /// <summary>The name of the resource item the task works on.</summary>
        public string Resource { get; set; }

        /// <summary>The type of the resource manager whose items the task works on.</summary>
        public abstract Type ResourceManagerType { get; }

        public List<GISResourceItemDependency> GetGISResourceItemDependencies()
        {
            List<GISResourceItemDependency> dependencies = new List<GISResourceItemDependency>();
            if (!string.IsNullOrEmpty(Resource))
                dependencies.Add(new GISResourceItemDependency(ResourceManagerType, Resource));
            return dependencies;
        }
    }

    /// <summary>Searches the attributes of a map resource's layers.</summary>
    public class SearchAttributesTask : ResourceTask
    {
        public override Type ResourceManagerType
        {
            get { return typeof(MapResourceManager); }
        }
    }

    /// <summary>Finds addresses with a geocode resource.</summary>
    public class FindAddressTask : ResourceTask
    {
        public override Type ResourceManagerType
        {
            get { return typeof(GeocodeResourceManager); }
        }
    }

    /// <summary>Runs a geoprocessing resource's task.</summary>
    public class GeoprocessingTask : ResourceTask
    {
        public override Type ResourceManagerType
        {
            get { return typeof(GeoprocessingResourceManager); }
        }
    }
}
