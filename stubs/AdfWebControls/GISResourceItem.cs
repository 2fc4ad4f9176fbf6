// Stand-in for the maker's resource items of a page's resource managers: a named GIS resource (a map, geocode or
// geoprocessing service of a GIS server) with its definition. Initializing an item makes its resource (the data
// sources stand-in's GIS server resources) and asks the server for it; a failure is kept, not thrown.
using System;
using System.ComponentModel;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
using ESRI.ArcGIS.ADF.Web.Display;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public abstract class GISResourceItem
    {
        protected GISResourceItem()
        {
            Definition = new GISResourceItemDefinition();
        }

        public string Name { get; set; }
        public GISResourceItemDefinition Definition { get; set; }

        [Browsable(false)]
        public IGISResource Resource { get; private set; }

        [Browsable(false)]
        public bool FailedToInitialize { get; private set; }

        [Browsable(false)]
        public Exception InitializationFailure { get; private set; }

        /// <summary>Whether the resource was asked for (InitializeResource ran since it was made).</summary>
        internal bool Initialized { get; private set; }

        /// <summary>The server's type of the services this kind of item names.</summary>
        internal abstract string ServiceType { get; }

        /// <summary>Makes the item's resource from its definition.</summary>
        internal void CreateResource()
        {
            GISDataSource source = new GISDataSource(Definition.DataSourceDefinition, Definition.Identity, Definition.DataSourceType);
            Resource = ServiceType == "MapServer" ? new MapResource(Name, source, Definition.ResourceDefinition, ((MapResourceItem)this).DisplaySettings)
                : new GISResource(Name, source, Definition.ResourceDefinition, ServiceType);
            Initialized = false;
        }

        /// <summary>Makes the resource if need be and asks the server for it; FailedToInitialize tells the outcome.</summary>
        public void InitializeResource()
        {
            if (Resource == null)
                CreateResource();
            try
            {
                ((GISResource)Resource).Initialize();
                FailedToInitialize = false;
                InitializationFailure = null;
            }
            catch (Exception failure)
            {
                FailedToInitialize = true;
                InitializationFailure = failure;
            }
            Initialized = true;
        }

        public virtual void DisposeResource()
        {
            Resource = null;
            Initialized = false;
        }

        /// <summary>A copy of the item with its own resource, initialized as this one is.</summary>
        public virtual GISResourceItem Clone()
        {
            GISResourceItem copy = (GISResourceItem)MemberwiseClone();
            copy.Definition = GISResourceItemDefinition.Parse(Definition.ToString());
            CopySettingsTo(copy);
            copy.Resource = null;
            copy.Initialized = false;
            if (Resource != null)
                copy.InitializeResource();
            return copy;
        }

        /// <summary>Gives a copy its own settings.</summary>
        protected virtual void CopySettingsTo(GISResourceItem copy) { }
    }

    public class MapResourceItem : GISResourceItem
    {
        public MapResourceItem()
        {
            DisplaySettings = new DisplaySettings();
        }

        public DisplaySettings DisplaySettings { get; set; }

        /// <summary>How the resource's layers are shown; UpdateLayerDefinitions reads them from the map.</summary>
        public LayerDefinitionCollection LayerDefinitions { get; set; }

        internal override string ServiceType
        {
            get { return "MapServer"; }
        }

        /// <summary>Reads the layers of the resource's map (initializing the resource first if need be).</summary>
        public void UpdateLayerDefinitions()
        {
            if (Resource == null || ((IMapResource)Resource).MapInformation == null)
                InitializeResource();
            if (FailedToInitialize)
                throw InitializationFailure;
            LayerDefinitions = LayerDefinitionCollection.FromLayers(((IMapResource)Resource).MapInformation.Layers, LayerDefinitions);
        }

        protected override void CopySettingsTo(GISResourceItem copy)
        {
            ((MapResourceItem)copy).DisplaySettings = DisplaySettings.Clone();
        }
    }

    public class GeocodeResourceItem : GISResourceItem
    {
        public GeocodeResourceItem()
        {
            MinCandidateScore = MinMatchScore = -1;
        }

        /// <summary>The least score of a candidate that is shown (-1 the service's own).</summary>
        public int MinCandidateScore { get; set; }
        /// <summary>The least score of a match (-1 the service's own).</summary>
        public int MinMatchScore { get; set; }
        public bool ShowAllCandidates { get; set; }

        internal override string ServiceType
        {
            get { return "GeocodeServer"; }
        }
    }

    public class GeoprocessingResourceItem : GISResourceItem
    {
        internal override string ServiceType
        {
            get { return "GPServer"; }
        }
    }
}
