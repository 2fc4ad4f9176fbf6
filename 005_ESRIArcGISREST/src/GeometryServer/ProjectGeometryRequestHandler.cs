/*
 * Handles a project request for a geometry service. ProcessQueryParameter fills inSR, outSR and
 * geometries, records missing or malformed values in Errors, and hands any other parameter to the
 * base class. OutGeometry projects lazily: on a read where the input geometries and both WKIDs are
 * set, it converts each WKID to a SpatialReference, asks the server proxy to project, and keeps
 * the result. Parameters must therefore be processed before OutGeometry is read, because it
 * projects only once those inputs are set.
 */
using System;
using System.Text;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GeometryServer
{
  internal class ProjectGeometryRequestHandler: GeometryServerRequestHandler
  {
    private ADF.ArcGISServer.Geometry[] inGeometry = null;
    private ADF.ArcGISServer.Geometry[] outGeometry = null;

    private int? inWKID = null;
    private int? outWKID = null;
    private string inGeometryString = "";
    /// <summary>
    /// Nullable, so a request that never parses geometries leaves the type unset.
    /// </summary>
    private esriGeometryType? geomType = null;

    public ProjectGeometryRequestHandler(HttpContext context, string folder, string geometryServiceName)
      : base(context, folder, geometryServiceName)
    {
    }

    protected override ResponseFormatter GetFormatter()
    {
      switch (Format)
      {
        case Constants.FORMAT_HTML:
          return new ProjectGeometryHtmlFormatter(this);
        case Constants.FORMAT_JSON:
          return new ProjectGeometryJsonFormatter(this);
        default:
          return new ProjectGeometryHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
      }
    }

    public override object ETagObject
    {
      // Returns the field, not the property, so it stays null until OutGeometry has been read.
      get { return outGeometry; }
    }

    public override ResponseCacheMode ResponseCacheMode
    {
      get { return ResponseCacheMode.DYNAMIC; }
    }

    public override string HelpPage
    {
      get { return RestConfig.Help.GeometryService.Project; }
    }

    public int? OutWKID
    {
      get { return outWKID; }
    }

    public int? InWKID
    {
      get { return inWKID; }
    }

    public string InGeometryString
    {
      get { return inGeometryString; }
    }

    public esriGeometryType? GeometryType
    {
      get { return geomType; }
    }

    public ADF.ArcGISServer.Geometry[] OutGeometry
    {
      get
      {
        // If any input is missing, projection is skipped and null is returned, with no error added
        // here.
        if (outGeometry == null && inGeometry != null && inWKID != null)
        {
            if (this.OutWKID != null)
            {
              // Any failure becomes one fixed error message, and outGeometry stays null, so a
              // later read calls the server again.
              try
              {
                SpatialReference inSR = RestUtils.WKIDToSpatialReference((int)inWKID);
                SpatialReference outSR = RestUtils.WKIDToSpatialReference((int)outWKID);

                using (GeometryServerProxy proxy = GetProxy())
                {
                  outGeometry = proxy.Project(inSR, outSR, false, null, null, inGeometry);
                }
              }
              catch { Errors.Add("Error projecting geometries"); }
            }
        }

        return outGeometry;
      }
    }

    protected override void ProcessQueryParameter(string name, string value)
    {
      // inSR and outSR match in any case, but geometries must match exactly.
      if (0 == String.Compare(name, "inSR", true))
        SetInWKID(value);
      else if (0 == String.Compare(name, "outSR", true))
        SetOutWKID(value);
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

      // The raw text is kept even if parsing fails below.
      inGeometryString = value;

      try
      {
        // A parse failure records the exception message as an error and leaves inGeometry null,
        // which stops any projection.
        inGeometry = RestUtils.JsonToGeometries2(value, true, out geomType);
      }
      catch (Exception e)
      {
        this.Errors.Add(e.Message);
      }
    }

    private void SetOutWKID(string value)
    {
      if (String.IsNullOrEmpty(value))
      {
        this.Errors.Add(String.Format(this.GetString("Rest_ParamNotSpecified"), "outSR"));
        return;
      }

      int wkid;

      // An empty value and a non-integer value produce different error messages; in both cases
      // outWKID stays null.
      if (int.TryParse(value, out wkid))
        outWKID = wkid;
      else
        this.Errors.Add(String.Format(this.GetString("Rest_ParamInvalid"), "outSR"));
    }

    private void SetInWKID(string value)
    {
      if (String.IsNullOrEmpty(value))
      {
        this.Errors.Add(String.Format(this.GetString("Rest_ParamNotSpecified"), "inSR"));
        return;
      }

      int wkid;

      // For example, inSR=4326 sets the WKID to 4326, while inSR=abc records an invalid-parameter
      // error and leaves it null.
      if (int.TryParse(value, out wkid))
        inWKID = wkid;
      else
        this.Errors.Add(String.Format(this.GetString("Rest_ParamInvalid"), "inSR"));
    }

    #endregion
  }
}
