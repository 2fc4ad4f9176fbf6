/*
 * Handles a simplify request for a geometry service that uses a single spatial reference. The sr
 * and geometries query parameters are validated into wkid and inGeometry, and problems are
 * recorded in Errors. OutGeometry simplifies lazily on first read once both inputs exist: it
 * converts the WKID to a SpatialReference and calls the server proxy. The result is kept for later
 * reads and for ETagObject.
 */
using System;
using System.Text;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GeometryServer
{ 
  internal class SimplifyGeometryRequestHandler : GeometryServerRequestHandler
  {
    private ADF.ArcGISServer.Geometry[] inGeometry = null;
    private ADF.ArcGISServer.Geometry[] outGeometry = null;

    private int? wkid = null;
    private string inGeometryString = "";
    /// <summary>
    /// Not nullable, so it holds the enum default until geometries are parsed.
    /// </summary>
    private esriGeometryType geomType;

    public SimplifyGeometryRequestHandler(HttpContext context, string folder, string geometryServiceName)
      : base(context, folder, geometryServiceName)
    {
    }

    protected override ResponseFormatter GetFormatter()
    {
      switch (Format)
      {
        case Constants.FORMAT_HTML:
          return new SimplifyGeometryHtmlFormatter(this);
        case Constants.FORMAT_JSON:
          return new SimplifyGeometryJsonFormatter(this);
        default:
          return new SimplifyGeometryHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
      }
    }

    public override object ETagObject
    {
      // Null until OutGeometry has computed a result.
      get { return outGeometry; }
    }

    public override ResponseCacheMode ResponseCacheMode
    {
      get { return ResponseCacheMode.DYNAMIC; }
    }

    public override string HelpPage
    {
      get { return RestConfig.Help.GeometryService.Simplify; }
    }

    public int? WKID
    {
      get { return wkid; }
    }

    public string InGeometryString
    {
      get { return inGeometryString; }
    }

    public esriGeometryType GeometryType
    {
      get { return geomType; }
    }

    public ADF.ArcGISServer.Geometry[] OutGeometry
    {
      get
      {
        // Unless there is both a parsed geometry array and an sr value, nothing is computed and
        // null is returned.
        if (outGeometry == null && inGeometry != null && wkid != null)
        {
            // A failure adds a localized error and leaves outGeometry null, so the next read calls
            // the server again.
            try
            {
              SpatialReference inSR = RestUtils.WKIDToSpatialReference((int)wkid);

              using (GeometryServerProxy proxy = GetProxy())
              {
                outGeometry = proxy.Simplify(inSR, inGeometry);
              }
            }
            catch { Errors.Add(GetString("Rest_SimplifyGeomError")); }
        }

        return outGeometry;
      }
    }

    protected override void ProcessQueryParameter(string name, string value)
    {
      // sr matches in any case; geometries matches only with exact case.
      if (0 == String.Compare(name, "sr", true))
        SetWKID(value);
      else if (name == "geometries")
        SetInGeometries(value);
      else
        base.ProcessQueryParameter(name, value);
    }

    #region Query parameter setters

    private void SetInGeometries(string value)
    {
      if (String.IsNullOrEmpty(value))
      {
        this.Errors.Add(String.Format(this.GetString("Rest_ParamNotSpecified"), "geometries"));
        return;
      }

      inGeometryString = value;
      try
      {
        // On a parse error, the exception message becomes the request error and inGeometry stays
        // null.
        inGeometry = RestUtils.JsonToGeometries(value, out geomType);
      }
      catch (Exception e)
      {
        this.Errors.Add(e.Message);
      }
    }

    private void SetWKID(string value)
    {
      if (String.IsNullOrEmpty(value))
      {
        this.Errors.Add(String.Format(this.GetString("Rest_ParamNotSpecified"), "sr"));
        return;
      }

      int wkid;

      // For example, sr=102100 sets wkid, while sr=abc adds an invalid-parameter error.
      if (int.TryParse(value, out wkid))
        this.wkid = wkid;
      else
        this.Errors.Add(String.Format(this.GetString("Rest_ParamInvalid"), "sr"));
    }

    #endregion
  }
}
