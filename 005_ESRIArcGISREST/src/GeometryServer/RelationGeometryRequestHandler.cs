/*
 * Parses two geometry sets, a spatial reference, a relation and its optional parameter from the
 * query string. The geometry service is asked for the related pairs the first time OutRelation is
 * read. Each bad parameter adds to Errors and leaves its field at its default or null. If either
 * geometry set or the sr is missing, the service is never called. Only JSON is served; other
 * formats get the HTML page with an invalid-format exception.
 */
using System;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GeometryServer
{
  /// <summary>
  /// Finds the pairs of geometries, one from "geometries1" and one from "geometries2", that stand in
  /// the spatial relation "relation" (an esriSpatialRelEnum name; "relationParam" carries the
  /// relation string of esriSpatialRelRelation), in the spatial reference "sr".
  /// </summary>
  internal class RelationGeometryRequestHandler : GeometryServerRequestHandler
  {
    private ADF.ArcGISServer.Geometry[] inGeometry1;
    private ADF.ArcGISServer.Geometry[] inGeometry2;
    private RelationResult[] outRelation;
    private int? wkid = null;
    /// <summary>
    /// The relation used when the request names none or names one that fails to parse.
    /// </summary>
    private esriSpatialRelEnum relation = esriSpatialRelEnum.esriSpatialRelIntersects;
    /// <summary>
    /// Passed to the service as is; an absent or null relationParam leaves it empty.
    /// </summary>
    private string relationParam = "";

    public RelationGeometryRequestHandler(HttpContext context, string folder, string geometryServiceName)
      : base(context, folder, geometryServiceName)
    {
    }

    protected override ResponseFormatter GetFormatter()
    {
      switch (Format)
      {
        case Constants.FORMAT_JSON:
          // The relation is computed here, so that its error is in Errors when the formatter looks.
          _ = OutRelation;
          return new RelationGeometryJsonFormatter(this);
        default:
          return new GeometryServerHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
      }
    }

    public override object ETagObject
    {
      // Reads the field, so it stays null until OutRelation has computed a result.
      get { return outRelation; }
    }

    public override ResponseCacheMode ResponseCacheMode
    {
      get { return ResponseCacheMode.DYNAMIC; }
    }

    public override string HelpPage
    {
      get { return RestConfig.Help.GeometryService.Relation; }
    }

    public RelationResult[] OutRelation
    {
      get
      {
        // Both geometry sets and the WKID must have parsed. If any of them is missing, the getter
        // returns null without adding an error here.
        if (outRelation == null && inGeometry1 != null && inGeometry2 != null && wkid.HasValue)
        {
          try
          {
            SpatialReference sr = RestUtils.WKIDToSpatialReference(wkid.Value);
            using (GeometryServerProxy proxy = GetProxy())
            {
              outRelation = proxy.Relation(sr, inGeometry1, inGeometry2, relation, relationParam);
            }
          }
          catch (Exception ex)
          {
            Errors.Add(GetString("Rest_RelationGeomError"));
            // Both the localized message and the exception's own message go to Errors, in that
            // order.
            Errors.Add(ex.Message);
            Logger.Error(GetString("Rest_RelationGeomError"), ex);
          }
        }
        return outRelation;
      }
    }

    protected override void ProcessQueryParameter(string name, string value)
    {
      // Only "sr" ignores case; the other names are compared exactly, and a repeated name
      // overwrites the earlier value.
      if (string.Compare(name, "sr", true) == 0)
        SetWKID(value);
      else if (name == Constants.QS_GEOMETRIES1)
        inGeometry1 = GetGeometries(name, value);
      else if (name == Constants.QS_GEOMETRIES2)
        inGeometry2 = GetGeometries(name, value);
      else if (name == Constants.QS_RELATION)
        SetRelation(value);
      else if (name == Constants.QS_RELATIONPARAM)
        relationParam = value ?? "";
      else
        base.ProcessQueryParameter(name, value);
    }

    private ADF.ArcGISServer.Geometry[] GetGeometries(string name, string value)
    {
      if (string.IsNullOrEmpty(value))
      {
        Errors.Add(string.Format(GetString("Rest_ParamNotSpecified"), name));
        return null;
      }
      try
      {
        esriGeometryType geometryType;
        // The detected geometry type is discarded; only the geometry array is kept.
        return RestUtils.JsonToGeometries(value, out geometryType);
      }
      catch (Exception e)
      {
        Errors.Add(e.Message);
        return null;
      }
    }

    private void SetRelation(string value)
    {
      try
      {
        // Enum.Parse with two arguments is case-sensitive and also accepts a numeric string. A
        // null or unknown name throws, which becomes an invalid-parameter error and leaves the
        // earlier relation in place.
        relation = (esriSpatialRelEnum)Enum.Parse(typeof(esriSpatialRelEnum), value);
      }
      catch
      {
        Errors.Add(string.Format(GetString("Rest_ParamInvalid"), Constants.QS_RELATION));
      }
    }

    private void SetWKID(string value)
    {
      int intValue;
      // "102100" sets wkid. An empty or non-numeric value adds an error and leaves wkid as it was,
      // so OutRelation won't run when wkid was never set.
      if (string.IsNullOrEmpty(value))
        Errors.Add(string.Format(GetString("Rest_ParamNotSpecified"), "sr"));
      else if (int.TryParse(value, out intValue))
        wkid = intValue;
      else
        Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "sr"));
    }
  }
}
