using System;
using System.Collections.Generic;
using System.IO;
using GisServer;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>
    /// What the server reads from the resources it publishes: a map document's data frame (the map),
    /// layers, extent and capabilities; the locators, rasters and toolboxes of a folder.
    /// </summary>
    public partial class ArcGISServerManager : IMapDocumentInfoProvider, ILocatorInfoProvider, IGeodatabaseInfoProvider, ILayerInfoProvider
    {
        private MapDocument DocumentAt(ServerStore store, string path)
        {
            MapDocument document = store.GetDocument(path);
            if (document == null)
                throw new FileNotFoundException("No map document at " + path, path);
            return document;
        }

        private MapDocument DocumentOf(ServerStore store, string serviceName)
        {
            ServiceConfiguration service = store.GetService(serviceName, "MapServer");
            if (service == null)
                throw new ArgumentException("No such map service: " + serviceName);
            MapDocument document = store.GetDocument(service);
            if (document == null)
                throw new FileNotFoundException("The map service's document is missing: " + service.GetProperty("FilePath"));
            return document;
        }

        /// <summary>The operations a map service of the document can offer; the stand-in's documents allow all.</summary>
        public List<string> GetMapCapabilities(string path, out string dataFrame, out List<string> disallowedCapabilities)
        {
            ServerStore store = Store;
            dataFrame = DocumentAt(store, path).Name;
            disallowedCapabilities = new List<string>();
            List<string> capabilities = new List<string>();
            foreach (string capability in TypeOf(store, "MapServer").Capabilities.Split(','))
                if (capability.Trim().Length > 0)
                    capabilities.Add(capability.Trim());
            return capabilities;
        }

        /// <summary>The maps (data frames) of a document: a stand-in document holds one.</summary>
        public string[] GetMapDataFrames(string path)
        {
            return new string[] { DocumentAt(Store, path).Name };
        }

        public string GetMapActiveDataFrame(string path)
        {
            return DocumentAt(Store, path).Name;
        }

        public ILayerInfo[] GetMapServiceLayers(string serviceName)
        {
            return DocumentOf(Store, serviceName).Layers.ConvertAll(l => (ILayerInfo)new LayerInfo(l.Id, l.Name, -1)).ToArray();
        }

        public ILayerInfo[] GetKmlLayers(string serviceName)
        {
            return GetMapServiceLayers(serviceName);
        }

        /// <summary>The centre of the map's extent, and the range that shows all of it.</summary>
        public void GetCentroidValues(string serviceName, out double x, out double y, out double range)
        {
            Extent extent = DocumentOf(Store, serviceName).FullExtent;
            x = (extent.XMin + extent.XMax) / 2;
            y = (extent.YMin + extent.YMax) / 2;
            range = Math.Max(extent.XMax - extent.XMin, extent.YMax - extent.YMin);
        }

        /// <summary>The stand-in draws no anti-aliased maps.</summary>
        public void GetAntiAliasingValuesForMsd(string path, out string antiAliasingType, out string textAntiAliasingType)
        {
            DocumentAt(Store, path);
            antiAliasingType = "None";
            textAntiAliasingType = "None";
        }

        /// <summary>The locators (.loc files) of a folder, by name.</summary>
        public string[] GetLocatorsFromPath(string path, out string connectionString)
        {
            connectionString = Store.Resolve(path);
            return NamesOf(connectionString, ".loc");
        }

        public List<string> GetRasterDataSetsInGeodatabase(string path)
        {
            return new List<string>(NamesOf(Store.Resolve(path), ".tif", ".img", ".jp2"));
        }

        public List<string> GetToolboxesInGeodatabase(string path)
        {
            return new List<string>(NamesOf(Store.Resolve(path), ".tbx"));
        }

        /// <summary>Whether a layer file is a raster layer: a layer file beside the raster it draws.</summary>
        public bool IsRasterLayerFile(string path)
        {
            string file = Store.Resolve(path);
            string name = Path.Combine(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file));
            return string.Equals(Path.GetExtension(file), ".lyr", StringComparison.OrdinalIgnoreCase) &&
                   Array.Exists(new[] { ".tif", ".img", ".jp2" }, e => File.Exists(name + e));
        }

        private static string[] NamesOf(string folder, params string[] extensions)
        {
            List<string> names = new List<string>();
            if (Directory.Exists(folder))
                foreach (string file in Directory.GetFiles(folder))
                    if (Array.Exists(extensions, e => string.Equals(e, Path.GetExtension(file), StringComparison.OrdinalIgnoreCase)))
                        names.Add(Path.GetFileNameWithoutExtension(file));
            names.Sort(StringComparer.OrdinalIgnoreCase);
            return names.ToArray();
        }
    }
}
