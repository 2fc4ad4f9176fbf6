// Stand-in for the GIS server's mobile server: answers a mobile cache's request from the map service's document in
// the store, or from a version of its data. A request is a request code, the cache's schema checksum (not for the
// schema itself), then the request's fields, written by a BinaryWriter (strings length-prefixed UTF-16). A response is
// a status byte (0, or an error code and its message), then the answer:
//   0 schema          the cache's schema, passed whole to the cache engine (see Schema.cs)
//   1 features        int count, then one data block per feature (see FeatureFormat.cs)
//   2 raster tile     the tile's picture (JPEG) of a raster layer
//   3 create version  nothing; 5 close version: a byte, 0 when closed, 1 when its edits did not reconcile
//   6 post features   per layer: int16 id, the errors (GlobalId, message), the deleted GlobalIds and the written
//                     features (GlobalId, object id); an id of -1 ends
//   7 feature count   int
// Posted edits are written into the document (or the version), so that REST and other caches see them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;
using ESRI.ArcGIS.ADF.ArcGISServer;
using Color = System.Drawing.Color;
using Path = System.IO.Path;
using GisServer;

namespace MobileServer
{
    internal class MobileRequest
    {
        internal const byte FatalServerError = 1, InvalidLayer = 2, FeatureChecksumError = 3, InvalidWorkspace = 4,
            NonVersionedWorkspace = 5, VersionAlreadyExists = 6, InvalidParentVersion = 7, InvalidChildVersion = 8,
            CannotCreateVersion = 9, CannotStartEditingSession = 10;

        private readonly ServerStore store;
        private readonly ServiceConfiguration service;
        private readonly MapDocument document;
        private readonly Precision precision;
        private readonly BinaryReader reader;
        private readonly BinaryWriter writer;

        private MobileRequest(ServerStore store, ServiceConfiguration service, MapDocument document, BinaryReader reader, BinaryWriter writer)
        {
            this.store = store;
            this.service = service;
            this.document = document;
            this.precision = new Precision(document.FullExtent);
            this.reader = reader;
            this.writer = writer;
        }

        /// <summary>The mobile server's answer to a request for the named map service.</summary>
        public static byte[] Execute(ServerStore store, string serviceName, byte[] requestData)
        {
            MemoryStream output = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(output, Encoding.Unicode);
            try
            {
                store.EnsureOnline();
                ServiceConfiguration service = store.GetService(serviceName, "MapServer");
                ServiceExtension mobile = service == null ? null : service.FindExtension("MobileServer");
                MapDocument document = service == null ? null : store.GetDocument(service);
                if (service == null || service.Status != "Started" || mobile == null || !mobile.Enabled || document == null)
                    throw new RequestException(FatalServerError, "The map service '" + serviceName + "' has no mobile server.");
                BinaryReader reader = new BinaryReader(new MemoryStream(requestData), Encoding.Unicode);
                byte code = reader.ReadByte();
                byte[] schema = Schema.Write(document, Path.GetDirectoryName(store.Resolve(service.GetProperty("FilePath"))));
                if (code == 0)
                    return schema;
                if (reader.ReadUInt32() != Schema.Checksum(schema))
                    throw new RequestException(FeatureChecksumError, "The cache was not made from the service's current schema.");
                writer.Write((byte)0);
                new MobileRequest(store, service, document, reader, writer).Execute(code);
            }
            catch (Exception e)
            {
                RequestException error = e as RequestException;
                output.SetLength(0);
                writer.Write(error == null ? FatalServerError : error.Code);
                writer.Write(e.Message);
            }
            writer.Flush();
            return output.ToArray();
        }

