// Stand-in for the maker's SOAP value objects of geoprocessing services: tools and their parameters, values,
// results, options and job messages.
using System;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    [Serializable] public abstract class GPValue { }

    [Serializable] public class GPString : GPValue { public string Value { get; set; } }
    [Serializable] public class GPBoolean : GPValue { public bool Value { get; set; } }
    [Serializable] public class GPDouble : GPValue { public double Value { get; set; } }
    [Serializable] public class GPLong : GPValue { public int Value { get; set; } }
    [Serializable] public class GPDate : GPValue { public DateTime Value { get; set; } }

    [Serializable]
    public class GPLinearUnit : GPValue
    {
        public double Value { get; set; }
        public esriUnits Units { get; set; }
    }

    [Serializable]
    public class GPDataFile : GPValue
    {
        public GDSData Data { get; set; }
    }

    [Serializable]
    public class GPRasterData : GPValue
    {
        public GDSData Data { get; set; }
        public string Format { get; set; }
    }

    [Serializable]
    public class GPRasterDataLayer : GPValue
    {
        public GDSData Data { get; set; }
        public string Format { get; set; }
    }

    [Serializable]
    public class GPRecordSet : GPValue
    {
        public RecordSet RecordSet { get; set; }
        public string OIDFieldName { get; set; }
        public bool ExceededTransferLimit { get; set; }
        public bool ExceededTransferLimitSpecified { get; set; }
    }

    [Serializable]
    public class GPFeatureRecordSetLayer : GPValue
    {
        public RecordSet RecordSet { get; set; }
        public string OIDFieldName { get; set; }
        public string ShapeFieldName { get; set; }
        public bool ExceededTransferLimit { get; set; }
        public bool ExceededTransferLimitSpecified { get; set; }
        public object LayerDrawingDescription { get; set; }
    }

    [Serializable]
    public class GDSData
    {
        public string URL { get; set; }
        public byte[] EmbeddedData { get; set; }
        public bool Compressed { get; set; }
        public esriGDSTransportType TransportType { get; set; }
    }

    [Serializable]
    public class GPParameterInfo
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string DataType { get; set; }
        public string Category { get; set; }
        public esriGPParameterDirection Direction { get; set; }
        public esriGPParameterType ParamType { get; set; }
        public GPValue Value { get; set; }
        public string[] ChoiceList { get; set; }
    }

    [Serializable]
    public class GPToolInfo
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Category { get; set; }
        public string Help { get; set; }
        public GPParameterInfo[] ParameterInfo { get; set; }
    }

    [Serializable]
    public class GPResultOptions
    {
        public bool DensifyFeatures { get; set; }
        public bool DensifyFeaturesSpecified { get; set; }
        public esriGDSTransportType TransportType { get; set; }
        public bool TransportTypeSpecified { get; set; }
        public string Format { get; set; }
        public SpatialReference SpatialReference { get; set; }
    }

    [Serializable]
    public class GPResult
    {
        public GPValue[] Values { get; set; }
        public JobMessage[] Messages { get; set; }
    }

    [Serializable]
    public class JobMessage
    {
        public esriJobMessageType MessageType { get; set; }
        public string MessageDesc { get; set; }
    }

    [Serializable]
    public class GPMessage
    {
        public esriJobMessageType MessageType { get; set; }
        public string MessageDesc { get; set; }
    }

    [Serializable]
    public class GPMessages
    {
        public GPMessage[] GPMessages1 { get; set; }
    }
}
