using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Caching;
using System.Web.Script.Serialization;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.REST.Security;
using ESRI.ArcGIS.Server;
using IDictionary = System.Collections.Generic.IDictionary<string, object>;
using WebClient = System.Net.WebClient;
using WSGeometryType = ESRI.ArcGIS.ADF.ArcGISServer.esriGeometryType;
using WSGeometry = ESRI.ArcGIS.ADF.ArcGISServer.Geometry;
using Path = ESRI.ArcGIS.ADF.ArcGISServer.Path;
using IEnvelope = ESRI.ArcGIS.Geometry.IEnvelope;
using ISpatialReference = ESRI.ArcGIS.Geometry.ISpatialReference;
using ISpatialReferenceFactory = ESRI.ArcGIS.Geometry.ISpatialReferenceFactory;
// BEGIN HACK
using AGSServerConnection = ESRI.ArcGIS.ADF.Connection.AGS.AGSServerConnection;
// END HACK

namespace ESRI.ArcGIS.REST
{
    internal class RestUtils
    {
        private static ResourceManager rm;

        /// <summary>
        /// Gets the string resource with the given name in the assembly's resources.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetString(string name)
        {
            return ResourceManager.GetString(name);
        }

        /// <summary>
        /// returns the tile row and col numbers at the corners of the specified envelope
        /// for the requested zoom level
        /// </summary>
        /// <param name="env"></param>
        /// <param name="tci"></param>
        /// <param name="lod"></param>
        /// <returns></returns>
        public static int[][] getBoundaryTileCoords(EnvelopeN env, TileCacheInfo tci, LODInfo lod)
        {
            try
            {
                PointN tileOrigin = (PointN)tci.TileOrigin;
                double res = lod.Resolution;
                double tw = tci.TileCols * res;
                double th = tci.TileRows * res;
                int uRow = (int)Math.Floor((tileOrigin.Y - env.YMax) / th);
                int uCol = (int)Math.Floor((env.XMin - tileOrigin.X) / tw);
                int lRow = (int)Math.Floor((tileOrigin.Y - env.YMin) / th);
                int lCol = (int)Math.Floor((env.XMax - tileOrigin.X) / tw);
                return new int[][] { new int[] { uRow < 0 ? 0 : uRow, uCol < 0 ? 0 : uCol }, new int[] { lRow < 0 ? 0 : lRow, lCol < 0 ? 0 : lCol }};
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Given a Fields collection and field name, returns the matching Field index. The fieldName
        /// parameter is case-insensitive. It returns -1 if the field name does not appear in
        /// the Fields collection.
        /// </summary>
        /// <param name="fields">The Fields collection</param>
        /// <param name="fieldName">Name of the field to find</param>
        /// <returns></returns>
        public static int GetFieldIndex(Fields fields, string fieldName)
        {
            int index = -1;
            if (fields != null && !String.IsNullOrEmpty(fieldName))
            {
                Field[] flds = fields.FieldArray;
                if (flds != null)
                {
                    // First try to do a case-sensitive match

                    for (int i = 0; i < flds.Length; i++)
                    {
                        if (flds[i].Name == fieldName || flds[i].AliasName == fieldName)
                        {
                            index = i;
                            break;
                        }
                    }
                    // If the field name does not appear in the array in any exact case combination
                    if (index == -1)
                    {
                        for (int i = 0; i < flds.Length; i++)
                        {
                            if (String.Compare(flds[i].Name, fieldName, true) == 0 ||
                                String.Compare(flds[i].AliasName, fieldName, true) == 0)
                            {
                                index = i;
                                break;
                            }
                        }
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Returns the Fields collection index of a specified field type, if one exists, -1 otherwise
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="fieldType"></param>
        /// <returns></returns>
        public static int GetFieldIndex(Fields fields, esriFieldType fieldType)
        {
            // Return the first field of that type found
            int index = -1;
            if (fields != null)
            {
                Field[] flds = fields.FieldArray;
                if (flds != null)
                {
                    for (int i = 0; i < flds.Length; i++)
                    {
                        if (flds[i].Type == fieldType)
                        {
                            index = i;
                            break;
                        }
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Returns the MapLayerInfo object that matches the specified layerId.
        /// </summary>
        /// <param name="mapLayerInfos"></param>
        /// <param name="layerID"></param>
        /// <returns></returns>
        public static MapLayerInfo GetLayerInfoById(MapLayerInfo[] mapLayerInfos, int layerID)
        {
            if (layerID == -1)
                return null;

            foreach (MapLayerInfo mli in mapLayerInfos)
            {
                if (mli.LayerID == layerID)
                    return mli;
            }
            return null;
        }

        /// <summary>
        /// Returns the MapLayerInfo object that matches the specified layer name. The
        /// layerName parameter is case-sensitive.
        /// </summary>
        /// <param name="mapLayerInfos"></param>
        /// <param name="layerName"></param>
        /// <returns></returns>
        public static MapLayerInfo GetLayerInfoByName(MapLayerInfo[] mapLayerInfos, string layerName)
        {
            if (String.IsNullOrEmpty(layerName))
                return null;

            foreach (MapLayerInfo mli in mapLayerInfos)
            {
                if (mli.Name == layerName)
                    return mli;
            }
            return null;
        }

        /// <summary>
        /// Returns the name of the layer that matches the specified layerId.
        /// </summary>
        /// <param name="mapLayerInfos"></param>
        /// <param name="layerID"></param>
        /// <returns></returns>
        public static string GetLayerNameFromID(MapLayerInfo[] mapLayerInfos, int layerID)
        {
            MapLayerInfo mli = GetLayerInfoById(mapLayerInfos, layerID);
            if (mli == null)
                return String.Empty;
            return mli.Name;
        }

        /// <summary>
        /// Returns the LayerDescription object that matches the specified layerId.
        /// </summary>
        /// <param name="layerDescriptions"></param>
        /// <param name="layerID"></param>
        /// <returns></returns>
        public static LayerDescription GetLayerDescriptionById(LayerDescription[] layerDescriptions, int layerID)
        {
            if (layerID == -1)
                return null;

            foreach (LayerDescription ld in layerDescriptions)
            {
                if (ld.LayerID == layerID)
                    return ld;
            }
            return null;
        }

        /// <summary>
        /// For geocode, findAddressCandidates.
        /// Returns the geometry field index, score field index, and match address field index from
        /// the specified RecordSet.
        /// </summary>
        /// <param name="records"></param>
        /// <param name="geometryIndex"></param>
        /// <param name="scoreIndex"></param>
        /// <param name="matchAddrIndex"></param>
        /// <returns></returns>
        public static bool GetAddressCandidateFieldIndices(RecordSet records, out int geometryIndex,
            out int scoreIndex, out int matchAddrIndex)
        {
            geometryIndex = -1;
            scoreIndex = -1;
            matchAddrIndex = -1;

            if (records != null && records.Fields != null)
            {
                Field[] flds = records.Fields.FieldArray;
                for (int i = 0; i < flds.Length; i++)
                {
                    if (flds[i].Type == esriFieldType.esriFieldTypeGeometry)
                    {
                        geometryIndex = i;
                    }
                    else if (flds[i].Name == "Score")
                    {
                        scoreIndex = i;
                    }
                    else if (flds[i].Name == "Match_addr")
                    {
                        matchAddrIndex = i;
                    }
                }
            }
            return geometryIndex != -1 && scoreIndex != -1 && (matchAddrIndex != -1);
        }

        /// <summary>
        /// Converts a double[] array with the given delimiter
        /// </summary>
        /// <param name="doubles"></param>
        /// <returns></returns>
        public static string DoublesToCSV(double[] doubles)
        {
            StringBuilder sb = new StringBuilder("");
            bool firstTime = true;
            if (doubles != null)
            {
                foreach (double d in doubles)
                {
                    if (!firstTime)
                    {
                        sb.Append(", ");
                    }
                    sb.Append(d.ToString(CultureInfo.InvariantCulture));
                    firstTime = false;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Make a copy of the original object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="original"></param>
        /// <returns></returns>
        public static T Copy<T>(T original)
            where T : class
        {
            BinaryFormatter bf = new BinaryFormatter();
            using (MemoryStream ms = new MemoryStream(8000))
            {
                bf.Serialize(ms, original);
                ms.Position = 0;
                return bf.Deserialize(ms) as T;
            }
        }

        /// <summary>
        /// Returns a md5 hash of the specified object. If object is null, it returns null.
        /// If an exception inside the method occurs it returns null.
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static string GetHash(object o)
        {
            if (o == null)
                return null;
            try
            {
                MD5 md5 = new MD5CryptoServiceProvider();
                BinaryFormatter bf = new BinaryFormatter();
                using (MemoryStream ms = new MemoryStream(4000))
                {
                    bf.Serialize(ms, o);
                    ms.Position = 0;
                    byte[] hash = md5.ComputeHash(ms);
                    return Convert.ToBase64String(hash);
                }
            }
            catch
            {
                // nom nom
            }
            return null;
        }

        /// <summary>
        /// Like HttpUtility.UrlEncode but treats '/' differently. It properly
        /// encodes the path without the querystring
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string UrlEncode(string s)
        {
            if (String.IsNullOrEmpty(s))
                return s;
            string[] sa = s.Split('/');
            if (sa.Length == 1)
                return HttpUtility.UrlPathEncode(s);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < sa.Length; i++)
            {
                if (i > 0)
                    sb.Append("/");
                sb.Append(HttpUtility.UrlPathEncode(sa[i]));
            }
            return sb.ToString();
        }

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/bb259689.aspx
        /// </summary>
        /// <param name="quadKey"></param>
        /// <param name="level"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <returns>Returns true if strToken was able to be mapped to a single "tile".</returns>
        public static bool MapQuadkeyToTile(string quadKey, out int level, out int row, out int col)
        {
            level = row = col = 0;
            if (String.IsNullOrEmpty(quadKey))
                return false;

            // Look for something like the following. If the token contains more than just the digit
            // stuff before the '.', then the token is a group.
            //
            // 0123012310103131.Level14.group

            int pos = quadKey.IndexOf('.');
            if (pos >= 0)
                quadKey = quadKey.Substring(0, pos);
            level = quadKey.Length;
            while (quadKey.Length > 0)
            {
                pos = quadKey.Length - 1;
                char c = quadKey[0];
                switch (c)
                {
                    case '1':
                        col += (1 << pos);
                        break;
                    case '2':
                        row += (1 << pos);
                        break;
                    case '3':
                        col += (1 << pos);
                        row += (1 << pos);
                        break;
                }
                quadKey = quadKey.Substring(1);
            }
            return true;
        }

        /// <summary>
        /// Returns a SpatialReference class for the projected coordinate
        /// systems with the given wkid.
        /// </summary>
        /// <param name="wkid"></param>
        /// <returns></returns>
        public static SpatialReference WKIDToSpatialReference(int wkid)
        {
            SpatialReference sr = null;
            // Check for predefined coordinate systems
            if (ProjectionEngineCodeRanges.IsProjected(wkid))
            {
                sr = new ProjectedCoordinateSystem();
            }
            else if (ProjectionEngineCodeRanges.IsGeographic(wkid))
            {
                sr = new GeographicCoordinateSystem();
            }
            else
            {
                sr = new UnknownCoordinateSystem();
            }
            sr.WKID = wkid;
            sr.WKIDSpecified = true;
            return sr;
        }

        /// <summary>
        /// Converts the raw units to esriUnits enum.
        /// </summary>
        /// <param name="units"></param>
        /// <returns></returns>
        public static ESRI.ArcGIS.esriSystem.esriUnits ToAoUnits(esriUnits units)
        {
            if (units == esriUnits.esriCentimeters)
                return ESRI.ArcGIS.esriSystem.esriUnits.esriCentimeters;

            if (units == esriUnits.esriDecimalDegrees)
                return ESRI.ArcGIS.esriSystem.esriUnits.esriDecimalDegrees;

            if (units == esriUnits.esriDecimeters)
                return ESRI.ArcGIS.esriSystem.esriUnits.esriDecimeters;

            if (units == esriUnits.esriFeet)
                return ESRI.ArcGIS.esriSystem.esriUnits.esriFeet;

            if (units == esriUnits.esriInches)
                return ESRI.ArcGIS.esriSystem.esriUnits.esriInches;

            if (units == esriUnits.esriKilometers)
                return ESRI.ArcGIS.esriSystem.esriUnits.esriKilometers;

            if (units == esriUnits.esriMeters)
                return ESRI.ArcGIS.esriSystem.esriUnits.esriMeters;

            if (units == esriUnits.esriMiles)
                return ESRI.ArcGIS.esriSystem.esriUnits.esriMiles;

            if (units == esriUnits.esriMillimeters)
                return ESRI.ArcGIS.esriSystem.esriUnits.esriMillimeters;

            if (units == esriUnits.esriNauticalMiles)
                return ESRI.ArcGIS.esriSystem.esriUnits.esriNauticalMiles;

            if (units == esriUnits.esriPoints)
                return ESRI.ArcGIS.esriSystem.esriUnits.esriPoints;

            if (units == esriUnits.esriYards)
                return ESRI.ArcGIS.esriSystem.esriUnits.esriYards;

            return ESRI.ArcGIS.esriSystem.esriUnits.esriUnknownUnits;
        }


        /// <summary>
        /// Given a JSON string, return the Geomtry[] value.
        /// </summary>
        /// <param name="json"></param>
        /// <param name="geomType"></param>
        /// <returns></returns>
        public static WSGeometry[] JsonToGeometries(string json, out esriGeometryType geomType)
        {
            geomType = esriGeometryType.esriGeometryPoint;
            esriGeometryType? gtype;

            // Geometries can't have envelope ext

            WSGeometry[] geometries = JsonToGeometries2(json, false, out gtype);
            if (gtype != null)
                geomType = (esriGeometryType)gtype;
            return geometries;
        }

        /// <summary>
        /// Returns the geometries represented in the input text -- assumes it's in JSON format
        /// points: x1,y1,x2,y2,...
        /// no other geometry types supported.
        /// includeEnvelope determines whether or not to allow esriGeometryEnvelope as an output type
        /// geomType is null when the geometries are envelopes
        /// </summary>
        /// <param name="json"></param>
        /// <param name="includeEnvelope"></param>
        /// <param name="geomType"></param>
        /// <returns></returns>
        public static WSGeometry[] JsonToGeometries2(string json, bool includeEnvelope, out esriGeometryType? geomType)
        {
            geomType = null;
            if (!String.IsNullOrEmpty(json) && !json.StartsWith("{"))
            {
                try
                {
                    string[] tokens = json.Replace(" ", "").Split(',');
                    if (tokens.Length % 2 == 1)
                        throw new ArgumentException();
                    int numPoints = tokens.Length / 2;
                    PointN[] points = new PointN[numPoints];
                    for (int i = 0, j = 0; i < numPoints; i++ )
                    {
                        PointN p = new PointN();
                        p.X = Convert.ToDouble(tokens[j++], CultureInfo.InvariantCulture);
                        p.Y = Convert.ToDouble(tokens[j++], CultureInfo.InvariantCulture);
                        points[i] = p;
                    }
                    geomType = esriGeometryType.esriGeometryPoint;
                    return points;
                }
                catch (Exception ex)
                {
                    throw new ArgumentException(GetString("Rest_InvalidGeometryFormat"), ex);
                }
            }

            WSGeometry[] geoms = null;
            geomType = null;

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            IDictionary jsonObj = serializer.DeserializeObject(json) as IDictionary;

            if (jsonObj == null)
                throw new ArgumentException(GetString("Rest_InvalidGeometryFormat"));

            if (jsonObj.Keys.Contains("url"))
            {
                string url = jsonObj["url"] as string;
                try
                {
                    // Issue a GET to 'url'

                    WebClient wc = new WebClient();
                    string getText = wc.DownloadString(WebUrl(url));
                    jsonObj = serializer.DeserializeObject(getText) as IDictionary;
                }
                catch (Exception ex)
                {
                    string msg = String.Format(GetString("Rest_UnableToReadFromURL"), url);
                    Logger.Error(msg);
                    throw new RestException(msg, ex, System.Net.HttpStatusCode.InternalServerError);
                }
            }

            if (!jsonObj.ContainsKey("geometryType"))
                throw new ArgumentException(String.Format(GetString("Rest_UnspecifiedPropertyValue"), "geometryType"));

            bool useEnvelope = false;

            string geomTypeStr = (string)jsonObj["geometryType"];

            if (includeEnvelope && String.Compare(geomTypeStr, "esriGeometryEnvelope", true) == 0)
                useEnvelope = true;
            else if (!Enum.IsDefined(typeof(esriGeometryType), geomTypeStr))
                throw new ArgumentException(String.Format(GetString("Rest_InvalidGeometryTypeValue"), geomTypeStr));

            if (!useEnvelope)
                geomType = (esriGeometryType)Enum.Parse(typeof(esriGeometryType), geomTypeStr);

            if (!jsonObj.Keys.Contains("geometries"))
                throw new ArgumentException(String.Format(GetString("Rest_UnspecifiedPropertyValue"), "geometries"));

            SpatialReference sr = null;
            if (jsonObj.ContainsKey("spatialReference"))
                sr = GetJsonSpatialReference(jsonObj["spatialReference"]);

            object[] gs = jsonObj["geometries"] as object[];

            if (gs != null && gs.Length > 0)
            {
                geoms = new WSGeometry[gs.Length];
                for (int i = 0; i < gs.Length; i++)
                {
                    if (!useEnvelope)
                    {
                        geoms[i] = GetGeometry((Dictionary<string, object>)gs[i], geomType.Value, sr);
                    }
                    else
                    {
                        geoms[i] = GetEnvelope((Dictionary<string, object>)gs[i], sr);
                    }
                }
            }

            return geoms;
        }

        /// <summary>
        /// Given a spatial-reference-less geometry in json and geometry-type,
        /// return a Geometry value.  Null is returned if the input json is null
        /// </summary>
        /// <param name="json"></param>
        /// <param name="sr"></param>
        /// <returns></returns>
        public static WSGeometry GetGeometry(Dictionary<string, object> json, WSGeometryType geomType,
            SpatialReference sr)
        {
            if (json == null)
                return null;

            try
            {
                if (geomType == WSGeometryType.esriGeometryPoint)
                {
                    // PointN

                    PointN point = new PointN();
                    point.X = Convert.ToDouble(json["x"], CultureInfo.InvariantCulture);
                    point.Y = Convert.ToDouble(json["y"], CultureInfo.InvariantCulture);
                    if (json.ContainsKey("spatialReference"))
                    {
                        point.SpatialReference = GetJsonSpatialReference(json["spatialReference"]);
                    }
                    else if (sr != null)
                    {
                        point.SpatialReference = sr;
                    }
                    return point;
                }
                if (geomType == WSGeometryType.esriGeometryPolyline)
                {
                    // PolyLineN

                    PolylineN polyline = new PolylineN();
                    object[] paths = json["paths"] as object[];
                    if (paths != null)
                    {
                        int numPaths = paths.Length;
                        Path[] path = new Path[numPaths];
                        for (int i = 0; i < numPaths; i++)
                        {
                            object[] points = paths[i] as object[];
                            int numPoints = points.Length;
                            PointN[] ps = new PointN[numPoints];
                            for (int j = 0; j < numPoints; j++)
                            {
                                object[] point = points[j] as object[];
                                ps[j] = new PointN();
                                ps[j].X = Convert.ToDouble(point[0], CultureInfo.InvariantCulture);
                                ps[j].Y = Convert.ToDouble(point[1], CultureInfo.InvariantCulture);
                            }
                            path[i] = new Path();
                            path[i].PointArray = ps;
                        }
                        polyline.PathArray = path;
                    }
                    if (json.ContainsKey("spatialReference"))
                    {
                        polyline.SpatialReference = GetJsonSpatialReference(json["spatialReference"]);
                    }
                    else if (sr != null)
                    {
                        polyline.SpatialReference = sr;
                    }
                    return polyline;
                }
                if (geomType == WSGeometryType.esriGeometryPolygon)
                {
                    // PolygonN

                    PolygonN polygon = new PolygonN();
                    object[] rings = json["rings"] as object[];
                    if (rings != null)
                    {
                        int numRings = rings.Length;
                        Ring[] ring = new Ring[numRings];
                        for (int i = 0; i < numRings; i++)
                        {
                            object[] points = rings[i] as object[];
                            int numPoints = points.Length;
                            PointN[] ps = new PointN[numPoints];
                            for (int j = 0; j < numPoints; j++)
                            {
                                object[] point = points[j] as object[];
                                ps[j] = new PointN();
                                ps[j].X = Convert.ToDouble(point[0], CultureInfo.InvariantCulture);
                                ps[j].Y = Convert.ToDouble(point[1], CultureInfo.InvariantCulture);
                            }
                            ring[i] = new Ring();
                            ring[i].PointArray = ps;
                        }
                        polygon.RingArray = ring;
                    }
                    if (json.ContainsKey("spatialReference"))
                    {
                        polygon.SpatialReference = GetJsonSpatialReference(json["spatialReference"]);
                    }
                    else if (sr != null)
                    {
                        polygon.SpatialReference = sr;
                    }
                    return polygon;
                }
                if (geomType == WSGeometryType.esriGeometryMultipoint)
                {
                    // MultiPointN

                    MultipointN multipoint = new MultipointN();
                    object[] points = json["points"] as object[];
                    if (points != null)
                    {
                        int numPoints = points.Length;
                        PointN[] ps = new PointN[numPoints];
                        for (int i = 0; i < numPoints; i++)
                        {
                            object[] point = points[i] as object[];
                            ps[i] = new PointN();
                            ps[i].X = Convert.ToDouble(point[0], CultureInfo.InvariantCulture);
                            ps[i].Y = Convert.ToDouble(point[1], CultureInfo.InvariantCulture);
                        }
                        multipoint.PointArray = ps;
                    }
                    if (json.ContainsKey("spatialReference"))
                    {
                        multipoint.SpatialReference = GetJsonSpatialReference(json["spatialReference"]);
                    }
                    else if (sr != null)
                    {
                        multipoint.SpatialReference = sr;
                    }
                    return multipoint;
                }
                return null;
            }
            catch (Exception ex)
            {
                throw new ArgumentException(GetString("Rest_InvalidGeometryFormat"), ex);
            }
        }

        /// <summary>
        /// Returns the envelope with the specified spatial reference
        /// </summary>
        /// <param name="json"></param>
        /// <param name="sr"></param>
        /// <returns></returns>
        public static WSGeometry GetEnvelope(Dictionary<string, object> json, SpatialReference sr)
        {
            try
            {
                EnvelopeN env = new EnvelopeN();
                env.SpatialReference = sr;
                env.XMin = Convert.ToDouble(json["xmin"], CultureInfo.InvariantCulture);
                env.XMax = Convert.ToDouble(json["xmax"], CultureInfo.InvariantCulture);
                env.YMin = Convert.ToDouble(json["ymin"], CultureInfo.InvariantCulture);
                env.YMax = Convert.ToDouble(json["ymax"], CultureInfo.InvariantCulture);
                if (json.ContainsKey("spatialReference"))
                {
                    env.SpatialReference = GetJsonSpatialReference(json["spatialReference"]);
                }
                return env;
            }
            catch (Exception ex)
            {
                throw new ArgumentException(GetString("Rest_InvalidGeometryFormat"), ex);
            }
        }

        /// <summary>
        /// Get the json spatial reference as a Descriptor.
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static SpatialReference GetJsonSpatialReference(object json)
        {
            Dictionary<string, object> jsonSR = json as Dictionary<string, object>;
            if (jsonSR != null)
            {
                try
                {
                    int wkid = (int)jsonSR["wkid"];
                    return WKIDToSpatialReference(wkid);
                }
                catch
                {
                    // nom nom, fall thru to return null at end
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a url given for geometries or features if it is a web (http or https) address;
        /// any other kind, such as a file of the server, is refused.
        /// </summary>
        public static string WebUrl(string url)
        {
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                return url;
            throw new ArgumentException(String.Format(GetString("Rest_UnableToReadFromURL"), url));
        }

        /// <summary>
        /// Converts the json string into one or more polygon features. Throws ArgumentExceptions
        /// if the json string could not be turned into Polygons.
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static PolygonN[] JsonToPolygons(string json)
        {
            PolygonN[] polygons = null;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            object[] jsonFeatures = serializer.DeserializeObject(json) as object[];
            if (jsonFeatures == null)
            {
                IDictionary jsonObj = serializer.DeserializeObject(json) as IDictionary;
                if (jsonObj != null && jsonObj.Keys.Contains("url"))
                {
                    string url = jsonObj["url"] as string;
                    try
                    {
                        // Issue a GET to 'url'

                        WebClient wc = new WebClient();
                        string getText = wc.DownloadString(WebUrl(url));
                        jsonFeatures = serializer.DeserializeObject(getText) as object[];
                    }
                    catch (Exception ex)
                    {
                        string msg = String.Format(GetString("Rest_UnableToReadFromURL"), url);
                        Logger.Error(msg);
                        throw new RestException(msg, ex, System.Net.HttpStatusCode.InternalServerError);
                    }
                }
            }
            if (jsonFeatures == null)
                throw new ArgumentException(GetString("Rest_InvalidGeometryFormat"));
            if (jsonFeatures.Length > 0)
            {
                polygons = new PolygonN[jsonFeatures.Length];
                for (int i = 0; i < jsonFeatures.Length; i++)
                {
                    polygons[i] = GetGeometry((Dictionary<string, object>)jsonFeatures[i],
                        esriGeometryType.esriGeometryPolygon,
                        null) as PolygonN;
                }
            }

            return polygons;
        }

        /// <summary>
        /// Converts the json string into one or more polyline features. Throws ArgumentExceptions
        /// if the json string could not be turned into Polylines.
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static PolylineN[] JsonToPolylines(string json)
        {
            PolylineN[] polylines = null;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            object[] jsonFeatures = serializer.DeserializeObject(json) as object[];
            if (jsonFeatures == null)
            {
                IDictionary jsonObj = serializer.DeserializeObject(json) as IDictionary;
                if (jsonObj != null && jsonObj.Keys.Contains("url"))
                {
                    string url = jsonObj["url"] as string;
                    try
                    {
                        // Issue a GET to 'url'

                        WebClient wc = new WebClient();
                        string getText = wc.DownloadString(WebUrl(url));
                        jsonFeatures = serializer.DeserializeObject(getText) as object[];
                    }
                    catch (Exception ex)
                    {
                        string msg = String.Format(GetString("Rest_UnableToReadFromURL"), url);
                        Logger.Error(msg);
                        throw new RestException(msg, ex, System.Net.HttpStatusCode.InternalServerError);
                    }
                }
            }
            if (jsonFeatures == null)
                throw new ArgumentException(GetString("Rest_InvalidGeometryFormat"));
            if (jsonFeatures.Length > 0)
            {
                polylines = new PolylineN[jsonFeatures.Length];
                for (int i = 0; i < jsonFeatures.Length; i++)
                {
                    polylines[i] = GetGeometry((Dictionary<string, object>)jsonFeatures[i],
                        esriGeometryType.esriGeometryPolyline,
                        null) as PolylineN;
                }
            }

            return polylines;
        }

        private static ResourceManager ResourceManager
        {
            get
            {
                if (rm == null)
                {
                    Type t = typeof(RestUtils);
                    string resourceName = t.Namespace + ".Resources.Resources";
                    rm = new ResourceManager(resourceName, t.Module.Assembly);
                }
                return rm;
            }
        }

        /// <summary>
        /// Returns the tile matrix boundary tile coordinates for the specified envelope and
        /// tile info and lod info and tile cache info.
        /// </summary>
        /// <param name="env"></param>
        /// <param name="tci"></param>
        /// <param name="levelID"></param>
        /// <returns></returns>
        public static int[][] GetBoundaryTileCoords(EnvelopeN env, TileCacheInfo tci, int levelID)
        {
            try
            {
                PointN tileOrigin = (PointN)tci.TileOrigin;
                LODInfo lod = GetLODInfoById(levelID, tci.LODInfos);
                double res = lod.Resolution;
                double tw = tci.TileCols * res;
                double th = tci.TileRows * res;
                int uRow = (int)Math.Floor((tileOrigin.Y - env.YMax) / th);
                int uCol = (int)Math.Floor((env.XMin - tileOrigin.X) / tw);
                int lRow = (int)Math.Floor((tileOrigin.Y - env.YMin) / th);
                int lCol = (int)Math.Floor((env.XMax - tileOrigin.X) / tw);
                return new int[][] { new int[] { uRow < 0 ? 0 : uRow, uCol < 0 ? 0 : uCol }, new int[] { lRow < 0 ? 0 : lRow, lCol < 0 ? 0 : lCol }};
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the LODInfo based on the specified levelId
        /// </summary>
        /// <param name="levelID"></param>
        /// <param name="lods"></param>
        /// <returns></returns>
        internal static LODInfo GetLODInfoById(int levelID, LODInfo[] lods)
        {
            if (lods != null)
            {
                foreach (LODInfo li in lods)
                {
                    if (li.LevelID == levelID)
                        return li;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the current configuration based on where the config could be found.
        /// </summary>
        /// <returns></returns>
        internal static RestAppConfig GetRestAppConfig(HttpContext context)
        {
            RestAppConfig restConfig = HttpRuntime.Cache["restAppConfig"] as RestAppConfig;
            if (restConfig == null)
            {
                ClearCache(context);
                restConfig = new RestAppConfig(context);
                if (restConfig.SecurityCheckFailed)
                {
                    Logger.Warn("Unable to check security setting.");
                }
                else if (restConfig.SecurityEnabled)
                {
                    Logger.Info("Security is enabled.");
                }
                else
                {
                    Logger.Info("Security is NOT enabled.");
                }
            }
            return restConfig;
        }

        internal static bool ReadFromCache<T>(string key, ref T value)
        {
            if (HttpContext.Current.Cache[key] != null)
            {
                value = (T)HttpContext.Current.Cache[key];
                return true;
            }
            return false;
        }

        private static CacheDependency CacheDependency
        {
            get
            {
                return new CacheDependency(null, new string[] { "restCacheKey" }, DateTime.Now);
            }
        }

        internal static T AddToCache<T>(HttpContext context, string key, T value)
        {
            // don't use absolute since we want the dependency
            context.Cache.Insert(key, value, CacheDependency);
            return value;
        }

        internal static void ClearCache(HttpContext context)
        {
            context.Cache.Remove("restCacheKey");
            context.Cache.Insert("restCacheKey", DateTime.Now.ToString());
        }

        internal static bool IsAnonymousTokenAccessAllowed(AGSServerConnection connection)
        {
            HttpContext context = HttpContext.Current;
            RestAppConfig restConfig = RestUtils.GetRestAppConfig(context);
            if (restConfig.RequireToken)
            {
                RestRequest restRequest = RestRequest.GetRestRequest(context);
                IPermissionsManager mgr = connection.ServerObjectManager as IPermissionsManager;
                return mgr != null && mgr.CheckPermission("?,*", restRequest.Resource, "*");
            }
            return true;
        }

        /// <summary>
        /// Returns the param value from the request that matches the specified name. The
        /// parameter name is case insensitive.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="request"></param>
        /// <returns></returns>
        internal static string GetParamIgnoreCase(string name, HttpRequest request)
        {
            NameValueCollection values = request.QueryString;
            foreach (string varName in values.Keys)
            {
                if (!String.IsNullOrEmpty(varName) && String.Compare(varName, name, true) == 0)
                    return request.QueryString[varName];
            }
            values = request.Form;
            foreach (string varName in values.Keys)
            {
                if (!String.IsNullOrEmpty(varName) && String.Compare(varName, name, true) == 0)
                    return request.Form[varName];
            }
            return null;
        }

        /// <summary>
        /// Returns the raw URI from the request. No querystring info is included.
        /// No leading '/' is included. The method assumes that the actual URI started
        /// with a '/' which would be the norm.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        internal static string GetRawURI(HttpRequest request)
        {
            string raw = request.RawUrl;
            int pos = raw.IndexOf("?");
            if (pos != -1)
                raw = raw.Substring(0, pos);
            if (raw.Length == request.ApplicationPath.Length)
                return raw;
            return raw.Substring(request.ApplicationPath.Length + 1);
        }

        internal static string GetHost(HttpContext context)
        {
            string host = context.Request.ServerVariables["SERVER_NAME"];
            if (context.Request.Headers["X-Forwarded-Host"] != null)
            {
                host = context.Request.Headers["X-Forwarded-Host"];
            }
            else if (context.Request.Headers["Host"] != null)
            {
                host = context.Request.Headers["Host"];
            }
            return host;
        }

        internal static AdminToken GetAdminToken(HttpRequest request)
        {
            string value = GetParamIgnoreCase("a", request);
            if (value == null)
            {
                // Look into our "cookies"
                HttpCookie cookie = request.Cookies["a"];
                if (cookie != null)
                {
                    value = cookie.Value;
                }
            }

            if (!String.IsNullOrEmpty(value))
            {
                // Look into our token store
                return AdminToken.FromString(value);                
            }
            return null;
        }

        internal static void ClearToken(string name)
        {
            HttpCookie cookie = new HttpCookie(name, "");
            cookie.Expires = DateTime.Now.AddYears(-30);
            HttpContext.Current.Response.Cookies.Add(cookie);
        }

        internal static string EnvelopeToString(EnvelopeN envelope)
        {
            if (envelope == null)
                return "";

            return string.Format(CultureInfo.InvariantCulture, "xmin={0},ymin={1},xmax={2},ymax={3}", envelope.XMin,
                envelope.YMin, envelope.XMax, envelope.YMax);
        }

        /// <summary>
        /// Returns the closest zoom level to the given envelope (in whatever SR the envelope is)
        /// </summary>
        /// <param name="env"></param>
        /// <param name="tci"></param>
        /// <returns></returns>
        internal static LODInfo GetClosestLodInfo(EnvelopeN env, TileCacheInfo tci)
        {
            if (tci == null || env == null)
                return null;

            // We want to figure out which LOD to use. We can do this by
            // looking at the 
            //  "geographic extent
            //  "width and height of tile
            //  "tile width and height in pixels
            LODInfo[] lods = tci.LODInfos;
            int lodcount = lods == null ? 0 : lods.Length;

            if (lodcount == 0)
                return null;

            LODInfo lod = null; // returned LODinfo value

            int tileWsize = tci.TileCols; // In pixels, suppose tiles are square

            double width = Math.Abs(env.XMax - env.XMin);

            double error = -1;
            double deltaWidth;
            foreach (LODInfo linfo in lods)
            {
                deltaWidth = Math.Abs(width - tileWsize * linfo.Resolution);
                if (error >= 0 && deltaWidth > error)  // this assumes we go from coarse to fine...
                    break;
                lod = linfo;
                error = deltaWidth;
            }

            return lod;
        }

        /// <summary>
        /// Calculates a tile envelope from tileRow, tileCol and LODinfo and tilecacheinfo
        /// The tileorigin is used as the upper left corner of of the cached data.
        /// </summary>
        /// <param name="tileRow"></param>
        /// <param name="tileCol"></param>
        /// <param name="lodInfo"></param>
        /// <returns></returns>
        internal static EnvelopeN GetTileEnvelope(int tileRow, int tileCol, LODInfo lod, TileCacheInfo tci)
        {
            if (lod == null || tci == null)
                return null;
            EnvelopeN env = new EnvelopeN();
            double res = lod.Resolution;
            double tw = tci.TileCols * res;
            double th = tci.TileRows * res;
            PointN sp = (PointN)tci.TileOrigin;
            double originX = sp.X;
            double originY = sp.Y;
            env.XMin = originX + (tileCol) * tw;
            env.YMax = originY - (tileRow) * th;
            env.XMax = originX + (tileCol + 1) * tw;
            env.YMin = originY - (tileRow + 1) * th;
            env.SpatialReference = tci.SpatialReference;
            return env;
        }


        /// <summary>
        /// Returns an envelope in geographic lat-lon coordinates that covers the requested
        /// envelope (in case the given envelope is in a projected or some other SR)
        /// </summary>
        /// <param name="env"></param>
        /// <returns></returns>
        internal static EnvelopeN ToGeographicExtent(EnvelopeN env)
        {
            if (env == null || env.SpatialReference == null)
                return null;

            if (env.SpatialReference is GeographicCoordinateSystem)
                return env;

            // Check for web mercator
            if (env.SpatialReference.WKT.ToLower().Contains("wgs_1984_web_mercator"))
            {
                return MercatorUtils.Project(env);
            }
            else
            {
                IServerContext ctx = GetContext();
                IEnvelope aoEnv = Converter.ValueObjectToComObject(env, ctx) as IEnvelope;
                ISpatialReference wgs84 = GetWGS84SpatialReference(ctx);

                //Project the envelope
                aoEnv.Project(wgs84);

                return Converter.ComObjectToValueObject(aoEnv, ctx, typeof(EnvelopeN)) as EnvelopeN;
            }
        }

        /// <summary>
        /// Returns an envelope that lies within the world horizen -- useful when trying
        /// to figure time extents for things.
        /// </summary>
        /// <param name="env"></param>
        /// <returns></returns>
        internal static EnvelopeN ClipToHorizon(EnvelopeN ext)
        {
            SpatialReference sr = ext.SpatialReference;
            if (sr == null)
                return ext;

            if (sr is GeographicCoordinateSystem)
                return ext;

            int? wkid = sr.WKID;
            if (wkid != null && Constants.SupportedRegionWKIDs.Contains((int)wkid))
                return ClipToHorizon(ext,
                    new double[] { -20037508.3427870, -20037508.3427870,
                    20037508.3427870, 20037508.3427870 });
            return ext;
        }

        internal static EnvelopeN ClipToHorizon(EnvelopeN ext, double[] horizon)
        {
            // [0] = xmin, [1] = ymin, [2] = xmax, [3] = ymax
            double[] a = new double[] { ext.XMin, ext.YMin, ext.XMax, ext.YMax };
            bool needsClipping = false;
            for (int i = 0; i < a.Length; i++)
            {
                if (i < 2)
                {
                    if (a[i] < horizon[i])
                    {
                        needsClipping = true;
                        a[i] = horizon[i];
                    }
                }
                else
                {
                    if (a[i] > horizon[i])
                    {
                        needsClipping = true;
                        a[i] = horizon[i];
                    }
                }
            }
            if (!needsClipping)  // work as usual
                return ext;

            // Just make a clone
            EnvelopeN newExt = Copy(ext);
            newExt.XMin = a[0];
            newExt.YMin = a[1];
            newExt.XMax = a[2];
            newExt.YMax = a[3];
            return newExt;
        }

        internal static Identity GetIdentity()
        {
            return GetIdentity(HttpContext.Current);
        }

        /// <summary>
        /// Returns the identity to use based on whether or not the service
        /// runs by impersonating the requesting client or as some hard coded
        /// user.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        internal static Identity GetIdentity(HttpContext ctx)
        {
            RestAppConfig appCfg = GetRestAppConfig(ctx);
            if (appCfg.RestConfig.Impersonate)
            {
                return Identity.FromString(appCfg.RestConfig.GISServer.Identity.EncodedString);;
            }
            return null;
        }

        /// <summary>
        /// Returns the WGS84 (4326) spatial reference -- it returns the
        /// same object each time after it's created since those values
        /// are read-only
        /// </summary>
        /// <returns></returns>
        private static ISpatialReference GetWGS84SpatialReference(IServerContext ctx)
        {
            HttpContext context = HttpContext.Current;
            ISpatialReference wgs84 = context.Items["wgs84sr_key"] as ISpatialReference;
            if (wgs84 == null)
            {
                ISpatialReferenceFactory srFactory = (ISpatialReferenceFactory)
                    ctx.CreateObject("esriGeometry.SpatialReferenceEnvironment");
                wgs84 = srFactory.CreateGeographicCoordinateSystem(4326);
                context.Items["wgs84sr_key"] = wgs84;
            }
            return wgs84;
        }

        /// <summary>
        /// Returns a ServerContext to use
        /// </summary>
        /// <returns></returns>
        private static IServerContext GetContext()
        {
            HttpContext context = HttpContext.Current;
            IServerContext ctx = context.Items["context_key"] as IServerContext;
            if (ctx == null)
            {
                RestAppConfig appcfg = GetRestAppConfig(context);
                GISServer service = appcfg.RestConfig.GISServer;
                Identity identity = GetIdentity();
                AGSServerConnection conn =
                    new AGSServerConnection(service.ServerName, identity, true);
                ctx = conn.ServerObjectManager.CreateServerContext("", "");
                context.Items["context_key"] = ctx;
                context.Items["connection_key"] = conn;
            }
            return ctx;
        }

        /// <summary>
        /// Assumes the ring was constructed properly -- in other words,
        /// has enough points to make a valid ring and is closed.
        /// </summary>
        /// <param name="ring">An array of points</param>
        /// <returns>True if clockwise, false if otherwise</returns>
        internal static bool IsRingCW(Ring ring)
        {
            if (ring == null)
                return true;
            double sum = 0;
            Point[] points = ring.PointArray;
            if (points == null)
                return true;
            int numPoints = points.Length;
            if (numPoints <= 0)
                return true;
            PointN current = null, next = null;
            for (int i = 0; i < numPoints; i++)
            {
                // Get current point and next point in ring
                current = (PointN)points[i];
                next = (PointN)points[(i + 1) % numPoints];
                sum += current.X * next.Y - next.X * current.Y;
            }
            if (sum > 0)
            {
                // In this case we're in counte
                return false;
            }
            // In this case we're in CW mode
            return true;
        }

        internal static double ToMillisecondsSinceEpoch(DateTime dateTime)
        {
            DateTime gmtDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            DateTime localDate = gmtDate.ToLocalTime();
            return (dateTime - localDate).TotalMilliseconds;
        }

        internal static DateTime ToDateTime(double millisecondsSinceEpoch)
        {
            DateTime gmtDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            DateTime localDate = gmtDate.ToLocalTime();
            return localDate.AddMilliseconds(millisecondsSinceEpoch);
        }

        #region JSON

        /// <summary>
        /// Returns a RestException because the format specified was incorrec.
        /// </summary>
        /// <returns></returns>
        internal static RestException GetInvalidFormatException()
        {
            return new RestException(RestUtils.GetString("Rest_UnsupportedFormat"), null, System.Net.HttpStatusCode.BadRequest);
        }

        #endregion
    }
}
