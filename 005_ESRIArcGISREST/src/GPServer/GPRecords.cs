using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GPServer
{
  /// <summary>
  /// Holds basic Record information for a GPValue
  /// </summary>
  class GPRecords
  {
    private int geometryFieldIndex;
    private Field[] fields;
    private Record[] records;
    private ESRI.ArcGIS.ADF.ArcGISServer.esriGeometryType geometryType;

    /// <summary>
    /// Gets or sets the type of the geometry.
    /// </summary>
    /// <value>The type of the geometry.</value>
    public ESRI.ArcGIS.ADF.ArcGISServer.esriGeometryType GeometryType
    {
      get { return geometryType; }
      set { geometryType = value; }
    }

    /// <summary>
    /// Gets or sets the records.
    /// </summary>
    /// <value>The records.</value>
    public Record[] Records
    {
      get { return records; }
      set { records = value; }
    }

    /// <summary>
    /// Gets or sets the fields.
    /// </summary>
    /// <value>The fields.</value>
    public Field[] Fields
    {
      get { return fields; }
      set { fields = value; }
    }

    /// <summary>
    /// Gets or sets the index of the geometry field.
    /// </summary>
    /// <value>The index of the geometry field.</value>
    public int GeometryFieldIndex
    {
      get { return geometryFieldIndex; }
      set { geometryFieldIndex = value; }
    }

    /// <summary>
    /// Null, and any GPValue that is neither type below, give null. The feature layer check comes
    /// first.
    /// </summary>
    public static GPRecords CreateGPRecords(GPValue gpval)
    {
      if (gpval is GPFeatureRecordSetLayer)
        return CreateGPRecords((GPFeatureRecordSetLayer)gpval);
      if (gpval is GPRecordSet)
        return CreateGPRecords((GPRecordSet)gpval);
      return null;
    }

    public static GPRecords CreateGPRecords(GPFeatureRecordSetLayer gpval)
    {        
      if (gpval == null)
        return null;
      // Fields and records refer to the record set's own arrays.
      GPRecords gprecs = new GPRecords();
      RecordSet recset = gpval.RecordSet;
      gprecs.fields = recset.Fields.FieldArray;
      gprecs.records = recset.Records;

      // The geometry column is found by the declared shape field name when there is one. Otherwise
      // it is looked up by the geometry field type.
      string geomField = gpval.ShapeFieldName;
      
      if (geomField != null)
        gprecs.geometryFieldIndex = RestUtils.GetFieldIndex(recset.Fields, geomField);
      else
        gprecs.geometryFieldIndex = RestUtils.GetFieldIndex(recset.Fields, ESRI.ArcGIS.ADF.ArcGISServer.esriFieldType.esriFieldTypeGeometry);

      // GeometryType is set only when a geometry field was found. Otherwise it keeps the enum's
      // default value.
      if (gprecs.geometryFieldIndex >= 0)
        gprecs.geometryType = gprecs.fields[gprecs.geometryFieldIndex].GeometryDef.GeometryType;
      return gprecs;
    }

    public static GPRecords CreateGPRecords(GPRecordSet gpval)
    {
      if (gpval == null)
        return null;
      // Plain record sets get no geometry lookup, so GeometryFieldIndex and GeometryType keep
      // their default values.
      GPRecords gprecs = new GPRecords();
      RecordSet recset = gpval.RecordSet;
      gprecs.fields = recset.Fields.FieldArray;
      gprecs.records = recset.Records;
      return gprecs;
    }
  }
}
