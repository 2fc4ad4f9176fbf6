/*
 * Serializes one network analysis layer to JSON: its name and type, the default solver settings
 * for route, closest facility or service area layers, its network classes with candidate field
 * maps, and the network dataset's attributes and sources. WriteJsonResponse opens one object and
 * calls the Append helpers in a fixed order, each adding a property to it, so they must run
 * between StartObject and EndObjectIndented. Each list follows one pattern: the first entry uses a
 * Write or Start form and every later entry an Append form, which puts separators between entries.
 */
using System;
using ESRI.ArcGIS.ADF.ArcGISServer;
using System.Xml;
using System.Globalization;

namespace ESRI.ArcGIS.REST.NAServer
{
    internal class NAServerLayerJsonFormatter : JsonFormatter
    {
        public NAServerLayerJsonFormatter(NAServerLayerRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }

        /// <summary>
        /// Same object as the base handler, typed so the layer name, type, default solver
        /// parameters and network description can be read directly.
        /// </summary>
        private NAServerLayerRequestHandler handler;

        protected override void WriteJsonResponse()
        {
            using (JsonWriter json = GetJsonWriter())
            {
                json.StartObject();
                // layerName uses the Write form because it is the object's first property; every
                // later property here uses an Append form.
                json.WritePropertyIndented("layerName", handler.LayerName);
                // Enum.GetName yields the member name, such as esriNAServerRouteLayer, rather than
                // its number, and null for a value outside the enum.
                json.AppendPropertyIndented("layerType", Enum.GetName(typeof(esriNAServerLayerType), handler.LayerType));
                // Layer types other than these three get no solver properties, only name, type,
                // network classes and dataset.
                if (handler.LayerType == esriNAServerLayerType.esriNAServerRouteLayer)
                {
                    AppendRouteLayerProperties(handler.DefaultSolverParams as NAServerRouteParams, json);
                }
                else if (handler.LayerType == esriNAServerLayerType.esriNAServerClosestFacilityLayer)
                {
                    AppendClosestFacilityLayerProperties(handler.DefaultSolverParams as NAServerClosestFacilityParams, json);
                }
                else if (handler.LayerType == esriNAServerLayerType.esriNAServerServiceAreaLayer)
                {
                    AppendServiceAreaLayerProperties(handler.DefaultSolverParams as NAServerServiceAreaParams, json);
                }

                AppendNetworkClasses(json);
                AppendNetworkDataset(json);
                // Closes the outer object before the using block disposes the writer.
                json.EndObjectIndented();
            }
        }


        /// <summary>
        /// Writes the route solver defaults. Unlike the other two helpers, it writes attribute
        /// parameter values as an array of objects through AppendAttributeParameterValues, which
        /// reads them from handler.DefaultSolverParams rather than from naParams.
        /// </summary>
        private void AppendRouteLayerProperties(NAServerRouteParams naParams, JsonWriter json)
        {
            json.AppendPropertyIndented("impedance", naParams.ImpedanceAttributeName);
            json.AppendArrayProperty("restrictions", naParams.RestrictionAttributeNames);
            json.AppendPropertyIndented("snapTolerance", naParams.SnapTolerance);
            json.AppendPropertyIndented("maxSnapTolerance", naParams.MaxSnapTolerance);
            json.AppendPropertyIndented("snapToleranceUnits", Enum.GetName(typeof(esriUnits), naParams.SnapToleranceUnits));
            json.AppendPropertyIndented("ignoreInvalidLocations", naParams.IgnoreInvalidLocations);
            json.AppendPropertyIndented("restrictUTurns", Enum.GetName(typeof(esriNetworkForwardStarBacktrack), naParams.RestrictUTurns));
            json.AppendArrayProperty("accumulateAttributeNames", naParams.AccumulateAttributeNames);
            json.AppendPropertyIndented("useHierarchy", naParams.UseHierarchy);
            json.AppendPropertyIndented("hierarchyAttributeName", naParams.HierarchyAttributeName);
            json.AppendPropertyIndented("hierarchyLevelCount", naParams.HierarchyLevelCount);
            json.AppendArrayProperty("hierarchyMaxValues", naParams.HierarchyMaxValues);
            json.AppendArrayProperty("hierarchyNumTransitions", naParams.HierarchyNumTransitions);
            AppendAttributeParameterValues(json);
            json.AppendSpatialReferenceProperty("outputSpatialReference", naParams.OutputSpatialReference);
            json.AppendPropertyIndented("findBestSequence", naParams.FindBestSequence);
            json.AppendPropertyIndented("useStartTime", naParams.UseStartTime);
            json.AppendPropertyIndented("startTime", naParams.StartTime);
            json.AppendPropertyIndented("useTimeWindows", naParams.UseTimeWindows);
            json.AppendPropertyIndented("preserveFirstStop", naParams.PreserveFirstStop);
            json.AppendPropertyIndented("preserveLastStop", naParams.PreserveLastStop);
            json.AppendPropertyIndented("outputLineType", Enum.GetName(typeof(esriNAOutputLineType), naParams.OutputLines));
            json.AppendPropertyIndented("directionsLanguage", naParams.DirectionsLanguage);
            json.AppendPropertyIndented("directionsLengthUnits", Enum.GetName(typeof(esriNetworkAttributeUnits), naParams.DirectionsLengthUnits));
            json.AppendPropertyIndented("directionsTimeAttribute", naParams.DirectionsTimeAttributeName);
        }
        
