// Stand-in for the maker's SOAP value objects of network analysis services: solver parameters (route, closest
// facility, service area), locations, results, directions and the network's description.
using System;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    [Serializable]
    public abstract class NAServerSolverParams
    {
        /// <summary>The network analysis layer the parameters are of (the stand-in's own, kept through copies).</summary>
        public string NALayerName { get; set; }
        public MapDescription MapDescription { get; set; }
        public ImageDescription ImageDescription { get; set; }
        public string ImpedanceAttributeName { get; set; }
        public string[] RestrictionAttributeNames { get; set; }
        public string[] AccumulateAttributeNames { get; set; }
        public NAAttributeParameterValue[] AttributeParameterValues { get; set; }
        public bool UseHierarchy { get; set; }
        public string HierarchyAttributeName { get; set; }
        public int HierarchyLevelCount { get; set; }
        public int[] HierarchyMaxValues { get; set; }
        public int[] HierarchyNumTransitions { get; set; }
        public double SnapTolerance { get; set; }
        public double MaxSnapTolerance { get; set; }
        public esriUnits SnapToleranceUnits { get; set; }
        public bool IgnoreInvalidLocations { get; set; }
        public esriNetworkForwardStarBacktrack RestrictUTurns { get; set; }
        public esriNAOutputLineType OutputLines { get; set; }
        public SpatialReference OutputSpatialReference { get; set; }
        public NAClassCandidateFieldMap[] NAClassCandidateFieldMaps { get; set; }
    }

    [Serializable]
    public class NAServerRouteParams : NAServerSolverParams
    {
        public NAServerLocations Stops { get; set; }
        public NAServerLocations Barriers { get; set; }
        public bool FindBestSequence { get; set; }
        public bool PreserveFirstStop { get; set; }
        public bool PreserveLastStop { get; set; }
        public bool UseTimeWindows { get; set; }
        public bool UseStartTime { get; set; }
        public DateTime StartTime { get; set; }
        public string DirectionsLanguage { get; set; }
        public esriNetworkAttributeUnits DirectionsLengthUnits { get; set; }
        public string DirectionsTimeAttributeName { get; set; }
        public double? OutputGeometryPrecision { get; set; }
        public esriUnits OutputGeometryPrecisionUnits { get; set; }
        public bool OutputGeometryPrecisionUnitsSpecified { get; set; }
        public bool ReturnDirections { get; set; }
        public bool ReturnCompactDirections { get; set; }
        public bool ReturnRoutes { get; set; }
        public bool ReturnStops { get; set; }
        public bool ReturnBarriers { get; set; }
    }

    [Serializable]
    public class NAServerClosestFacilityParams : NAServerSolverParams
    {
        public double DefaultCutoff { get; set; }
        public int DefaultTargetFacilityCount { get; set; }
        public esriNATravelDirection TravelDirection { get; set; }
        public string DirectionsLanguage { get; set; }
        public esriNetworkAttributeUnits DirectionsLengthUnits { get; set; }
        public string DirectionsTimeAttributeName { get; set; }
    }

    [Serializable]
    public class NAServerServiceAreaParams : NAServerSolverParams
    {
        public double[] DefaultBreaks { get; set; }
        public esriNATravelDirection TravelDirection { get; set; }
        public string[] ExcludeSourcesFromPolygons { get; set; }
        public bool IncludeSourceInformationOnLines { get; set; }
        public bool MergeSimilarPolygonRanges { get; set; }
        public esriNAOutputPolygonType OutputPolygons { get; set; }
        public bool OverlapLines { get; set; }
        public bool OverlapPolygons { get; set; }
        public bool SplitLinesAtBreaks { get; set; }
        public bool SplitPolygonsAtBreaks { get; set; }
        public bool TrimOuterPolygon { get; set; }
        public double TrimPolygonDistance { get; set; }
        public esriUnits TrimPolygonDistanceUnits { get; set; }
    }

    [Serializable]
    public class NAAttributeParameterValue
    {
        public string AttributeName { get; set; }
        public string ParameterName { get; set; }
        public object Value { get; set; }
    }

    [Serializable]
    public abstract class NAServerLocations
    {
        public bool DoNotLocateOnRestrictedElements { get; set; }
        public bool DoNotLocateOnRestrictedElementsSpecified { get; set; }
    }

    [Serializable]
    public class NAServerPropertySets : NAServerLocations
    {
        public PropertySet[] PropertySets { get; set; }
    }

    [Serializable]
    public class NAServerDataLayer : NAServerLocations
    {
        public string DataLayerName { get; set; }
        public QueryFilter QueryFilter { get; set; }
    }

    [Serializable]
    public class NAServerSolverResults
    {
        public GPMessages SolveMessages { get; set; }
    }

    [Serializable]
    public class NAServerRouteResults : NAServerSolverResults
    {
        public RecordSet Routes { get; set; }
        public RecordSet Stops { get; set; }
        public RecordSet Barriers { get; set; }
        public NACompactStreetDirections[] CompactDirections { get; set; }
    }

    [Serializable]
    public class NACompactStreetDirections
    {
        public int RouteID { get; set; }
        public string RouteName { get; set; }
        public NACompactStreetDirectionSummary Summary { get; set; }
        public NACompactStreetDirection[] Directions { get; set; }
    }

    [Serializable]
    public class NACompactStreetDirectionSummary
    {
        public double TotalLength { get; set; }
        public double TotalTime { get; set; }
        public double TotalDriveTime { get; set; }
        public Geometry Envelope { get; set; }
    }

    [Serializable]
    public class NACompactStreetDirection
    {
        public string Text { get; set; }
        public double Length { get; set; }
        public double Time { get; set; }
        public DateTime ETA { get; set; }
        public int ManeuverType { get; set; }
        public string CompressedGeometry { get; set; }
    }

    [Serializable]
    public class NAClassCandidateFieldMap
    {
        public string NAClassName { get; set; }
        public NACandidateFieldMap[] CandidateFieldMaps { get; set; }
    }

    [Serializable]
    public class NACandidateFieldMap
    {
        public string FieldName { get; set; }
        public string[] CandidateFieldNames { get; set; }
        public object DefaultValue { get; set; }
    }

    [Serializable]
    public class NAServerNetworkDescription
    {
        public string Name { get; set; }
        public NAServerNetworkAttribute[] NetworkAttributes { get; set; }
        public NAServerNetworkSource[] NetworkSources { get; set; }
    }

    [Serializable]
    public class NAServerNetworkAttribute
    {
        public string Name { get; set; }
        public esriNetworkAttributeDataType DataType { get; set; }
        public esriNetworkAttributeUnits Units { get; set; }
        public esriNetworkAttributeUsageType UsageType { get; set; }
        public string[] ParameterNames { get; set; }
    }

    [Serializable]
    public class NAServerNetworkSource
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public esriNetworkElementType ElementType { get; set; }
        public esriNetworkSourceType SourceType { get; set; }
    }
}
