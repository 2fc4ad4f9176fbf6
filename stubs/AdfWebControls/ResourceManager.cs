// Stand-in for the maker's resource managers (map, geocode, geoprocessing): the page's list of resource items, as
// a page's markup declares them (<ResourceItems> inside the manager's tag). The items are kept in the user's session
// between a page's requests (callbacks and postbacks work on the items the page had).
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public abstract class ResourceManager : WebControl
    {
        private readonly StateManager stateManager;

        protected ResourceManager()
        {
            stateManager = new StateManager(this);
        }

        [Browsable(false)]
        public StateManager StateManager
        {
            get { return stateManager; }
        }

        internal string SessionKey
        {
            get { return "ResourceManager:" + Page.AppRelativeVirtualPath + ":" + UniqueID; }
        }

        internal abstract object Items { get; set; }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            object kept = Page.IsPostBack && Page.Session != null ? Page.Session[SessionKey] : null;
            if (kept != null && kept.GetType() == Items.GetType())
                Items = kept;
        }

        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            if (Page.Session != null)
                Page.Session[SessionKey] = Items;
        }

        /// <summary>Nothing of a manager is drawn.</summary>
        protected override void Render(HtmlTextWriter writer) { }
    }

    /// <summary>What a resource manager keeps in the user's session.</summary>
    public class StateManager
    {
        private readonly ResourceManager manager;

        internal StateManager(ResourceManager manager)
        {
            this.manager = manager;
        }

        public void RemoveAllSessionState(bool includeResources)
        {
            if (manager.Page != null && manager.Page.Session != null)
                manager.Page.Session.Remove(manager.SessionKey);
        }
    }

    public class GISResourceItemCollection<T> : List<T> where T : GISResourceItem
    {
        /// <summary>Moves the item at one position to another.</summary>
        public void Move(int from, int to)
        {
            T item = this[from];
            RemoveAt(from);
            Insert(to, item);
        }
    }

    [ParseChildren(true)]
    [PersistChildren(false)]
    public class ResourceManager<T> : ResourceManager where T : GISResourceItem
    {
        private GISResourceItemCollection<T> resourceItems = new GISResourceItemCollection<T>();

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GISResourceItemCollection<T> ResourceItems
        {
            get { return resourceItems; }
        }

        internal override object Items
        {
            get { return resourceItems; }
            set { resourceItems = (GISResourceItemCollection<T>)value; }
        }

        /// <summary>Makes an item's resource (the item keeps it).</summary>
        public void CreateResource(T item)
        {
            item.CreateResource();
        }

        public void CreateResources()
        {
            foreach (T item in resourceItems)
                if (item.Resource == null)
                    item.CreateResource();
        }

        /// <summary>Initializes the items' resources that are not yet.</summary>
        public void Initialize()
        {
            foreach (T item in resourceItems)
                if (!item.Initialized)
                    item.InitializeResource();
        }
    }

    public class MapResourceManager : ResourceManager<MapResourceItem> { }

    public class GeocodeResourceManager : ResourceManager<GeocodeResourceItem> { }

    public class GeoprocessingResourceManager : ResourceManager<GeoprocessingResourceItem> { }
}
