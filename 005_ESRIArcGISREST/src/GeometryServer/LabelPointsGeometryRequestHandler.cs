/*
 * Turns the query string into a polygon array and a WKID, and asks the geometry service for label
 * points only when OutLabelPoints is read. Each parameter problem goes into Errors as soon as that
 * parameter is read. A failed service call adds a localized error and leaves the result null. Only
 * JSON output is served; any other format gets the HTML page carrying an invalid-format exception.
 */
using System;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GeometryServer
{
  /// <summary>
  /// Computes a label point for each submitted polygon ("polygons") in the spatial reference "sr".
  /// </summary>
  internal class LabelPointsGeometryRequestHandler : GeometryServerRequestHandler
  {
    private PolygonN[] inGeometry;
    private ADF.ArcGISServer.Point[] outLabelPoints;
    private int? wkid = null;
    private string inGeometryString = "";

    public LabelPointsGeometryRequestHandler(HttpContext context, string folder, string geometryServiceName)
      : base(context, folder, geometryServiceName)
    {
    }

    protected override ResponseFormatter GetFormatter()
    {
      switch (Format)
      {
        case Constants.FORMAT_JSON:
          return new LabelPointsGeometryJsonFormatter(this);
        default:
          return new GeometryServerHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
      }
    }

    public override object ETagObject
    {
      // Returns the field, not the property, so it is null until OutLabelPoints has been read.
      get { return outLabelPoints; }
    }

    public override ResponseCacheMode ResponseCacheMode
    {
      get { return ResponseCacheMode.DYNAMIC; }
    }

    public override string HelpPage
    {
      get { return RestConfig.Help.GeometryService.LabelPoints; }
    }

    public int? WKID
    {
      get { return wkid; }
    }

    public string InGeometryString
    {
      get { return inGeometryString; }
    }

    public ADF.ArcGISServer.Point[] OutLabelPoints
    {
      get
      {
        // Both parsed inputs are needed. The result is kept in the field so that later reads don't
        // call the service again.
        if (outLabelPoints == null && inGeometry != null && wkid.HasValue)
        {
          try
          {
            SpatialReference sr = RestUtils.WKIDToSpatialReference(wkid.Value);
            using (GeometryServerProxy proxy = GetProxy())
            {
              outLabelPoints = proxy.LabelPoints(sr, inGeometry);
            }
          }
          catch (Exception ex)
          {
            // The exception's text is logged but not added to Errors, so the client sees only the
            // localized message.
            Errors.Add(GetString("Rest_LabelPointsGeomError"));
            Logger.Error(GetString("Rest_LabelPointsGeomError"), ex);
          }
        }
        return outLabelPoints;
      }
    }

    protected override void ProcessQueryParameter(string name, string value)
    {
      // Only "sr" is matched ignoring case; "polygons" must match exactly, and every other name
      // goes to the base handler.
      if (string.Compare(name, "sr", true) == 0)
        SetWKID(value);
      else if (name == "polygons")
        SetInGeometries(value);
      else
        base.ProcessQueryParameter(name, value);
    }

    private void SetInGeometries(string value)
    {
      if (string.IsNullOrEmpty(value))
      {
        Errors.Add(string.Format(GetString("Rest_ParamNotSpecified"), "polygons"));
        return;
      }
      // Stored before parsing, so InGeometryString holds the submitted text even when parsing
      // fails.
      inGeometryString = value;
      try
      {
        inGeometry = RestUtils.JsonToPolygons(value);
      }
      catch (Exception e)
      {
        Errors.Add(e.Message);
      }
    }

    private void SetWKID(string value)
    {
      int intValue;
      // An empty value gives a not-specified error. "4326" sets wkid to 4326. "abc" gives an
      // invalid error and leaves wkid as it was.
      if (string.IsNullOrEmpty(value))
        Errors.Add(string.Format(GetString("Rest_ParamNotSpecified"), "sr"));
      else if (int.TryParse(value, out intValue))
        wkid = intValue;
      else
        Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "sr"));
    }
  }
}
