// Stand-in for the maker's SOAP record value objects: fields, geometry definitions, records, record sets and
// property sets.
using System;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    [Serializable]
    public class Field
    {
        public string Name { get; set; }
        public string AliasName { get; set; }
        public esriFieldType Type { get; set; }
        public int Length { get; set; }
        public bool IsNullable { get; set; }
        public bool Required { get; set; }
        public object DefaultValue { get; set; }
        public GeometryDef GeometryDef { get; set; }
    }

    [Serializable]
    public class GeometryDef
    {
        public esriGeometryType GeometryType { get; set; }
        public SpatialReference SpatialReference { get; set; }
    }

    [Serializable]
    public class Fields
    {
        public Field[] FieldArray { get; set; }
    }

    [Serializable]
    public class Record
    {
        public object[] Values { get; set; }
    }

    [Serializable]
    public class RecordSet
    {
        public Fields Fields { get; set; }
        public Record[] Records { get; set; }
    }

    [Serializable]
    public class PropertySetProperty
    {
        public string Key { get; set; }
        public object Value { get; set; }
    }

    [Serializable]
    public class PropertySet
    {
        public PropertySetProperty[] PropertyArray { get; set; }
    }
}