        private void Execute(byte code)
        {
            switch (code)
            {
                case 1:
                case 7:
                    {
                        MapDocument data = DataOf(reader.ReadString());
                        Layer layer = LayerOf(data, reader.ReadInt16());
                        List<Feature> features = new Filter(reader).Select(data, layer);
                        writer.Write(features.Count);
                        if (code == 1)
                            foreach (Feature feature in features)
                                FeatureFormat.WriteBlock(writer, layer, feature, precision);
                        break;
                    }
                case 2:
                    WriteRasterTile();
                    break;
                case 3:
                    CreateVersion(reader.ReadByte(), reader.ReadString(), reader.ReadString());
                    break;
                case 5:
                    CloseVersion(reader.ReadByte(), reader.ReadString(), reader.ReadByte());
                    break;
                case 6:
                    PostFeatures();
                    break;
                default:
                    throw new RequestException(FatalServerError, "Unknown request " + code + ".");
            }
        }

        private static Layer LayerOf(MapDocument data, int id)
        {
            Layer layer = data.FindLayer(id);
            if (layer == null)
                throw new RequestException(InvalidLayer, "The layer " + id + " does not exist.");
            return layer;
        }

        /// <summary>The data of a version: the document's for its default version (or none named).</summary>
        private MapDocument DataOf(string version)
        {
            if (string.IsNullOrEmpty(version) || version == document.DefaultVersion)
                return document;
            MapDocument data = store.GetVersion(service, version, false);
            if (data == null)
                throw new RequestException(InvalidChildVersion, "The version '" + version + "' does not exist.");
            return data;
        }

        private void UpdateData(string version, Action<MapDocument> change)
        {
            DataOf(version);
            if (string.IsNullOrEmpty(version) || version == document.DefaultVersion)
                store.UpdateDocument(service, change);
            else
                store.UpdateVersion(service, version, change);
        }

        // ---- raster tiles ----

