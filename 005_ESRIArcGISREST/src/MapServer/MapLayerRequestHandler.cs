/*
 * Answers requests about one layer of a map service, identified by layerID. Most properties are
 * read from MapLayerInfo, which is found once by scanning the service's MapLayerInfos for a
 * matching LayerID and is then kept in a field. Several derived values are also computed on first
 * read and kept: the geometry type, the id and geometry field names, the parent layer and
 * sublayers, and whether the layer is queryable. The Fields getter fills in missing field aliases
 * from the layer's alias list.
 */
using System;
using System.Collections.Generic;
using System.Text;


using System.Web;
using System.Web.Caching;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF;
using System.Xml.Xsl;

namespace ESRI.ArcGIS.REST.MapServer
{
  /// <summary>
  /// Handles REST requests for a single layer of a map service
  /// </summary>
  internal class MapLayerRequestHandler : MapServerRequestHandler
  {
    private int layerID;

    public MapLayerRequestHandler(HttpContext context, string folder, string mapServiceName, int layerID)
      : base(context, folder, mapServiceName)
    {
      this.layerID = layerID;
    }

    public int LayerID
    {
      get { return layerID; }
    }

    public string LayerName
    {
      get { return MapLayerInfo.Name; }
    }

    public string DisplayField
    {
      get 
      {
        // Returns the configured display field, respelled with the casing of the matching field
        // name when one exists; for example, display field NAME with a field called Name yields
        // Name.
        string displayField = MapLayerInfo.DisplayField;

        if (MapLayerInfo.Fields != null && displayField != null)
        {
          foreach (Field field in MapLayerInfo.Fields.FieldArray)
          {
            // Compares each field name with the display field, ignoring case.
            if (field.Name.ToLower() == MapLayerInfo.DisplayField.ToLower())
              displayField = field.Name;
          }
        }
        return displayField;
      }
    }

    public string LayerType
    {
      get { return MapLayerInfo.LayerType; }
    }

    private string geometryType;
    public string GeometryType
    {
      get 
      {
        // An empty result is cached too, so the lookup runs only while the value is still null.
        if (geometryType == null) { geometryType = GetGeometryType(); }
        return geometryType; 
      }
    }

    public string Description
    {
      get { return MapLayerInfo.Description; }
    }

    public string DefinitionExpression
    {
      // Looks up the layer in the default map description by using LayerID as the array position,
      // and returns an empty string when no expression is set.
      get { return DefaultMapDescription.LayerDescriptions[LayerID].DefinitionExpression ?? ""; }
    }

    public string CopyrightText
    {
      get { return MapLayerInfo.CopyrightText; }
    }

    public double MinScale
    {
      get { return MapLayerInfo.MinScale; }
    }

    public double MaxScale
    {
      get { return MapLayerInfo.MaxScale; }
    }

    public EnvelopeN Extent
    {
      get { return mapLayerInfo.Extent as EnvelopeN; }
    }

    private Fields layerFields;
    public Fields Fields
    {
      get 
      {
        if (layerFields == null)
        {
          if (MapLayerInfo.Fields != null)
          {
            string[] aliases = MapLayerInfo.FieldAliases;
            Field[] fields = MapLayerInfo.Fields.FieldArray;

            // Aliases are applied by position, so field i takes alias i, and only when that field
            // has no alias of its own.
            for (int i = 0; i < aliases.Length; i++)
            {
              if (fields[i].AliasName == null)
                fields[i].AliasName = aliases[i];
            }

              return MapLayerInfo.Fields;
          }
          return null;
        }
        return layerFields; 
      }
    }

    private bool? isQueryable = null;
    public bool? IsQueryable
    {
      get
      {
        // Computed once: the service must support queries, the layer must be a feature layer, and
        // it must have a non-empty display field.
        if (isQueryable == null)
        {
          isQueryable = this.MapServiceInfo.SupportsQueryCapability
            && MapLayerInfo.IsFeatureLayer
            && !String.IsNullOrEmpty(DisplayField);
        }

        return isQueryable; 
      }
    }

    private string idField = null;
    public string IdField
    {
      // A layer without an object id field yields null, so the search is repeated on each read.
      get { if (idField == null) { idField = GetIdField(); } return idField; }
    }

    private string geometryField = null;
    public string GeometryField
    {
      get { if (geometryField == null) { geometryField = GetGeometryField(); } return geometryField; }
    }

