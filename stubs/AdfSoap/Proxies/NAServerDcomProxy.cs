// Stand-in for the maker's DCOM proxy of network analysis services (NAServerDcomProxy): the network analysis layers
// of the service's document by kind, the network each runs on (its cost attributes Length and Minutes, and the
// street layer as its edge source) and each layer's default solver parameters.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Server;
using GisServer;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public class NAServerDcomProxy : NAServerProxy
    {
        /// <summary>
        /// releaseContextOnDispose is ignored here. The ADF's DCOM proxy releases the server
        /// context when it is disposed if this is true.
        /// </summary>
        public NAServerDcomProxy(IServerContext serverContext, bool releaseContextOnDispose) : base(serverContext) { }

        public string[] GetNALayerNames(esriNAServerLayerType layerType)
        {
            string type = layerType.ToString().Substring("esriNAServer".Length).Replace("Layer", "");
            return Document.NetworkLayers.FindAll(l => l.Type == type).ConvertAll(l => l.Name).ToArray();
        }

        public NAServerNetworkDescription GetNetworkDescription(string layerName)
        {
            NetworkLayer layer = FindLayer(Document, layerName);
            return new NAServerNetworkDescription
            {
                Name = layer.Streets + "_Network",
                NetworkAttributes = new[]
                {
                    new NAServerNetworkAttribute { Name = "Length", DataType = esriNetworkAttributeDataType.esriNADTDouble, Units = esriNetworkAttributeUnits.esriNAUMeters,
                        UsageType = esriNetworkAttributeUsageType.esriNAUTCost, ParameterNames = new string[0] },
                    new NAServerNetworkAttribute { Name = "Minutes", DataType = esriNetworkAttributeDataType.esriNADTDouble, Units = esriNetworkAttributeUnits.esriNAUMinutes,
                        UsageType = esriNetworkAttributeUsageType.esriNAUTCost, ParameterNames = new string[0] }
                },
                NetworkSources = new[]
                {
                    new NAServerNetworkSource { ID = 1, Name = layer.Streets, ElementType = esriNetworkElementType.esriNETEdge, SourceType = esriNetworkSourceType.esriNSTEdgeFeature }
                }
            };
        }

        public NAServerSolverParams GetSolverParameters(string layerName)
        {
            MapDocument document = Document;
            NetworkLayer layer = FindLayer(document, layerName);
            NAServerSolverParams p;
            if (layer.Type == "ClosestFacility")
                p = new NAServerClosestFacilityParams { DefaultCutoff = 0, DefaultTargetFacilityCount = 1, DirectionsLanguage = "en-US",
                    DirectionsLengthUnits = esriNetworkAttributeUnits.esriNAUKilometers, DirectionsTimeAttributeName = "Minutes" };
            else if (layer.Type == "ServiceArea")
                p = new NAServerServiceAreaParams
                {
                    DefaultBreaks = Array.ConvertAll(layer.Breaks.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), b => double.Parse(b, System.Globalization.CultureInfo.InvariantCulture)),
                    ExcludeSourcesFromPolygons = new string[0], OutputPolygons = esriNAOutputPolygonType.esriNAOutputPolygonSimplified
                };
            else
                p = new NAServerRouteParams { DirectionsLanguage = "en-US", DirectionsLengthUnits = esriNetworkAttributeUnits.esriNAUKilometers,
                    DirectionsTimeAttributeName = "Minutes", ReturnRoutes = true, ReturnCompactDirections = true };
            p.NALayerName = layer.Name;
            p.ImpedanceAttributeName = layer.Impedance;
            p.RestrictionAttributeNames = new string[0];
            p.AccumulateAttributeNames = new[] { layer.Impedance == "Length" ? "Minutes" : "Length" };
            p.AttributeParameterValues = new NAAttributeParameterValue[0];
            p.HierarchyMaxValues = new int[0];
            p.HierarchyNumTransitions = new int[0];
            // Snap tolerances, U-turn policy, output lines and directions settings are fixed
            // values for every layer in this stub. The ADF's proxy gives the solver settings
            // stored with the network analysis layer.
            p.SnapTolerance = 20;
            p.MaxSnapTolerance = 10000;
            p.SnapToleranceUnits = esriUnits.esriMeters;
            p.RestrictUTurns = esriNetworkForwardStarBacktrack.esriNFSBAllowBacktrack;
            p.OutputLines = esriNAOutputLineType.esriNAOutputLineTrueShape;
            p.OutputSpatialReference = SpatialReferences.Create(document.Wkid);
            p.NAClassCandidateFieldMaps = new[]
            {
                new NAClassCandidateFieldMap { NAClassName = layer.Type == "Route" ? "Stops" : "Facilities",
                    CandidateFieldMaps = new[] { new NACandidateFieldMap { FieldName = "Name", CandidateFieldNames = new[] { layer.NameField } } } }
            };
            return p;
        }
    }
}