        private void WriteRasterTile()
        {
            int id = reader.ReadInt16();
            double xmin = reader.ReadDouble(), ymin = reader.ReadDouble(), xmax = reader.ReadDouble(), ymax = reader.ReadDouble();
            int width = reader.ReadInt32(), height = reader.ReadInt32();
            int quality = reader.ReadByte();
            GisServer.RasterLayer raster = document.Rasters.Find(r => r.Id == id);
            if (raster == null)
                throw new RequestException(InvalidLayer, "The raster layer " + id + " does not exist.");
            if (width <= 0 || height <= 0 || width > 4096 || height > 4096 || xmax <= xmin || ymax <= ymin)
                throw new RequestException(FatalServerError, "Invalid tile size or extent.");
            using (Image image = Image.FromFile(Path.Combine(Path.GetDirectoryName(store.Resolve(service.GetProperty("FilePath"))), raster.Image)))
            using (Bitmap tile = new Bitmap(width, height))
            {
                Extent e = raster.Extent;
                using (Graphics g = Graphics.FromImage(tile))
                {
                    g.Clear(Color.White);
                    g.InterpolationMode = InterpolationMode.Bilinear;
                    double sx = image.Width / (e.XMax - e.XMin), sy = image.Height / (e.YMax - e.YMin);
                    RectangleF source = new RectangleF((float)((xmin - e.XMin) * sx), (float)((e.YMax - ymax) * sy),
                        (float)((xmax - xmin) * sx), (float)((ymax - ymin) * sy));
                    g.DrawImage(image, new Rectangle(0, 0, width, height), source, GraphicsUnit.Pixel);
                }
                ImageCodecInfo jpeg = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid);
                EncoderParameters parameters = new EncoderParameters(1);
                parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)Math.Max(1, Math.Min(100, quality)));
                MemoryStream stream = new MemoryStream();
                tile.Save(stream, jpeg, parameters);
                writer.Write(stream.ToArray());
            }
        }

        // ---- versions ----

        private void CheckWorkspace(int workspaceId)
        {
            if (workspaceId != 0)
                throw new RequestException(InvalidWorkspace, "The workspace " + workspaceId + " does not exist.");
            if (string.IsNullOrEmpty(document.DefaultVersion))
                throw new RequestException(NonVersionedWorkspace, "The data of '" + service.Name + "' is not versioned.");
        }

        private void CreateVersion(int workspaceId, string parent, string name)
        {
            CheckWorkspace(workspaceId);
            if (string.IsNullOrEmpty(name) || name == document.DefaultVersion || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.StartsWith("."))
                throw new RequestException(CannotCreateVersion, "The version name '" + name + "' is not valid.");
            if (store.GetVersion(service, name, false) != null)
                throw new RequestException(VersionAlreadyExists, "The version '" + name + "' already exists.");
            MapDocument data;
            try
            {
                data = DataOf(parent);
            }
            catch (RequestException)
            {
                throw new RequestException(InvalidParentVersion, "The parent version '" + parent + "' does not exist.");
            }
            store.SaveVersion(service, name, data, data);
        }

        /// <summary>Discards a version, or keeps it and posts its edits since it was made (or last posted) into the
        /// default version, unless a feature that it changed was also changed there.</summary>
        private void CloseVersion(int workspaceId, string name, int action)
        {
            CheckWorkspace(workspaceId);
            MapDocument version = store.GetVersion(service, name, false);
            if (version == null)
                throw new RequestException(InvalidChildVersion, "The version '" + name + "' does not exist.");
            if (action == 1)
            {
                store.DeleteVersion(service, name);
                writer.Write((byte)0);
                return;
            }
            MapDocument baseData = store.GetVersion(service, name, true);
            bool reconciled = true;
            store.UpdateDocument(service, current => reconciled = Reconcile(baseData, version, current));
            if (reconciled)
                store.SaveVersion(service, name, version, version);
            writer.Write((byte)(reconciled ? 0 : 1));
        }

        private static bool Reconcile(MapDocument baseData, MapDocument version, MapDocument current)
        {
            List<Action> posts = new List<Action>();
            foreach (Layer layer in version.Layers)
            {
                Layer baseLayer = baseData.FindLayer(layer.Id), currentLayer = current.FindLayer(layer.Id);
                int gid = FeatureFormat.GlobalIdIndex(layer);
                if (baseLayer == null || currentLayer == null || gid < 0)
                    continue;
                Dictionary<string, Feature> before = FeatureFormat.ByGlobalId(baseLayer), after = FeatureFormat.ByGlobalId(layer),
                    now = FeatureFormat.ByGlobalId(currentLayer);
                foreach (KeyValuePair<string, Feature> pair in before)
                {
                    Feature edited, posted;
                    after.TryGetValue(pair.Key, out edited);
                    if (edited != null && FeatureFormat.SameFeature(edited, pair.Value))
                        continue;
                    if (!now.TryGetValue(pair.Key, out posted) || !FeatureFormat.SameFeature(posted, pair.Value))
                        return false;
                    if (edited == null)
                        posts.Add(() => FeatureFormat.Remove(currentLayer, posted));
                    else
                        posts.Add(() => FeatureFormat.CopyValues(currentLayer, edited, posted));
                }
                foreach (KeyValuePair<string, Feature> pair in after)
                    if (!before.ContainsKey(pair.Key))
                    {
                        Feature added = pair.Value;
                        posts.Add(() => FeatureFormat.Append(currentLayer, added));
                    }
            }
            foreach (Action post in posts)
                post();
            return true;
        }

        // ---- edits ----

        private void PostFeatures()
        {
            int layerCount = reader.ReadInt16();
            for (int l = 0; l < layerCount; l++)
            {
                int layerId = reader.ReadInt16();
                string version = reader.ReadString();
                string[] columns = new string[reader.ReadInt16()];
                for (int i = 0; i < columns.Length; i++)
                    columns[i] = reader.ReadString();
                List<string> deleted = new List<string>();
                for (int i = reader.ReadInt32(); i > 0; i--)
                    deleted.Add(reader.ReadString());
                Layer schema = LayerOf(DataOf(version), layerId);
                if (FeatureFormat.GlobalIdIndex(schema) < 0)
                    throw new RequestException(CannotStartEditingSession, "The layer " + schema.Name + " is not editable.");
                Dictionary<string, Dictionary<int, string>> modified = ReadEdits(schema, columns, true);
                Dictionary<string, Dictionary<int, string>> added = ReadEdits(schema, columns, false);

                List<KeyValuePair<string, string>> errors = new List<KeyValuePair<string, string>>();
                List<string> done = new List<string>();
                List<KeyValuePair<string, int>> written = new List<KeyValuePair<string, int>>();
                UpdateData(version, data =>
                {
                    Layer layer = LayerOf(data, layerId);
                    Dictionary<string, Feature> features = FeatureFormat.ByGlobalId(layer);
                    foreach (string gid in deleted)
                        if (features.ContainsKey(gid) && FeatureFormat.Remove(layer, features[gid]))
                            done.Add(gid);
                        else
                            errors.Add(new KeyValuePair<string, string>(gid, "The feature " + gid + " does not exist."));
                    foreach (KeyValuePair<string, Dictionary<int, string>> edit in modified)
                    {
                        Feature feature;
                        if (!features.TryGetValue(edit.Key, out feature))
                        {
                            errors.Add(new KeyValuePair<string, string>(edit.Key, "The feature " + edit.Key + " does not exist."));
                            continue;
                        }
                        FeatureFormat.SetValues(layer, feature, edit.Value);
                        written.Add(new KeyValuePair<string, int>(edit.Key, FeatureFormat.ObjectId(layer, feature)));
                    }
                    foreach (KeyValuePair<string, Dictionary<int, string>> edit in added)
                    {
                        Feature feature = new Feature();
                        FeatureFormat.SetValues(layer, feature, edit.Value);
                        written.Add(new KeyValuePair<string, int>(edit.Key, FeatureFormat.Append(layer, feature)));
                    }
                });
                writer.Write((short)layerId);
                writer.Write(errors.Count);
                foreach (KeyValuePair<string, string> error in errors)
                {
                    writer.Write(error.Key);
                    writer.Write(error.Value);
                }
                writer.Write(done.Count);
                foreach (string gid in done)
                    writer.Write(gid);
                writer.Write(written.Count);
                foreach (KeyValuePair<string, int> feature in written)
                {
                    writer.Write(feature.Key);
                    writer.Write(feature.Value);
                }
            }
            writer.Write((short)-1);
        }

        /// <summary>Reads the modified (or added) features of a layer, by GlobalId: each its values by field index
        /// (the shape's as WKT). A modified feature has its changed columns only, each after its column index, and -1
        /// ends it; an added one has every column. An index of (GlobalId, record position) follows the records.</summary>
        private Dictionary<string, Dictionary<int, string>> ReadEdits(Layer layer, string[] columns, bool changedOnly)
        {
            Dictionary<string, Dictionary<int, string>> edits = new Dictionary<string, Dictionary<int, string>>();
            int count = reader.ReadInt32();
            if (count == 0)
                return edits;
            reader.ReadInt64();
            Dictionary<long, Dictionary<int, string>> records = new Dictionary<long, Dictionary<int, string>>();
            for (int r = 0; r < count; r++)
            {
                Dictionary<int, string> values = new Dictionary<int, string>();
                records[reader.BaseStream.Position] = values;
                Action<int> read = column =>
                {
                    int field = layer.FieldIndex(columns[column]);
                    if (field < 0)
                        throw new RequestException(FatalServerError, "The layer " + layer.Name + " has no field " + columns[column] + ".");
                    values[field] = FeatureFormat.ReadValue(reader, layer.Fields[field].Type);
                };
                if (changedOnly)
                    for (int column = reader.ReadInt32(); column >= 0; column = reader.ReadInt32())
                        read(column);
                else
                    for (int column = 0; column < columns.Length; column++)
                        read(column);
            }
            for (int r = 0; r < count; r++)
            {
                string gid = reader.ReadString();
                edits[gid] = records[reader.ReadInt64()];
            }
            return edits;
        }

        internal class RequestException : Exception
        {
            public readonly byte Code;

            public RequestException(byte code, string message)
                : base(message)
            {
                Code = code;
            }
        }
    }
}