    private MapLayerInfo parentLayerInfo = null;
    public MapLayerInfo ParentLayerInfo
    {
      get
      {
        if (parentLayerInfo == null)
        {
          // A top-level layer, whose parent id is -1, gives null and so is looked up again on
          // every read.
          parentLayerInfo = GetParentLayerInfo();
        }
        return parentLayerInfo;
      }
    }

    private List<MapLayerInfo> subLayerInfos = null;
    public List<MapLayerInfo> SubLayerInfos
    {
      get
      {
        if (subLayerInfos == null)
        {
          subLayerInfos = GetSubLayerInfos();
        }
        return subLayerInfos;
      }
    }

    private List<MapLayerInfo> GetSubLayerInfos()
    {
      // Always returns a list, which is empty when the layer has no sublayer ids, so the cached
      // value is never null.
      List<MapLayerInfo> subLayerInfos = new List<MapLayerInfo>();

      if (MapLayerInfo.SubLayerIDs != null)
      {
        foreach (MapLayerInfo mapLayerInfo in this.MapLayerInfos)
        {
          // Sublayers are kept in the order of MapLayerInfos, not in the order of SubLayerIDs.
          if (Array.IndexOf(MapLayerInfo.SubLayerIDs, mapLayerInfo.LayerID) != -1)
            subLayerInfos.Add(mapLayerInfo);
        }
      }
      return subLayerInfos;
    }

    protected override ResponseFormatter GetFormatter()
    {
      switch (Format)
      {
        case Constants.FORMAT_HTML:
          return new MapLayerHtmlFormatter(this);
        case Constants.FORMAT_JSON:
          return new MapLayerJsonFormatter(this);
        default:
          return new MapLayerHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
      }
    }

    public override string HelpPage
    {
      get { return RestConfig.Help.MapService.MapLayer; }
    }

    // mapLayerInfo is the MapLayerInfo for the map layer at the specified layerID
    private MapLayerInfo mapLayerInfo = null;
    public MapLayerInfo MapLayerInfo
    {
      get
      {
        if (mapLayerInfo == null)
        {
          mapLayerInfo = GetMapLayerInfo();
        }
        return mapLayerInfo;
      }
    }

    /// <summary>
    /// Get the MapLayerInfo object for the layer that was asked for
    /// </summary>
    private MapLayerInfo GetMapLayerInfo()
    {
      foreach (MapLayerInfo layerInfo in this.MapLayerInfos)
      {
        // The first layer with a matching LayerID is returned. If none matches, the result is
        // null, which leaves the cache empty so the search runs again next time.
        if (layerInfo.LayerID == this.LayerID)
          return layerInfo;
      }
      return null;
    }

    /// <summary>
    /// Get the GeometryType of the layer as the name of its esriGeometryType
    /// </summary>
    private string GetGeometryType()
    {
      // Non-feature layers report an empty geometry type without reading their fields.
      if (!this.MapLayerInfo.IsFeatureLayer) { return ""; }

      foreach (Field field in this.MapLayerInfo.Fields.FieldArray)
      {
        // Returns the enum member name, such as esriGeometryPolygon, of the first geometry field.
        if (field.Type == esriFieldType.esriFieldTypeGeometry)
          return Enum.GetName(typeof(esriGeometryType), field.GeometryDef.GeometryType);
      }
      // A feature layer without a geometry field logs an error and also reports an empty string.
      Logger.Error(this.GetString("Rest_CouldNotRetrieveFtrGeometry"));
      return "";
    }

    private MapLayerInfo GetParentLayerInfo()
    {
      int parentLayerID = this.MapLayerInfo.ParentLayerID;
      if (parentLayerID != -1)
      {
        foreach (MapLayerInfo mapLayerInfo in this.MapLayerInfos)
        {
          if (mapLayerInfo.LayerID == parentLayerID)
            return mapLayerInfo;
        }
      }

      return null;
    }

    private string GetIdField()
    {
      if (MapLayerInfo == null) { return null; }
      if (Fields == null || Fields.FieldArray == null) { return null; }

      // The first field of type OID is taken as the id field.
      for (int i = 0; i < Fields.FieldArray.Length; i++)
      {
        if (Fields.FieldArray[i].Type == esriFieldType.esriFieldTypeOID)
          return Fields.FieldArray[i].Name;
      }

      return null;
    }

    private string GetGeometryField()
    {
      if (Fields == null || Fields.FieldArray == null) { return null; }

      for (int i = 0; i < Fields.FieldArray.Length; i++)
      {
        if (Fields.FieldArray[i].Type == esriFieldType.esriFieldTypeGeometry)
          return Fields.FieldArray[i].Name;
      }

      return null;
    }
  }
}