        /// <summary>
        /// Writes the closest facility defaults. defaultCutoffValue goes through FormatValue, so a
        /// null cutoff becomes an empty string, and facilityCount comes from
        /// DefaultTargetFacilityCount.
        /// </summary>
        private void AppendClosestFacilityLayerProperties(NAServerClosestFacilityParams naParams, JsonWriter json)
        {
            json.AppendPropertyIndented("impedance", naParams.ImpedanceAttributeName);
            json.AppendArrayProperty("restrictions", naParams.RestrictionAttributeNames);
            json.AppendPropertyIndented("snapTolerance", naParams.SnapTolerance);
            json.AppendPropertyIndented("maxSnapTolerance", naParams.MaxSnapTolerance);
            json.AppendPropertyIndented("snapToleranceUnits", Enum.GetName(typeof(esriUnits), naParams.SnapToleranceUnits));
            json.AppendPropertyIndented("ignoreInvalidLocations", naParams.IgnoreInvalidLocations);
            json.AppendPropertyIndented("restrictUTurns", Enum.GetName(typeof(esriNetworkForwardStarBacktrack), naParams.RestrictUTurns));            
            json.AppendArrayProperty("accumulateAttributeNames", naParams.AccumulateAttributeNames);
            json.AppendPropertyIndented("useHierarchy", naParams.UseHierarchy);
            json.AppendPropertyIndented("hierarchyAttributeName", naParams.HierarchyAttributeName);
            json.AppendPropertyIndented("hierarchyLevelCount", naParams.HierarchyLevelCount);
            json.AppendArrayProperty("hierarchyMaxValues", naParams.HierarchyMaxValues);
            json.AppendArrayProperty("hierarchyNumTransitions", naParams.HierarchyNumTransitions);
            json.AppendArrayProperty("attributeParameterValues", naParams.AttributeParameterValues);
            json.AppendSpatialReferenceProperty("outputSpatialReference", naParams.OutputSpatialReference);
            json.AppendPropertyIndented("defaultCutoffValue", FormatValue(naParams.DefaultCutoff));
            json.AppendPropertyIndented("facilityCount", naParams.DefaultTargetFacilityCount);
            json.AppendPropertyIndented("travelDirection", Enum.GetName(typeof(esriNATravelDirection), naParams.TravelDirection));
            json.AppendPropertyIndented("outputLineType", Enum.GetName(typeof(esriNAOutputLineType), naParams.OutputLines));
            json.AppendPropertyIndented("directionsLanguage", naParams.DirectionsLanguage);
            json.AppendPropertyIndented("directionsLengthUnits", Enum.GetName(typeof(esriNetworkAttributeUnits), naParams.DirectionsLengthUnits));
            json.AppendPropertyIndented("directionsTimeAttribute", naParams.DirectionsTimeAttributeName);
        }

