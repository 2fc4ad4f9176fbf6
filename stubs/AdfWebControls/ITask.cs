// Stand-in for the maker's ITask: a task control that a web application page hosts (its id, title, the path of
// folders it is listed under), and the resource items it depends on.
using System;
using System.Collections.Generic;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public interface ITask
    {
        string ID { get; set; }
        string Title { get; set; }
        string NavigationPath { get; set; }
        List<GISResourceItemDependency> GetGISResourceItemDependencies();
    }

    /// <summary>A resource item a control depends on: the type of its resource manager and the item's name.</summary>
    public class GISResourceItemDependency
    {
        public GISResourceItemDependency(Type managerType, string itemName)
        {
            ManagerType = managerType;
            ItemName = itemName;
        }

        public Type ManagerType { get; private set; }
        public string ItemName { get; private set; }
    }
}
