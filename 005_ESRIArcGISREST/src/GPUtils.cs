/*
 * Turns string parameter values from REST requests into ArcGIS Server geoprocessing values,
 * choosing the conversion from the parameter's declared data type. ConvertToGPValue parses scalar
 * types directly. For structured types it decodes the string as JSON into a dictionary and passes
 * it to a builder for that type. Raster and data-file builders download the referenced content and
 * embed the bytes. Record-set builders use the parameter's existing RecordSet as a schema template
 * and fill records through CreateRecordSet, which may first replace the JSON with a document
 * fetched from a "url". Most unusable input yields null, but missing keys, bad formats and failed
 * downloads throw.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Web.Script.Serialization;
using System.Globalization;
using System.Threading;

using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST
{
    using Geometry = ESRI.ArcGIS.ADF.ArcGISServer.Geometry;
    /// <summary>
    /// Stateless static helpers; every member works only on its arguments.
    /// </summary>
    class GPUtils
    {
        /// <summary>
        /// Null gives false, and so does any type not listed. The two raster types count as simple
        /// only when resultMapServerName is null or empty.
        /// </summary>
        public static bool IsSimpleGpDataType(GPValue gpValue, string resultMapServerName)
        {
            if (gpValue == null)
                return false;

            bool hasResultMapServer = !string.IsNullOrEmpty(resultMapServerName);

            // && binds tighter than ||, so the result-map-server condition applies only to the two
            // raster checks.
            if (gpValue is GPBoolean ||
                gpValue is GPDate ||
                gpValue is GPDouble ||
                gpValue is GPLinearUnit ||
                gpValue is GPLong ||
                gpValue is GPString ||
                gpValue is GPDataFile ||
                gpValue is GPRasterData && !hasResultMapServer ||
                gpValue is GPRasterDataLayer && !hasResultMapServer)
                return true;

            return false;
        }

        /// <summary>
        /// Finds the first field of geometry type and reports its geometry type, spatial reference
        /// and position. On a null record set, missing fields or no geometry field, it returns
        /// false and leaves the outputs at esriGeometryNull, null and -1.
        /// </summary>
        public static bool GetGeomFromFields(RecordSet rs, out esriGeometryType geomType, out SpatialReference spatialReference, out int geomIndex)
        {
            geomType = esriGeometryType.esriGeometryNull; // set default values
            spatialReference = null;
            geomIndex = -1;

            if (rs == null || rs.Fields == null || rs.Fields.FieldArray == null)
                return false;

            foreach (Field field in rs.Fields.FieldArray)
            {
                if (field.Type == esriFieldType.esriFieldTypeGeometry)
                {
                    geomType = field.GeometryDef.GeometryType;
                    spatialReference = field.GeometryDef.SpatialReference;
                    // foreach has no index, so IndexOf looks up this same field's position in the
                    // array.
                    geomIndex = Array.IndexOf(rs.Fields.FieldArray, field);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Null or empty input, an unrecognised DataType, or a failed TryParse all leave gpValue
        /// null. For long, double and bool, the TryParse overloads use the current thread culture,
        /// so accepted number formats such as the decimal separator depend on it.
        /// </summary>
        public static GPValue ConvertToGPValue(GPParameterInfo param, string value)
        {
            GPValue gpValue = null;

            if (String.IsNullOrEmpty(value))
                return null;

            switch (param.DataType)
            {
                case "GPString":
                    gpValue = new GPString { Value = value };
                    break;

                case "GPLong":
                    int i;
                    if (!int.TryParse(value, out i))
                        break;
                    gpValue = new GPLong { Value = i };
                    break;

                case "GPDouble":
                    double d;
                    if (!double.TryParse(value, out d))
                        break;
                    gpValue = new GPDouble { Value = d };
                    break;

                case "GPBoolean":
                    bool b;
                    if (!bool.TryParse(value, out b))
                        break;
                    gpValue = new GPBoolean { Value = b };
                    break;

                // From here on each case decodes JSON. If the value is not a JSON object, `as`
                // yields a null dictionary, so the builders expect the value to be an object.
                case "GPLinearUnit":
                    {
                        JavaScriptSerializer serializer = new JavaScriptSerializer();
                        IDictionary<string, object> dictionary = serializer.DeserializeObject(value) as IDictionary<string, object>;
                        gpValue = ToGpLinearUnit(dictionary);
                        break;
                    }

                case "GPDate":
                    {
                        JavaScriptSerializer serializer = new JavaScriptSerializer();
                        IDictionary<string, object> dictionary = serializer.DeserializeObject(value) as IDictionary<string, object>;
                        gpValue = ToGpDate(dictionary);
                        break;
                    }

                case "GPDataFile":
                    {
                        JavaScriptSerializer serializer = new JavaScriptSerializer();
                        IDictionary<string, object> dictionary = serializer.DeserializeObject(value) as IDictionary<string, object>;
                        gpValue = ToGPDataFile(dictionary);
                        break;
                    }

                case "GPRasterData":
                    {
                        JavaScriptSerializer serializer = new JavaScriptSerializer();
                        IDictionary<string, object> dictionary = serializer.DeserializeObject(value) as IDictionary<string, object>;
                        gpValue = ToGPRasterData(dictionary);
                        break;
                    }

                case "GPRasterDataLayer":
                    {
                        JavaScriptSerializer serializer = new JavaScriptSerializer();
                        IDictionary<string, object> dictionary = serializer.DeserializeObject(value) as IDictionary<string, object>;
                        gpValue = ToGPRasterDataLayer(dictionary);
                        break;
                    }

                case "GPFeatureRecordSetLayer":
                    {
                        JavaScriptSerializer serializer = new JavaScriptSerializer();
                        IDictionary<string, object> dictionary = serializer.DeserializeObject(value) as IDictionary<string, object>;
                        // Record-set types need the parameter's current Value as a template,
                        // because the field schema comes from there and not from the JSON.
                        gpValue = ToGPFeatureRecordSetLayer(param.Value as GPFeatureRecordSetLayer, dictionary);
                        break;
                    }

                case "GPRecordSet":
                    {
                        JavaScriptSerializer serializer = new JavaScriptSerializer();
                        IDictionary<string, object> dictionary = serializer.DeserializeObject(value) as IDictionary<string, object>;
                        gpValue = ToGPRecordSet(param.Value as GPRecordSet, dictionary);
                        break;
                    }
            }

            return gpValue;
        }

        /// <summary>
        /// "url" must be present, or the indexer throws KeyNotFoundException. The content is
        /// downloaded and embedded, and an optional "format" is copied when it is a non-empty
        /// string; for example, "format": "tif" sets Format to "tif".
        /// </summary>
        private static GPValue ToGPRasterDataLayer(IDictionary<string, object> dictionary)
        {
            string url = (string)dictionary["url"];
            GDSData gdsData = CreateGDSData(url);
            if (gdsData != null)
            {
                var gpObject = new GPRasterDataLayer { Data = gdsData };
                // Because of the `as string` cast, a non-string "format", such as a number, is
                // treated as absent.
                object format = dictionary.ContainsKey("format") ? dictionary["format"] as string : null;
                if (!string.IsNullOrEmpty(format as string))
                {
                    gpObject.Format = format as string;
                }
                return gpObject;
            }
            return null;
        }

        /// <summary>
        /// Same rules as the raster layer builder, producing GPRasterData instead.
        /// </summary>
        private static GPValue ToGPRasterData(IDictionary<string, object> dictionary)
        {
            string url = (string)dictionary["url"];
            GDSData gdsData = CreateGDSData(url);
            if (gdsData != null)
            {
                var gpObject = new GPRasterData { Data = gdsData };
                object format = dictionary.ContainsKey("format") ? dictionary["format"] as string : null;
                if (!string.IsNullOrEmpty(format as string))
                {
                    gpObject.Format = format as string;
                }
                return gpObject;
            }
            return null;
        }

        /// <summary>
        /// Accepts only an object with exactly one key. With "url" plus "format", the count is 2
        /// and the result is null. A single key other than "url" throws KeyNotFoundException.
        /// </summary>
        private static GPValue ToGPDataFile(IDictionary<string, object> dictionary)
        {
            if (dictionary.Keys.Count == 1)
            {
                string url = (string)dictionary["url"];
                GDSData gdsData = CreateGDSData(url);
                if (gdsData != null)
                {
                    return new GPDataFile { Data = gdsData };
                }
            }
            return null;
        }

        /// <summary>
        /// Downloads the whole resource synchronously and stores the bytes uncompressed with
        /// embedded transport. Download errors propagate to the caller unwrapped.
        /// </summary>
        private static GDSData CreateGDSData(string url)
        {
            WebClient client = new WebClient();
            byte[] content = client.DownloadData(RestUtils.WebUrl(url));

            GDSData gdsData = new GDSData
            {
                EmbeddedData = content,
                TransportType = esriGDSTransportType.esriGDSTransportTypeEmbedded,
                Compressed = false
            };

            return gdsData;
        }

        /// <summary>
        /// "date" is read before the key count is checked, so its absence throws whatever the
        /// count. With one key it uses DateTime.Parse. With two keys, "format" must be the second
        /// key and is applied exactly, for example "yyyy-MM-dd", under the current thread culture.
        /// Any other count gives null.
        /// </summary>
        private static GPValue ToGpDate(IDictionary<string, object> dictionary)
        {
            GPDate gpDate = null;
            var dateString = (string)dictionary["date"];
            if (dictionary.Keys.Count == 1)
            {
                gpDate = new GPDate {Value = DateTime.Parse(dateString)};
            }
            else if (dictionary.Keys.Count == 2)
            {
                gpDate = new GPDate();
                var formatString = (string)dictionary["format"];
                gpDate.Value = DateTime.ParseExact(dateString, formatString, Thread.CurrentThread.CurrentCulture);
            }
            return gpDate;
        }

        /// <summary>
        /// Needs exactly two keys, "units" and "distance". Units must be an esriUnits member name
        /// (Enum.Parse, case-sensitive), such as "esriMeters". Distance is converted with the
        /// invariant culture, so 2.5 and "2.5" both give 2.5.
        /// </summary>
        private static GPValue ToGpLinearUnit(IDictionary<string, object> dictionary)
        {
            if (dictionary.Keys.Count == 2)
            {
                return new GPLinearUnit
                {
                    Units = (esriUnits) Enum.Parse(typeof (esriUnits), (string) dictionary["units"]),
                    Value = Convert.ToDouble(dictionary["distance"], CultureInfo.InvariantCulture)
                };
            }
            return null;
        }

        /// <summary>
        /// Needs a template with a RecordSet and Fields. The new records follow the template's
        /// field array and its shape and OID names. The template's Fields object is reused on the
        /// result, so any spatial reference that CreateRecordSet writes into it also changes the
        /// template.
        /// </summary>
        private static GPValue ToGPFeatureRecordSetLayer(GPFeatureRecordSetLayer inVal, IDictionary<string, object> dictionary)
        {
            if (inVal == null || inVal.RecordSet == null)
                return null;

            Fields fields = inVal.RecordSet.Fields;
            if (fields == null)
                return null;

            RecordSet rs = CreateRecordSet(dictionary, fields.FieldArray, inVal.ShapeFieldName, inVal.OIDFieldName);
            if (rs == null)
                return null;

            rs.Fields = fields;

            return new GPFeatureRecordSetLayer
            {
                ExceededTransferLimit = inVal.ExceededTransferLimit,
                ExceededTransferLimitSpecified = inVal.ExceededTransferLimitSpecified,
                LayerDrawingDescription = inVal.LayerDrawingDescription,
                OIDFieldName = inVal.OIDFieldName,
                ShapeFieldName = inVal.ShapeFieldName,
                RecordSet = rs
            };
        }

        /// <summary>
        /// Passes no shape field name, so CreateRecordSet reads no geometry. Records hold only OIDs
        /// and attributes.
        /// </summary>
        private static GPValue ToGPRecordSet(GPRecordSet inVal, IDictionary<string, object> dictionary)
        {
            if (inVal == null || inVal.RecordSet == null)
                return null;

            Fields fields = inVal.RecordSet.Fields;
            if (fields == null)
                return null;

            RecordSet rs = CreateRecordSet(dictionary, fields.FieldArray, null, inVal.OIDFieldName);
            if (rs == null)
                return null;

            rs.Fields = fields;

            return new GPRecordSet
            {
                ExceededTransferLimit = inVal.ExceededTransferLimit,
                ExceededTransferLimitSpecified = inVal.ExceededTransferLimitSpecified,
                OIDFieldName = inVal.OIDFieldName,
                RecordSet = rs
            };
        }

        /// <summary>
        /// Builds one Record per JSON feature, with values ordered as in the field array. It
        /// returns null when features are missing or empty, when no OID field is found, or, with a
        /// shape name, when the geometry field or any feature's geometry is unusable. The returned
        /// RecordSet has no Fields; callers assign them.
        /// </summary>
        private static RecordSet CreateRecordSet(IDictionary<string, object> dictionary, Field[] fields, string shapeFieldName, string oidFieldName)
        {
            // A "url" key replaces the whole dictionary with the JSON downloaded from it. Any
            // failure is rethrown as a RestException carrying status 500.
            if (dictionary.Keys.Contains("url"))
            {
                string url = dictionary["url"] as string;
                try
                {
                    WebClient webclient = new WebClient();
                    string jsonString = webclient.DownloadString(RestUtils.WebUrl(url));
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    dictionary = serializer.DeserializeObject(jsonString) as IDictionary<string, object>;
                }
                catch (Exception e)
                {
                    throw new RestException("Unable to from URL", e, HttpStatusCode.InternalServerError);
                }
            }

            // Only feature layers are checked for "features" here. For plain record sets the key
            // is a precondition of the indexer below.
            if (shapeFieldName != null && !dictionary.Keys.Contains("features"))
                return null;

            object[] features = dictionary["features"] as object[];
            int numFeatures = features.Length;
            // An empty features array gives null, so an empty set cannot be submitted.
            if (numFeatures <= 0)
                return null;

            // Uses the named OID field, or else the first OID-typed field; without either, no
            // records can be numbered.
            int oidIndex = GetOIDIndex(fields, oidFieldName);
            if (oidIndex < 0)
                return null;

            SpatialReference spatialReference = null;
            esriGeometryType geometryType = esriGeometryType.esriGeometryNull;
            int geomIndex = -1;

            if (shapeFieldName != null)
            {
                geomIndex = GetGeometryIndex(fields, shapeFieldName);
                if (geomIndex < 0)
                    return null;

                geometryType = fields[geomIndex].GeometryDef.GeometryType;
                // A top-level spatialReference is written into the template field's geometry
                // definition and also passed into each feature's geometry.
                if (dictionary.ContainsKey("spatialReference"))
                {
                    spatialReference = RestUtils.GetJsonSpatialReference(dictionary["spatialReference"]);
                    fields[geomIndex].GeometryDef.SpatialReference = spatialReference;
                }
            }

            int numFields = fields.Length;
            Record[] recordsArray = new Record[numFeatures];

            for (int i = 0; i < numFeatures; i++)
            {
                IDictionary<string, object> featureInfo = features[i] as IDictionary<string, object>;

                Geometry geometry = null;
                if (geomIndex >= 0)
                {
                    // One feature without usable geometry discards the whole record set, not just
                    // that feature.
                    if (!featureInfo.Keys.Contains("geometry"))
                        return null;

                    // JavaScriptSerializer produces Dictionary<string, object> for objects, so
                    // this cast matches the decoded JSON.
                    geometry = RestUtils.GetGeometry(featureInfo["geometry"] as Dictionary<string, object>, geometryType, spatialReference);
                    if (geometry == null)
                        return null;
                }

                IDictionary<string, object> attrDictionary = null;
                if (featureInfo.Keys.Contains("attributes"))
                    attrDictionary = featureInfo["attributes"] as Dictionary<string, object>;
                else
                    attrDictionary = new Dictionary<string, object>();

                object[] values = new object[numFields];
                for (int j = 0; j < numFields; j++)
                {
                    // OIDs are regenerated from position and start at 1, so the third feature gets
                    // OID 3 whatever the attributes say.
                    if (j == oidIndex)
                        values[j] = i + 1;
                    else if (j == geomIndex)
                        values[j] = geometry;
                    else
                    {
                        string fieldName = fields[j].Name;
                        esriFieldType fieldType = fields[j].Type;

                        if (attrDictionary.Keys.Contains(fieldName))
                        {
                            values[j] = GetConvertedValue(attrDictionary[fieldName], fieldType);
                        }
                        else
                        {
                            // For a missing attribute, the field's default value is used if it has
                            // one. Otherwise a non-nullable string gets "" and a non-nullable
                            // numeric field gets 0 in its own type. Nullable fields, and
                            // non-nullable fields of other types such as dates, stay null.
                            object defaultValue = fields[j].DefaultValue;
                            if (defaultValue != null)
                            {
                                values[j] = defaultValue;
                            }
                            else if (!fields[j].IsNullable)
                            {
                                if (fieldType == esriFieldType.esriFieldTypeString)
                                    values[j] = "";
                                else if (IsNumericFieldType(fieldType))
                                    values[j] = GetConvertedValue("0", fieldType);
                            }
                        }
                    }
                }

                recordsArray[i] = new Record {Values = values};
            }

            return new RecordSet {Records = recordsArray};
        }

        /// <summary>
        /// Only these four types get a zero default; OID, date and other types are excluded.
        /// </summary>
        private static bool IsNumericFieldType(esriFieldType fieldType)
        {
            return fieldType == esriFieldType.esriFieldTypeDouble ||
                   fieldType == esriFieldType.esriFieldTypeInteger ||
                   fieldType == esriFieldType.esriFieldTypeSingle ||
                   fieldType == esriFieldType.esriFieldTypeSmallInteger;
        }

        /// <summary>
        /// Null passes through, and unlisted field types return the value unchanged. Out-of-range
        /// values throw, for example 40000 into a small-integer field raises OverflowException. For
        /// dates, a number is converted with the invariant culture and passed to
        /// RestUtils.ToDateTime, while an object follows the ToGpDate rules.
        /// </summary>
        private static object GetConvertedValue(object val, esriFieldType fieldType)
        {
            if (val == null)
                return null;

            switch (fieldType)
            {
                case esriFieldType.esriFieldTypeString:
                    return Convert.ToString(val);
                case esriFieldType.esriFieldTypeDouble:
                    return Convert.ToDouble(val);
                case esriFieldType.esriFieldTypeInteger:
                    return Convert.ToInt32(val);
                case esriFieldType.esriFieldTypeSingle:
                    return Convert.ToSingle(val);
                case esriFieldType.esriFieldTypeSmallInteger:
                    return Convert.ToInt16(val);
                case esriFieldType.esriFieldTypeDate:
                    if (!(val is IDictionary<string, object>))
                        return RestUtils.ToDateTime(Convert.ToDouble(val, CultureInfo.InvariantCulture));
                    var dateInfo = ToGpDate(val as IDictionary<string, object>) as GPDate;
                    if (dateInfo != null)
                        return dateInfo.Value;
                    else
                        return null;
                default:
                    return val;
            }
        }

        /// <summary>
        /// Returns the position of the first field whose name equals fieldName exactly, or -1 for a
        /// null or empty name or no match.
        /// </summary>
        private static int GetFieldIndex(Field[] fields, string fieldName)
        {
            if (!string.IsNullOrEmpty(fieldName))
            {
                for (int i = 0; i < fields.Length; i++)
                {
                    if (fields[i].Name == fieldName)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Falls back to the first field of OID type when the name is absent or not found, and
        /// returns -1 if there is none.
        /// </summary>
        private static int GetOIDIndex(Field[] fields, string oidFieldName)
        {
            int oidIndex = GetFieldIndex(fields, oidFieldName);
            if (oidIndex == -1)
            {
                for (int i = 0; i < fields.Length; i++)
                {
                    if (fields[i].Type == esriFieldType.esriFieldTypeOID)
                    {
                        oidIndex = i;
                        break;
                    }
                }
            }

            return oidIndex;
        }

        /// <summary>
        /// Same fallback for geometry: a name match first, otherwise the first geometry-typed
        /// field, otherwise -1.
        /// </summary>
        private static int GetGeometryIndex(Field[] fields, string geometryFieldName)
        {
            int geomIndex = GetFieldIndex(fields, geometryFieldName);
            if (geomIndex == -1)
            {
                for (int i = 0; i < fields.Length; i++)
                {
                    if (fields[i].Type == esriFieldType.esriFieldTypeGeometry)
                    {
                        geomIndex = i;
                        break;
                    }
                }
            }

            return geomIndex;
        }
    }
}
