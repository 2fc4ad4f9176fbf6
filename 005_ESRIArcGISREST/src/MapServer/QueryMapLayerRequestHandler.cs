/*
 * Runs the query operation on one map layer. ProcessQueryParameter stores each request parameter
 * in a field and records bad values in Errors instead of throwing. Results are computed lazily and
 * only once: a formatter reads QueryResults for a record set or QueryResults2 for a KML result.
 * Each of these builds its filter through the QueryFilter property, which parses the input
 * geometry once and combines a spatial filter with a where or text clause.
 * SetQueryFilterProperties fixes the subfields and output spatial reference before the call. After
 * a record-set query, UpdateFieldIndices maps field names to column positions for the formatters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ESRI.ArcGIS.ADF.ArcGISServer;
using System.Web;
using ESRI.ArcGIS.ADF;
using System.Linq;
using System.Web.Script.Serialization;
using System.Globalization;
namespace ESRI.ArcGIS.REST.MapServer
{
  using Geometry = ESRI.ArcGIS.ADF.ArcGISServer.Geometry;
  //Handles query operation for a specific map layer
  internal class QueryMapLayerRequestHandler : MapLayerRequestHandler
  {
    #region fields
    private string text = "";
    private string inGeometryStr;
    private Geometry inGeometry;
    private esriGeometryType inGeometryType;
    /// <summary>
    /// The input geometry is treated as an envelope unless geometryType names some other type.
    /// </summary>
    private bool usingBbox = true;
    private int? inSR = null;
    private int? outSR = null;
    private esriSpatialRelEnum spatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;
    private string where = "";
    private QueryFilter queryFilter;
    private RecordSet queryResults;
    private QueryResult queryResults2;
    private List<string> returnFields = new List<string>();
    private List<int> returnFieldsIndices = new List<int>();
    private List<string> queryFields = new List<string>();
    /// <summary>
    /// -1 means the field is not among the returned columns.
    /// </summary>
    private int displayFieldIndex = -1;
    private int geometryFieldIndex = -1;
    private int idFieldIndex = -1;
    /// <summary>
    /// Counts distinct return fields, plus the display field when SetQueryFilterProperties adds it
    /// on its own.
    /// </summary>
    private int attributeCount;
    private bool returnGeometry = true;
    /// <summary>
    /// Set only when outFields contains "*"; it pulls Shape_Length and Shape_Area into the result
    /// indices even when no geometry is returned.
    /// </summary>
    private bool returnShapeFields;
    private esriFieldType displayFieldType;
    private string inReturnFields;
    /// <summary>
    /// The flags record that lazy work has run, because a null result (no geometry, or a failed
    /// query) is a valid outcome and can't signal "not yet computed".
    /// </summary>
    private bool haveSetInGeometry;
    private bool haveExecutedQuery;
    private bool haveExecutedQuery2;
    #endregion

    #region constructor
    public QueryMapLayerRequestHandler(
        HttpContext context, string folder, string mapServiceName, int layerID)
        : base(context, folder, mapServiceName, layerID)
    {
      // The error is only recorded; later ExecuteQuery sees a non-empty Errors list and skips the
      // server call.
      if (!this.MapServiceInfo.SupportsQueryCapability)
      {
        this.Errors.Add(GetString("Rest_QueryLayerNotSupported"));
      }
    }
    #endregion

    #region properties
    public string Text
    {
      get { return text; }
    }

    public string InGeometryString
    {
      get { return inGeometryStr; }
    }

    public esriGeometryType InGeometryType
    {
      get { return inGeometryType; }
    }

    public esriSpatialRelEnum SpatialRel
    {
      get { return spatialRel; }
    }

    public int? InSR
    {
      get { return inSR; }
    }

    public string InReturnFields
    {
      get { return inReturnFields; }
    }

    public int? OutSR
    {
      get { return outSR; }
    }

    public bool UsingBBox
    {
      get { return usingBbox; }
    }

    public string Where
    {
      get { return where; }
    }

    public List<string> ReturnFields
    {
      get { return returnFields; }
    }

    public int DisplayFieldIndex
    {
      get { return displayFieldIndex; }
    }

    public int GeometryFieldIndex
    {
      get { return geometryFieldIndex; }
    }

    public int AttributeCount
    {
      get { return attributeCount; }
    }

    public bool ReturnGeometry
    {
      get { return returnGeometry; }
    }

    public List<int> AttributeIndices
    {
      get { return returnFieldsIndices; }
    }

    /// <summary>
    /// The display field type is cached per service and layer under a key such as
    /// "Svc_Roads_displayFieldType". On a cache miss it is looked up in the layer fields and
    /// stored.
    /// </summary>
    private esriFieldType FieldType
    {
      get
      {
        string cacheKey = string.Format(
            "{0}_{1}_displayFieldType",
            MapServiceName,
            LayerName);
        if (!ReadFromCache(cacheKey, ref displayFieldType))
        {
          displayFieldType = Fields.FieldArray[RestUtils.GetFieldIndex(Fields, DisplayField)].Type;
          AddToCache(cacheKey, displayFieldType);
        }
        return displayFieldType;
      }
    }

    public override object ETagObject
    {
      get
      {
        // Returns the field, not the lazy property, so it reflects only a query that has already
        // run and is null before that.
        return queryResults;
      }
    }

    public override ResponseCacheMode ResponseCacheMode
    {
      get { return ResponseCacheMode.DYNAMIC; }
    }
    #endregion

    #region overriden properties
    protected override ResponseFormatter GetFormatter()
    {
      switch (this.Format)
      {
        case "html":
          return new QueryMapLayerHtmlFormatter(this);
        case "json":
          return new QueryMapLayerJsonFormatter(this);
        case "kmz":
          // Spaces and slashes become underscores in the file name, so "Roads / Rails" becomes
          // "Roads___Rails".
          return new QueryMapLayerKmzFormatter(this, this.LayerName.Replace(' ', '_').Replace('/', '_'));
        default:
          return new QueryMapLayerHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
      }
    }

    #region Help
    public override string HelpPage
    {
      get
      {
        return RestConfig.Help.MapService.QueryMapLayer;
      }
    }
    #endregion
    #endregion

    #region overriden methods
    protected override void ProcessQueryParameter(string name, string value)
    {
      // Parameter names match case-insensitively, and any name not handled here is passed to the
      // base handler.
      if (string.Compare(name, "text", true) == 0)
      {
        text = value;
      }
      else if (string.Compare(name, "geometry", true) == 0)
      {
        inGeometryStr = value;
      }
      else if (string.Compare(name, "geometryType", true) == 0)
      {
        // The envelope check and Enum.Parse are both case-sensitive. A bad type still leaves
        // usingBbox false, so no geometry branch matches and the input geometry stays null.
        if (value == "esriGeometryEnvelope")
        {
          usingBbox = true;
        }
        else
        {
          usingBbox = false;
          try
          {
            inGeometryType = (esriGeometryType)Enum.Parse(
                typeof(esriGeometryType), value);
          }
          catch
          {
            Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "geometryType"));
          }
        }
      }
      else if (string.Compare(name, "inSR", true) == 0)
      {
        #region inSR
        SetInSR(value);
        #endregion
      }
      else if (string.Compare(name, "outSR", true) == 0)
      {
        SetOutSR(value);
      }
      else if (string.Compare(name, "spatialRel", true) == 0)
      {
        try
        {
          spatialRel = (esriSpatialRelEnum)Enum.Parse(typeof(esriSpatialRelEnum), value);
        }
        catch
        {
          Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "spatialRel"));
        }
      }
      else if (string.Compare(name, "where", true) == 0)
      {
        where = value;
      }
      else if (string.Compare(name, "outFields", true) == 0)
      {
        #region outFields
        SetReturnFields(value);
        #endregion
      }
      else if (string.Compare(name, "returnGeometry", true) == 0)
      {
        // bool.TryParse sets returnGeometry to false on failure, so an invalid value also turns
        // geometry off.
        if (!bool.TryParse(value, out returnGeometry))
        {
          Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "returnGeometry"));
        }
      }
      else
      {
        base.ProcessQueryParameter(name, value);
      }
    }
    #endregion

    #region private methods
    /// <summary>
    /// "*" anywhere in the value selects every layer field except the geometry and
    /// Shape_Length/Shape_Area fields, which are handled in UpdateFieldIndices instead. Otherwise
    /// spaces are removed and the value is split on commas: "NAME, POP" gives NAME and POP. Names
    /// the layer does not have are dropped.
    /// </summary>
    private void SetReturnFields(string value)
    {
      this.inReturnFields = value;
      bool returnAllFields = value.Contains("*");
      if (returnAllFields)
      {
        returnShapeFields = true;
        foreach (Field f in Fields.FieldArray)
        {
          if (string.Compare(f.Name, GeometryField, true) != 0 &&
            string.Compare(f.Name, "Shape_Length", true) != 0 &&
            string.Compare(f.Name, "Shape_Area", true) != 0)
          {
            AddFieldToReturnFields(f.Name);
          }
        }
      }
      else
      {
        string[] returnFieldArr = value.Replace(" ", "").Split(',');
        foreach (string returnField in returnFieldArr)
        {
          int fieldIndex = RestUtils.GetFieldIndex(Fields, returnField);
          if (fieldIndex >= 0 &&
            string.Compare(returnField, GeometryField, true) != 0 &&
            string.Compare(returnField, "Shape_Length", true) != 0 &&
            string.Compare(returnField, "Shape_Area", true) != 0)
          {
            AddFieldToReturnFields(returnField);
          }
        }
      }
    }

    private void AddFieldToReturnFields(string fieldName)
    {
      // Duplicates are skipped case-insensitively, so "NAME,name" adds NAME once and counts it
      // once. The id and display checks below are case-sensitive, though.
      if (string.IsNullOrEmpty(fieldName)) { return; }
      if (returnFields.FindIndex(x => string.Compare(x, fieldName, true) == 0) >= 0) { return; }
      attributeCount++;

      if (fieldName == IdField)
      {
        // Records the field's position in returnFields. For example, with [POP] already present,
        // the display field gets index 1.
        idFieldIndex = returnFields.Count;
      }
      else if (fieldName == DisplayField)
      {
        displayFieldIndex = returnFields.Count;
      }
      returnFields.Add(fieldName);
    }

    private Geometry InGeometry
    {
      get
      {
        if (!haveSetInGeometry)
        {
          SetInGeometry();
          haveSetInGeometry = true;
        }
        return inGeometry;
      }
    }

    internal RecordSet QueryResults
    {
      get
      {
        if (!haveExecutedQuery)
        {
          queryResults = ExecuteQuery();
          haveExecutedQuery = true;
        }
        return queryResults;
      }
    }

    internal QueryResult QueryResults2
    {
      get
      {
        if (!haveExecutedQuery2)
        {
          queryResults2 = ExecuteQuery2();
          haveExecutedQuery2 = true;
        }
        return queryResults2;
      }
    }

    /// <summary>
    /// Only a non-null filter is cached. When there is no geometry, where or text, every access
    /// calls GetQueryFilter again, which is cheap because InGeometry is parsed only once.
    /// </summary>
    private QueryFilter QueryFilter
    {
      get
      {
        if (queryFilter == null)
        {
          queryFilter = GetQueryFilter();
        }
        return queryFilter;
      }
    }

    private RecordSet ExecuteQuery()
    {
      RecordSet recordSet = null;
      // A null filter means the request gave no geometry, where or text to query by. A
      // RestException thrown by GetQueryFilter is not caught in this method.
      if (QueryFilter == null)
      {
        string errMsg = GetString("Rest_UnableToPerformQuery");
        Errors.Add(errMsg);
      }
      else if (QueryFilter != null && Errors.Count == 0)
      {
        SetQueryFilterProperties();
        try
        {
          using (MapServerProxy proxy = GetProxy())
          {
            LayerDescription layerDescription = RestUtils.GetLayerDescriptionById(DefaultMapDescription.LayerDescriptions, LayerID);
            // The nested result options may be null, so they are created before densifying is
            // switched on.
            layerDescription.LayerResultOptions = layerDescription.LayerResultOptions ?? new ESRI.ArcGIS.ADF.ArcGISServer.LayerResultOptions();
            layerDescription.LayerResultOptions.GeometryResultOptions = layerDescription.LayerResultOptions.GeometryResultOptions ?? new ESRI.ArcGIS.ADF.ArcGISServer.GeometryResultOptions();
            layerDescription.LayerResultOptions.GeometryResultOptions.DensifyGeometries = true;

            // The cast yields null if the server returns anything other than a RecordSet;
            // UpdateFieldIndices accepts null.
            recordSet = proxy.QueryFeatureData2(MapName, layerDescription,
                QueryFilter, new QueryResultOptions()).Object as RecordSet;
            UpdateFieldIndices(recordSet);
          }
        }
        catch (Exception ex)
        {
          string errMsg = GetString("Rest_UnableToPerformQuery");
          Logger.Error(errMsg, ex);
          Errors.Add(errMsg);
        }
      }
      return recordSet;
    }

    /// <summary>
    /// Replaces the indices based on returnFields with column positions in the returned record set.
    /// The display field comes first, then the other return fields, then Shape_Length/Shape_Area if
    /// present. For example, with columns [OBJECTID, NAME, POP, Shape, Shape_Length], display field
    /// NAME, return fields [POP, NAME] and returnGeometry on, the result is [1, 2, 4]. Indices are
    /// appended, not reset.
    /// </summary>
    private void UpdateFieldIndices(RecordSet rs)
    {
      if (rs != null)
      {
        if (!string.IsNullOrEmpty(GeometryField))
        {
          geometryFieldIndex = RestUtils.GetFieldIndex(rs.Fields, GeometryField);
        }
        if (!string.IsNullOrEmpty(DisplayField))
        {
          displayFieldIndex = RestUtils.GetFieldIndex(rs.Fields, DisplayField);
          if (displayFieldIndex != -1)
          {
            returnFieldsIndices.Add(displayFieldIndex);
          }
        }
        foreach (string outField in returnFields)
        {
          if (string.Compare(outField, DisplayField, true) != 0)
          {
            int fieldIndex = RestUtils.GetFieldIndex(rs.Fields, outField);
            if (fieldIndex != -1)
            {
              returnFieldsIndices.Add(fieldIndex);
            }
          }
        }
        if (returnShapeFields || returnGeometry)
        {
          int fieldIndex = RestUtils.GetFieldIndex(rs.Fields, "Shape_Length");
          if (fieldIndex >= 0)
          {
            returnFieldsIndices.Add(fieldIndex);
          }
          fieldIndex = RestUtils.GetFieldIndex(rs.Fields, "Shape_Area");
          if (fieldIndex >= 0)
          {
            returnFieldsIndices.Add(fieldIndex);
          }
        }
      }
    }

    /// <summary>
    /// Same filter and error handling as ExecuteQuery, but it asks for KML as MIME and returns the
    /// raw QueryResult without densify options or index mapping.
    /// </summary>
    private QueryResult ExecuteQuery2()
    {
      QueryResult queryResult2 = null;
      if (QueryFilter == null)
      {
        string errMsg = GetString("Rest_UnableToPerformQuery");
        Errors.Add(errMsg);
      }
      else if (Errors.Count == 0)
      {
        SetQueryFilterProperties();
        try
        {
          using (MapServerProxy proxy = GetProxy())
          {
            LayerDescription layerDescription = RestUtils.GetLayerDescriptionById(DefaultMapDescription.LayerDescriptions, LayerID);
            QueryResultOptions queryResultOptions = new QueryResultOptions();
            queryResultOptions.Format = esriQueryResultFormat.esriQueryResultKMLAsMime;

            queryResult2 = proxy.QueryFeatureData2(MapName, layerDescription,
                QueryFilter, queryResultOptions);
          }
        }
        catch (Exception ex)
        {
          string errMsg = GetString("Rest_UnableToPerformQuery");
          Logger.Error(errMsg, ex);
          Errors.Add(errMsg);
        }
      }
      return queryResult2;
    }

    /// <summary>
    /// Builds the comma-separated subfield list. It starts from the requested fields and adds the
    /// display field only when none were requested, then the geometry field if geometry or shape
    /// fields are wanted, then the id field if it is not already listed. For example, no outFields,
    /// display NAME, geometry Shape and id OBJECTID give "NAME,Shape,OBJECTID", with
    /// displayFieldIndex 0 and geometryFieldIndex 1.
    /// </summary>
    private void SetQueryFilterProperties()
    {
      queryFields.AddRange(returnFields);
      if (returnFields.Count == 0 && displayFieldIndex < 0 && !string.IsNullOrEmpty(DisplayField))
      {
        displayFieldIndex = queryFields.Count;
        queryFields.Add(DisplayField);
        attributeCount++;
      }
      if (ReturnGeometry || returnShapeFields)
      {
        if (GeometryField != null)
        {
          geometryFieldIndex = queryFields.Count;
          queryFields.Add(GeometryField);
          QueryFilter.SpatialReferenceFieldName = this.GeometryField;
          // An unrecognised WKID falls back to the map's spatial reference, as does omitting
          // outSR.
          if (outSR != null && outSR.HasValue)
          {
            QueryFilter.OutputSpatialReference = RestUtils.WKIDToSpatialReference(outSR.Value);
            if (QueryFilter.OutputSpatialReference is UnknownCoordinateSystem)
            {
              queryFilter.OutputSpatialReference = MapInfo.SpatialReference;
            }
          }
          else
          {
            QueryFilter.OutputSpatialReference = MapInfo.SpatialReference;
          }
        }
      }
      if (idFieldIndex < 0 && !string.IsNullOrEmpty(IdField))
      {
        int fieldIndex = queryFields.IndexOf(IdField);
        if (fieldIndex == -1)
        {
          queryFields.Add(IdField);
        }
      }
      StringBuilder subFields = new StringBuilder();
      for (int i = 0; i < queryFields.Count; i++)
      {
        if (i > 0)
          subFields.Append(",");
        subFields.Append(queryFields[i]);
      }
      QueryFilter.SubFields = subFields.ToString();
    }

    /// <summary>
    /// A spatial filter is built when input geometry parsed. A where clause takes priority over
    /// text, and text is used only when where is empty. With neither, the spatial filter (or null)
    /// is returned unchanged.
    /// </summary>
    private QueryFilter GetQueryFilter()
    {
      QueryFilter filter = null;
      if (InGeometry != null)
      {
        filter = new ESRI.ArcGIS.ADF.ArcGISServer.SpatialFilter
        {
          FilterGeometry = InGeometry,
          SearchOrder = esriSearchOrder.esriSearchOrderSpatial,
          SpatialRel = this.spatialRel,
          SpatialRelDescription = "",
          GeometryFieldName = "",
          WhereClause = ""
        };
      }
      if (!string.IsNullOrEmpty(Where))
      {
        if (filter == null)
        {
          filter = new QueryFilter();
        }
        filter.WhereClause = where;
      }
      else if (!string.IsNullOrEmpty(Text))
      {
        if (string.IsNullOrEmpty(DisplayField))
        {
          // A text search has no field to search without a display field, so the request fails
          // with a server error.
          throw new RestException(GetString("Rest_NoDisplayField"), null, System.Net.HttpStatusCode.InternalServerError);
        }
        if (filter == null)
        {
          filter = new QueryFilter();
        }
        esriFieldType fieldType = FieldType;
        // Numeric display fields get an exact match with the parsed number written round-trip in
        // invariant form, so "3.50" becomes "POP = 3.5". A non-numeric text is recorded as an
        // invalid parameter.
        if (fieldType == esriFieldType.esriFieldTypeSingle ||
            fieldType == esriFieldType.esriFieldTypeSmallInteger ||
            fieldType == esriFieldType.esriFieldTypeOID ||
            fieldType == esriFieldType.esriFieldTypeDouble ||
            fieldType == esriFieldType.esriFieldTypeInteger)
        {
          double number;
          if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
          {
            filter.WhereClause = string.Format(
                      "{0} = {1}",
                      DisplayField,
                      number.ToString("R", CultureInfo.InvariantCulture));
          }
          else
          {
            Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "text"));
          }
        }
        else
        {
          // Other types get a substring match, with single quotes doubled: "O'Neil" becomes "NAME
          // like '%O''Neil%'".
          filter.WhereClause = string.Format(
                    "{0} like '%{1}%'",
                    DisplayField,
                    text.Replace("'", "''"));
        }
      }
      return filter;
    }

    /// <summary>
    /// Uses inSR when given, otherwise the map's spatial reference; an unrecognised WKID also falls
    /// back to the map's. Geometry types without a branch leave the input geometry null. Any parse
    /// exception is reported as an invalid geometry and sets the error summary.
    /// </summary>
    private void SetInGeometry()
    {
      if (string.IsNullOrEmpty(inGeometryStr)) { return; }
      try
      {
        SpatialReference sr = inSR != null && inSR.HasValue
            ? RestUtils.WKIDToSpatialReference(inSR.Value)
            : MapInfo.SpatialReference;
        if (sr is UnknownCoordinateSystem)
        {
          sr = MapInfo.SpatialReference;
        }
        if (usingBbox)
        {
          inGeometry = GetBBox(sr);
        }
        else if (inGeometryType == esriGeometryType.esriGeometryPoint)
        {
          inGeometry = GetPoint(sr);
        }
        else if (inGeometryType == esriGeometryType.esriGeometryPolyline)
        {
          inGeometry = GetPolyline(sr);
        }
        else if (inGeometryType == esriGeometryType.esriGeometryPolygon)
        {
          inGeometry = GetPolygon(sr);
        }
        else if (inGeometryType == esriGeometryType.esriGeometryMultipoint)
        {
          inGeometry = GetMultipoint(sr);
        }
      }
      catch
      {
        string errMsg = string.Format(
                GetString("Rest_ParamInvalid"), "geometry");
        Errors.Add(errMsg);
        this.ErrorSummary = GetString("Rest_CanNotPerformQuery");
      }
    }

    private Geometry GetPolyline(SpatialReference sr)
    {
      Dictionary<string, object> geomJson = null;
      JavaScriptSerializer jsSerializer = null;
      try
      {
        jsSerializer = new JavaScriptSerializer();
        geomJson = jsSerializer.DeserializeObject(inGeometryStr) as Dictionary<string, object>;
      }
      catch (Exception ex)
      {
        Errors.Add(ex.Message);
        // Rethrown so SetInGeometry also records its invalid-geometry message after this one.
        throw ex;
      }
      PolylineN polyline = RestUtils.GetGeometry(geomJson, esriGeometryType.esriGeometryPolyline, sr) as PolylineN;
      return polyline;
    }

    private Geometry GetPolygon(SpatialReference sr)
    {
      Dictionary<string, object> geomJson = null;
      JavaScriptSerializer jsSerializer = null;
      try
      {
        jsSerializer = new JavaScriptSerializer();
        geomJson = jsSerializer.DeserializeObject(inGeometryStr) as Dictionary<string, object>;
      }
      catch (Exception ex)
      {
        Errors.Add(ex.Message);
        throw ex;
      }
      PolygonN polygon = RestUtils.GetGeometry(geomJson, esriGeometryType.esriGeometryPolygon, sr) as PolygonN;
      return polygon;
    }

    private Geometry GetPoint(SpatialReference sr)
    {
      PointN point = null;
      // Accepts either a JSON point or plain "x,y": "-117.2, 34.1" gives X -117.2 and Y 34.1.
      // Fewer than two values throws, and SetInGeometry catches it.
      if (this.inGeometryStr.StartsWith("{"))
      {
        var jsSerializer = new JavaScriptSerializer();
        var geomJson = jsSerializer.DeserializeObject(inGeometryStr) as Dictionary<string, object>;
        point = RestUtils.GetGeometry(geomJson, esriGeometryType.esriGeometryPoint, sr) as PointN;
      }
      else
      {
        point = new PointN();
        string[] xyarr = inGeometryStr.Split(',');
        point.X = double.Parse(xyarr[0].Trim(), System.Globalization.CultureInfo.InvariantCulture);
        point.Y = double.Parse(xyarr[1].Trim(), System.Globalization.CultureInfo.InvariantCulture);
      }
      // A point without its own spatial reference takes the resolved one.
      if (point != null && point.SpatialReference == null)
      {
        point.SpatialReference = sr;
      }
      return point;
    }

    private Geometry GetMultipoint(SpatialReference sr)
    {
      JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
      var geomJson = jsSerializer.DeserializeObject(inGeometryStr) as Dictionary<string, object>;
      MultipointN mp = RestUtils.GetGeometry(geomJson, esriGeometryType.esriGeometryMultipoint, sr) as MultipointN;
      if (mp != null && mp.SpatialReference == null)
      {
        mp.SpatialReference = sr;
      }
      return mp;
    }

    private Geometry GetBBox(SpatialReference sr)
    {
      EnvelopeN bbox = new EnvelopeN();
      bbox.SpatialReference = sr;
      // The JSON form needs all four xmin/xmax/ymin/ymax keys, otherwise it throws, and its own
      // spatialReference overrides sr. The plain form is ordered xmin,ymin,xmax,ymax: "0,10,20,30"
      // gives XMin 0, YMin 10, XMax 20 and YMax 30.
      if (inGeometryStr.StartsWith("{"))
      {
        var jsSerializer = new JavaScriptSerializer();
        var geomJson = jsSerializer.DeserializeObject(inGeometryStr) as System.Collections.Generic.IDictionary<string, object>;
        bbox.XMin = Convert.ToDouble(geomJson["xmin"], CultureInfo.InvariantCulture);
        bbox.XMax = Convert.ToDouble(geomJson["xmax"], CultureInfo.InvariantCulture);
        bbox.YMin = Convert.ToDouble(geomJson["ymin"], CultureInfo.InvariantCulture);
        bbox.YMax = Convert.ToDouble(geomJson["ymax"], CultureInfo.InvariantCulture);
        if (geomJson.ContainsKey("spatialReference"))
        {
          bbox.SpatialReference = RestUtils.GetJsonSpatialReference(geomJson["spatialReference"]);
        }
      }
      else
      {
        var xyarr = inGeometryStr.Split(',');
        bbox.XMin = double.Parse(xyarr[0].Trim(), System.Globalization.CultureInfo.InvariantCulture);
        bbox.YMin = double.Parse(xyarr[1].Trim(), System.Globalization.CultureInfo.InvariantCulture);
        bbox.XMax = double.Parse(xyarr[2].Trim(), System.Globalization.CultureInfo.InvariantCulture);
        bbox.YMax = double.Parse(xyarr[3].Trim(), System.Globalization.CultureInfo.InvariantCulture);
      }
      return bbox;
    }

    internal void SetOutSR(string value)
    {
      // An empty value leaves outSR null, so the map's spatial reference is used. A non-integer
      // records an error and keeps the earlier value.
      if (!string.IsNullOrEmpty(value))
      {
        int n;
        if (!int.TryParse(value, out n))
        {
          Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "outSR"));
          return;
        }
        outSR = n;
      }
    }

    private void SetInSR(string value)
    {
      if (!string.IsNullOrEmpty(value))
      {
        int n;
        if (!int.TryParse(value, out n))
        {
          Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "inSR"));
          return;
        }
        inSR = n;
      }
    }
    #endregion
  }
}
