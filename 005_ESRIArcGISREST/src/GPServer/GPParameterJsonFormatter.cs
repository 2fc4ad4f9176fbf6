/*
 * Serializes one geoprocessing job parameter to JSON as an object holding paramName, dataType and
 * value. WriteJsonResponse chooses how value is built from the runtime type of handler.Parameter.
 * Feature and raster results go out either as data or as a mapImage drawn by the MapServer
 * export-map classes; the mapImage form is used when a result map service is named and returnType
 * is not "data". Record sets share the WriteRecords loop, and any other parameter is written by
 * AppendGPValueProperty. Any failure while writing becomes an HTTP 500 RestException naming the
 * parameter and job.
 */
using System;
using System.Net;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GPServer
{
    class GPParameterJsonFormatter : JsonFormatter
    {
        /// <summary>
        /// Same object passed to the base constructor, kept with its concrete type for access to
        /// ParamName, Parameter, JobID, ResultMapServerName and ReturnType.
        /// </summary>
        GPParameterRequestHandler handler;

        public GPParameterJsonFormatter(GPParameterRequestHandler handler): 
            base(handler)
        {
            this.handler = handler;
        }
        
        /// <summary>
        /// paramName is written with WriteProperty and every later property with an Append call, so
        /// the writer places the separating commas. The type checks run in order and the first
        /// match wins; a parameter matching none goes to AppendGPValueProperty. The using block
        /// disposes the writer even when the catch throws.
        /// </summary>
        protected override void WriteJsonResponse()
        {
            using (JsonWriter jsonWriter = GetJsonWriter())
            {
                try
                {
                    jsonWriter.StartObject();
                    jsonWriter.WritePropertyIndented("paramName", handler.ParamName);
                    jsonWriter.AppendPropertyIndented("dataType", handler.ParameterInfo.DataType);

                    if (handler.Parameter is GPFeatureRecordSetLayer)
                    {
                        WriteFeatureRecordSetLayerResultParameter(jsonWriter);
                    }
                    else if (handler.Parameter is GPRasterDataLayer)
                    {
                        WriteGPRasterDataLayer(jsonWriter);
                    }
                    else if (handler.Parameter is GPRecordSet)
                    {
                        WriteRecordSet(jsonWriter);
                    }
                    else
                    {
                        jsonWriter.AppendGPValueProperty("value", handler.Parameter);
                    }

                    jsonWriter.EndObjectIndented();
                }
                catch
                {
                    // Every exception raised in the try, including those from the type-specific
                    // writers, is replaced by a 500 RestException. The localized message gets the
                    // parameter name as {0} and the job ID as {1}, and the original exception is
                    // not passed on.
                    String error = String.Format(GetString("Rest_GPParamNotAvailable"), handler.ParamName, handler.JobID);
                    throw new RestException(error, null, HttpStatusCode.InternalServerError);
                }
            }
        }

        /// <summary>
        /// Writes value as an object holding a features array and exceededTransferLimit. Passing -1
        /// as the geometry index makes WriteRecords emit attributes only, with every field
        /// included.
        /// </summary>
        private void WriteRecordSet(JsonWriter json)
        {
            GPRecordSet recordSetParam = handler.Parameter as GPRecordSet;
            json.StartAppendPropertyIndented("value");
            json.StartObject();
            json.StartPropertyIndented("features");
            json.StartArray();
            WriteRecords(json, recordSetParam.RecordSet, -1);
            json.EndArrayIndented();
            // The flag reaches the writer as the string "true" or "false".
            json.AppendPropertyIndented("exceededTransferLimit", recordSetParam.ExceededTransferLimit ? "true" : "false");
            json.EndObjectIndented();
        }

        /// <summary>
        /// The raster is returned as plain data when no result map service name is set, or when
        /// returnType equals "data" in any letter case. Because of the short-circuit, ToLower runs
        /// only when a name is present. Otherwise value becomes an object whose mapImage content
        /// comes from the export-map JSON formatter.
        /// </summary>
        private void WriteGPRasterDataLayer(JsonWriter json)
        {
            if (String.IsNullOrEmpty(handler.ResultMapServerName) || handler.ReturnType.ToLower() == "data")
            {
                json.AppendGPValueProperty("value", handler.Parameter);
                return;
            }

            json.StartAppendPropertyIndented("value");
            json.StartObject();

            // The export-map handler is built from this GP handler, so the map drawn comes from
            // what that handler carries for the job's result map service.
            ESRI.ArcGIS.REST.MapServer.ExportMapRequestHandler emrHandler = new ESRI.ArcGIS.REST.MapServer.ExportMapRequestHandler(handler);
            ESRI.ArcGIS.REST.MapServer.ExportMapJsonFormatter emrFormatter = new ESRI.ArcGIS.REST.MapServer.ExportMapJsonFormatter(emrHandler);
            json.StartPropertyIndented("mapImage");
            // WriteMap writes the mapImage content into the same writer; the EndObjectIndented
            // that follows closes the value object.
            emrFormatter.WriteMap(json);
            json.EndObjectIndented();
        }

        /// <summary>
        /// Uses the same data-or-map choice as WriteGPRasterDataLayer, but here value is always
        /// opened as an object before the branch.
        /// </summary>
        private void WriteFeatureRecordSetLayerResultParameter(JsonWriter json)
        {
            json.StartAppendPropertyIndented("value");
            json.StartObject();

            if (String.IsNullOrEmpty(handler.ResultMapServerName) || handler.ReturnType.ToLower() == "data")
            {
                GPFeatureRecordSetLayer featureRecordSetParam = handler.Parameter as GPFeatureRecordSetLayer;
                esriGeometryType geometryType;
                SpatialReference spatialReference;
                Int32 geomIdx;
                // GetGeomFromFields reports whether the record set has a geometry field and, if it
                // does, returns its geometry type, spatial reference and column index. When it
                // returns false, geometryType, spatialReference and features are all left out.
                if (GPUtils.GetGeomFromFields(featureRecordSetParam.RecordSet, out geometryType, out spatialReference, out geomIdx))
                {
                    // The enum member name, for example esriGeometryPolygon, is written as the
                    // geometryType text.
                    json.WritePropertyIndented("geometryType", System.Enum.GetName(typeof(esriGeometryType), geometryType));
                    json.AppendSpatialReferenceProperty("spatialReference", spatialReference);

                    json.StartAppendPropertyIndented("features");
                    json.StartArray();
                    // geomIdx tells WriteRecords which column holds the shape and keeps that
                    // column out of each record's attributes.
                    WriteRecords(json, featureRecordSetParam.RecordSet, geomIdx);
                    json.EndArrayIndented();
                }
                json.AppendPropertyIndented("exceededTransferLimit", featureRecordSetParam.ExceededTransferLimit ? "true" : "false");
            }
            else
            {
                ESRI.ArcGIS.REST.MapServer.ExportMapRequestHandler emrHandler = new ESRI.ArcGIS.REST.MapServer.ExportMapRequestHandler(handler);
                ESRI.ArcGIS.REST.MapServer.ExportMapJsonFormatter emrFormatter = new ESRI.ArcGIS.REST.MapServer.ExportMapJsonFormatter(emrHandler);
                json.StartPropertyIndented("mapImage");
                emrFormatter.WriteMap(json);
            }
            json.EndObjectIndented();
        }

        /// <summary>
        /// Writes one JSON object per record into an array the caller has already opened. A null
        /// record set or null Records writes nothing, which leaves an empty array. A
        /// geometryFieldIndex of -1 means there is no geometry column.
        /// </summary>
        private void WriteRecords(JsonWriter json, RecordSet recordSet, Int32 geometryFieldIndex)
        {
            if (recordSet == null || recordSet.Records == null)
                return;
            Record[] records = recordSet.Records;
            Field[] fields = recordSet.Fields.FieldArray;

            int numFields = fields.Length;

            String[] fieldNames = new String[fields.Length];
            for (int i = 0; i < numFields; i++)
            {
                // Each attribute key is the field's alias when it is non-empty, otherwise its
                // name; for example, a field named POP2000 with alias Population is keyed
                // "Population".
                fieldNames[i] = String.IsNullOrEmpty(fields[i].AliasName) ? fields[i].Name : fields[i].AliasName;
            }

            for (int i = 0; i < records.Length; i++)
            {
                Record currRecord = records[i];
                // The first record opens its object without a leading comma and later records
                // append one, keeping the array valid.
                if (i > 0)
                    json.StartAppendObjectIndented();
                else
                    json.StartObjectIndented();

                // Only points, polylines and polygons are written as geometry. Any other value in
                // the geometry column, including null, produces no geometry property, yet that
                // column is still left out of attributes.
                if (geometryFieldIndex != -1)
                {
                    if (currRecord.Values[geometryFieldIndex] is PointN)
                    {
                        json.WritePointPropertyIndented("geometry", (PointN)currRecord.Values[geometryFieldIndex]);
                    }
                    else if (currRecord.Values[geometryFieldIndex] is PolylineN)
                    {
                        json.WritePolylinePropertyIndented("geometry", (PolylineN)currRecord.Values[geometryFieldIndex]);
                    }
                    else if (currRecord.Values[geometryFieldIndex] is PolygonN)
                    {
                        json.WritePolygonPropertyIndented("geometry", (PolygonN)currRecord.Values[geometryFieldIndex]);
                    }
                }

                // When a geometry property was written, "attributes" follows it, so it must be
                // appended with a comma; otherwise it opens the record object without one.
                if (geometryFieldIndex != -1 && (currRecord.Values[geometryFieldIndex] is PointN || currRecord.Values[geometryFieldIndex] is PolylineN || currRecord.Values[geometryFieldIndex] is PolygonN))
                {
                    json.StartAppendPropertyIndented("attributes");
                }
                else
                {
                    json.StartPropertyIndented("attributes");
                }

                json.StartObject();

                // isFirst records whether an attribute has been written yet, because the skipped
                // geometry column may be field 0. With fields OBJECTID, Shape, NAME and index 1,
                // OBJECTID is written, Shape is skipped and NAME is appended.
                bool isFirst = true;
                for (int f = 0; f < numFields; f++)
                {
                    if (f != geometryFieldIndex)
                    {
                        if (isFirst)
                        {
                            json.WritePropertyIndented(fieldNames[f], currRecord.Values[f], fields[f].Type);
                        }
                        else
                        {
                            json.AppendPropertyIndented(fieldNames[f], currRecord.Values[f], fields[f].Type);
                        }
                        isFirst = false;
                    }
                }

                // The first call closes attributes and the second closes the record object.
                json.EndObjectIndented();
                json.EndObjectIndented();
            }
        }
    }
}
