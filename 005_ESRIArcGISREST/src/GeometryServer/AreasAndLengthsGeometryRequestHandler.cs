/*
 * Computes areas and lengths of polygons through the geometry service. Query parameters arrive
 * through ProcessQueryParameter: "sr" (matched case-insensitively) is parsed to a WKID, and
 * "polygons" (exact case) is parsed from JSON. Each records an error on bad input. The Results
 * property calls the service once both are present and caches the areas/lengths pair, which also
 * serves as the ETag object.
 */
using System;
using System.Web;
using System.Web.UI;

namespace ESRI.ArcGIS.REST.GeometryServer
{
  using ADF = ESRI.ArcGIS.ADF.ArcGISServer;
  /// <summary>
  /// Handles the areas and lengths geometry service request for the RESTful API.
  /// </summary>
  internal class AreasAndLengthsGeometryRequestHandler : GeometryServerRequestHandler
  {
    private ADF.PolygonN[] inGeometry = null;
    private double[] areas = null;
    private double[] lengths = null;
    private Pair results = null;

    private int? wkid = null;
    private string inGeometryString = "";

    public AreasAndLengthsGeometryRequestHandler(HttpContext context,
                                                 string folder, string geometryServiceName)
      : base(context, folder, geometryServiceName)
    {
      /* do nothing */
    }

    protected override ResponseFormatter GetFormatter()
    {
      switch ( Format )
      {
        case "html": return new AreasAndLengthsGeometryHtmlFormatter(this);
        case "json": return new AreasAndLengthsGeometryJsonFormatter(this);
        default:
          return new AreasAndLengthsGeometryHtmlFormatter(this)
                 { RestException = RestUtils.GetInvalidFormatException() };
      }
    }

    /// <summary>
    /// Reads the field, not Results, so it is null until Results has been read and succeeded.
    /// </summary>
    public override object ETagObject
    {
      get { return results; }
    }

    public override ResponseCacheMode ResponseCacheMode
    {
      get { return ResponseCacheMode.DYNAMIC; }
    }

    public override string HelpPage
    {
      get { return RestConfig.Help.GeometryService.AreasAndLengths; }
    }

    public int? WKID
    {
      get { return wkid; }
    }

    public string InGeometryString
    {
      get { return inGeometryString; }
    }

    protected override void ProcessQueryParameter(string name, string value)
    {
      if ( string.Compare(name, "sr", true) == 0 )
        SetWKID(value);
      else if ( name == "polygons" )
        SetInGeometries(value);
      else
        base.ProcessQueryParameter(name, value);
    }

    private void SetInGeometries(string value)
    {
      if ( string.IsNullOrEmpty(value) )
      {
        Errors.Add(string.Format(GetString("Rest_ParamNotSpecified"), "polygons"));
        return;
      }

      // Kept before parsing so the form can show the input again even when it fails to parse.
      inGeometryString = value;
      try
      {
        inGeometry = RestUtils.JsonToPolygons(value);
      }
      catch ( Exception e )
      {
        Errors.Add(e.Message);
      }
    }

    private void SetWKID(string value)
    {
      if ( string.IsNullOrEmpty(value) )
      {
        Errors.Add(string.Format(GetString("Rest_ParamNotSpecified"), "sr"));
        return;
      }

      int wkidValue;
      // Only a whole number is accepted. "4326" sets 4326, while "4326.0" or "abc" records an
      // invalid-parameter error and leaves wkid unset.
      if ( !int.TryParse(value, out wkidValue) )
      {
        Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "sr"));
        return;
      }

      wkid = wkidValue;
    }

    public Pair Results
    {
      get
      {
        // The service call runs only while no result is cached. If either input is missing, the
        // property returns null without adding an error here.
        if ( ( results == null ) && ( inGeometry != null ) && ( wkid != null ) )
        {
          try
          {
            ADF.SpatialReference spatialReference = RestUtils.WKIDToSpatialReference(wkid.Value);

            using ( ADF.GeometryServerProxy proxy = GetProxy() )
            {
              areas = proxy.GetAreasAndLengths(spatialReference, inGeometry, out lengths);
              // Areas become the Pair's first item and lengths its second.
              results = new Pair(areas, lengths);
            }
          }
          catch
          {
            Errors.Add(GetString("Rest_AreasAndLengthsGeomError"));
          }
        }
        return results;
      }
    }
  }
}