        /// <summary>
        /// Writes the service area defaults. defaultBreaks and excludeSourcesFromPolygons are
        /// arrays, while the polygon, line, unit and direction settings are written as enum member
        /// names.
        /// </summary>
        private void AppendServiceAreaLayerProperties(NAServerServiceAreaParams naParams, JsonWriter json)
        {
            json.AppendPropertyIndented("impedance", naParams.ImpedanceAttributeName);
            json.AppendArrayProperty("restrictions", naParams.RestrictionAttributeNames);
            json.AppendPropertyIndented("snapTolerance", naParams.SnapTolerance);
            json.AppendPropertyIndented("maxSnapTolerance", naParams.MaxSnapTolerance);
            json.AppendPropertyIndented("snapToleranceUnits", Enum.GetName(typeof(esriUnits), naParams.SnapToleranceUnits));
            json.AppendPropertyIndented("ignoreInvalidLocations", naParams.IgnoreInvalidLocations);
            json.AppendPropertyIndented("restrictUTurns", Enum.GetName(typeof(esriNetworkForwardStarBacktrack), naParams.RestrictUTurns));
            json.AppendArrayProperty("accumulateAttributeNames", naParams.AccumulateAttributeNames);
            json.AppendArrayProperty("attributeParameterValues", naParams.AttributeParameterValues);
            json.AppendSpatialReferenceProperty("outputSpatialReference", naParams.OutputSpatialReference);
            json.AppendArrayProperty("defaultBreaks", naParams.DefaultBreaks);
            json.AppendPropertyIndented("splitPolygonsAtBreaks", naParams.SplitPolygonsAtBreaks);
            json.AppendPropertyIndented("mergeSimilarPolygonRanges", naParams.MergeSimilarPolygonRanges);
            json.AppendArrayProperty("excludeSourcesFromPolygons", naParams.ExcludeSourcesFromPolygons);
            json.AppendPropertyIndented("splitLinesAtBreaks", naParams.SplitLinesAtBreaks);
            json.AppendPropertyIndented("overlapLines", naParams.OverlapLines);
            json.AppendPropertyIndented("outputPolygons", Enum.GetName(typeof(esriNAOutputPolygonType), naParams.OutputPolygons));
            json.AppendPropertyIndented("outputLines", Enum.GetName(typeof(esriNAOutputLineType), naParams.OutputLines));
            json.AppendPropertyIndented("includeSourceInformationOnLines", naParams.IncludeSourceInformationOnLines);
            json.AppendPropertyIndented("overlapPolygons", naParams.OverlapPolygons);
            json.AppendPropertyIndented("trimOuterPolygon", naParams.TrimOuterPolygon);
            json.AppendPropertyIndented("trimPolygonDistance", naParams.TrimPolygonDistance);
            json.AppendPropertyIndented("trimPolygonDistanceUnits", Enum.GetName(typeof(esriUnits), naParams.TrimPolygonDistanceUnits));
            json.AppendPropertyIndented("travelDirection", Enum.GetName(typeof(esriNATravelDirection), naParams.TravelDirection));
        }
        
        /// <summary>
        /// Opens the property name, then lets the shared writer emit the array as its value.
        /// </summary>
        private void AppendAttributeParameterValues(JsonWriter json)
        {
            json.StartAppendPropertyIndented("attributeParameterValues");
            WriteAttributeParameterValues(json, handler.DefaultSolverParams.AttributeParameterValues);
        }
        
        /// <summary>
        /// Writes attParamValues as an array of objects with attributeName, parameterName and
        /// value. The array must not be null, since foreach over null throws; an empty array gives
        /// just the brackets. With two entries, the first is opened by StartObjectIndented and the
        /// second by StartAppendObjectIndented.
        /// </summary>
        internal static void WriteAttributeParameterValues(JsonWriter json, NAAttributeParameterValue[] attParamValues)
        {
            bool isFirst = true;
            json.StartArray();
            foreach (NAAttributeParameterValue apv in attParamValues)
            {
                if (isFirst)
                {
                    json.StartObjectIndented();
                }
                else
                {
                    json.StartAppendObjectIndented();
                }
                // Cleared after the first entry so every later entry takes the Append form.
                isFirst = false;
                json.WritePropertyIndented("attributeName", apv.AttributeName);
                json.AppendPropertyIndented("parameterName", apv.ParameterName);
                json.AppendPropertyIndented("value", apv.Value);
                json.EndObjectIndented();
            }
            json.EndArrayIndented();
        }       

        /// <summary>
        /// Writes networkDataset as a nested object: the dataset name first, then the attributes
        /// and sources arrays added as further properties of that object.
        /// </summary>
        private void AppendNetworkDataset(JsonWriter json)
        {
            json.StartAppendPropertyIndented("networkDataset");
            json.StartObject();
            json.WritePropertyIndented("name", handler.Description.Name);
            AppendNetworkAttributes(json);
            AppendNetworkSources(json);
            json.EndObjectIndented();
        }
        
        /// <summary>
        /// Writes networkClasses as an array with one object per class. Each holds className and a
        /// fields array giving every candidate field map's field name, formatted default value and
        /// candidate field names.
        /// </summary>
        private void AppendNetworkClasses(JsonWriter json)
        {
            json.StartAppendPropertyIndented("networkClasses");
            bool isFirst = true;
            json.StartArray();
            // Classes come from the default solver parameters, so the field maps shown are this
            // layer's defaults.
            foreach (NAClassCandidateFieldMap cfm in handler.DefaultSolverParams.NAClassCandidateFieldMaps)
            {
                if (isFirst)
                {
                    json.StartObjectIndented();
                }
                else
                {
                    json.StartAppendObjectIndented();
                }
                json.WritePropertyIndented("className", cfm.NAClassName);
                json.StartAppendPropertyIndented("fields");
                json.StartArray();
                // Separate flag for the inner fields array; it is reset for each class, so each
                // class's first field is opened without the Append form.
                bool isFirst2 = true;
                foreach (NACandidateFieldMap naCfm in cfm.CandidateFieldMaps)
                {
                    if (isFirst2)
                    {
                        json.StartObjectIndented();
                    }
                    else
                    {
                        json.StartAppendObjectIndented();
                    }
                    json.WritePropertyIndented("fieldName", naCfm.FieldName);
                    // FormatValue turns a null or XmlNode[] default into an empty string.
                    json.AppendPropertyIndented("defaultValue", FormatValue(naCfm.DefaultValue));
                    json.AppendArrayProperty("candidateFields", naCfm.CandidateFieldNames);
                    json.EndObjectIndented();
                    isFirst2 = false;
                }
                json.EndArrayIndented();
                json.EndObjectIndented();
                isFirst = false;
            }
            json.EndArrayIndented();
        }

        private void AppendNetworkAttributes(JsonWriter json)
        {
            json.StartAppendPropertyIndented("networkAttributes");
            bool isFirst = true;
            json.StartArray();
            foreach (NAServerNetworkAttribute attribute in handler.Description.NetworkAttributes)
            {
                if (isFirst)
                {
                    json.StartObjectIndented();
                }
                else
                {
                    json.StartAppendObjectIndented();
                }
                isFirst = false;
                json.WritePropertyIndented("name", attribute.Name);
                json.AppendPropertyIndented("dataType", Enum.GetName(typeof(esriNetworkAttributeDataType), attribute.DataType));
                json.AppendPropertyIndented("units", Enum.GetName(typeof(esriNetworkAttributeUnits), attribute.Units));
                json.AppendPropertyIndented("usageType", Enum.GetName(typeof(esriNetworkAttributeUsageType), attribute.UsageType));
                // WriteArrayProperty adds no separator of its own here, so an explicit
                // AddSeparator follows the usageType property.
                json.AddSeparator();
                json.WriteArrayProperty("parameterNames", attribute.ParameterNames);
                json.EndObjectIndented();
            }
            json.EndArrayIndented();
        }

        private void AppendNetworkSources(JsonWriter json)
        {
            json.StartAppendPropertyIndented("networkSources");
            json.StartArray();
            bool isFirst = true;
            foreach (NAServerNetworkSource source in handler.Description.NetworkSources)
            {
                if (isFirst)
                {
                    json.StartObjectIndented();
                }
                else
                {
                    json.StartAppendObjectIndented();
                }
                // Each source object holds its name, its element and source types as enum names,
                // and its id.
                json.WritePropertyIndented("name", source.Name);
                json.AppendPropertyIndented("elementType", Enum.GetName(typeof(esriNetworkElementType), source.ElementType));
                json.AppendPropertyIndented("sourceType", Enum.GetName(typeof(esriNetworkSourceType), source.SourceType));
                json.AppendPropertyIndented("id", source.ID);                
                json.EndObjectIndented();
                isFirst = false;
            }
            json.EndArrayIndented();
        }

        /// <summary>
        /// null and XmlNode[] become "". Other values are formatted under the invariant culture, so a
        /// double 15.5 becomes "15.5" whatever the server culture.
        /// </summary>
        private string FormatValue(object o)
        {
            if (o == null)
            {
                return "";
            }
            if (o as XmlNode[] != null)
            {
                return "";
            }
            return Convert.ToString(o, CultureInfo.InvariantCulture);
        }
    }
}
