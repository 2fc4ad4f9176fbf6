using System;
using System.Collections.Generic;
using System.Globalization;

using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GeometryServer
{
  using Geometry = ESRI.ArcGIS.ADF.ArcGISServer.Geometry;
  using esriGeometryType = ESRI.ArcGIS.ADF.ArcGISServer.esriGeometryType;

  /// <summary>
  /// Handles buffer REST operation.
  /// </summary>
  /// <remarks>
  ///
  /// <para>
  /// Buffer one or more geometries by one or more distances.
  /// </para>
  ///
  /// <para>
  /// Learn more about:
  /// <list type="bullet">
  ///   <item>
  ///     <description><see href="http://sampleserver.arcgisonline.com/arcgis/SDK/REST/index.html?geometryservice.html">Output formats.</see></description>
  ///   </item>
  /// </list>
  /// </para>
  ///
  /// </remarks>
  /// <seealso cref="ResponseFormatter"/>
  internal class BufferGeometryRequestHandler : GeometryServerRequestHandler
  {
    private string inSRStr;
    private string outSRStr;
    private string bufferSRStr;
    private string distancesStr;
    private string unitWKIDStr;
    private bool unionResults;
    private string inGeometryStr;
    private Geometry[] inGeometry;
    private Geometry[] outGeometry;
    private esriGeometryType geomType;
    private int? inSR = null;
    private int? outSR = null;
    private int? bufferSR = null;
    private List<double> distances = new List<double>();
    private int? unitWKID = null;

    /// <summary>
    /// Create an instance of the buffer geometry request handler.
    /// </summary>
    public BufferGeometryRequestHandler(System.Web.HttpContext context, string folder, string geometryServiceName)
        : base(context, folder, geometryServiceName)
    {
    }

    /// <summary>
    /// Gets the formatter to use to write the response.
    /// </summary>
    protected override ResponseFormatter GetFormatter()
    {
      switch (Format)
      {
        case "html":
          return new BufferGeometryHtmlFormatter(this);
        case "json":
          return new BufferGeometryJsonFormatter(this);
      }

      // Any format other than html or json falls back to the HTML formatter carrying an
      // invalid-format error, so a response page is always produced.
      return new BufferGeometryHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
    }

    /// <summary>
    /// The ETAG object for this request.
    /// </summary>
    public override object ETagObject
    {
      get
      {
        // The ETag is built from the buffered result as it stands, which is null until OutGeometry
        // has run.
        return this.outGeometry;
      }
    }

    /// <summary>
    /// The ResponseCacheMode for this request.
    /// </summary>
    public override ResponseCacheMode ResponseCacheMode
    {
      get
      {
        return ResponseCacheMode.DYNAMIC;
      }
    }

    /// <summary>
    /// The Help page for this request type.
    /// </summary>
    public override string HelpPage
    {
      get
      {
        return RestConfig.Help.GeometryService.Buffer;
      }
    }

    /// <summary>
    /// The well known ID of the spatial reference of the input geometries.
    /// </summary>
    public string InSRString
    {
        get
        {
            return inSRStr;
        }
    }
    public int? InSR
    {
        get
        {
            return inSR;
        }
    }

    /// <summary>
    /// The well known ID of the spatial reference of the result geometries.
    /// </summary>
    public string OutSRString
    {
        get
        {
            return outSRStr;
        }
    }
    /// <summary>
    /// The well known ID of the spatial reference of the result geometries.
    /// </summary>
    public int? OutSR
    {
        get
        {
            return outSR;
        }
    }

    /// <summary>
    /// The well known ID of the spatial reference of the outgoing buffers.
    /// </summary>
    public string BufferSRString
    {
        get
        {
            return bufferSRStr;
        }
    }
    /// <summary>
    /// The well known ID of the spatial reference of the outgoing buffers.
    /// </summary>
    public int? BufferSR
    {
        get
        {
            return bufferSR;
        }
    }

    /// <summary>
    /// The well known ID of the unit of the distance array.
    /// </summary>
    public string UnitWKIDString
    {
        get
        {
            return unitWKIDStr;
        }
    }
    /// <summary>
    /// The well known ID of the unit of the distance array.
    /// </summary>
    public int? UnitWKID
    {
        get
        {
            return unitWKID;
        }
    }

    /// <summary>
    /// The geometries to buffer.
    /// </summary>
    public string InGeometryString
    {
        get
        {
            return this.inGeometryStr;
        }
    }

    /// <summary>
    /// The distances to buffer.
    /// </summary>
    public string DistancesString
    {
        get
        {
            return distancesStr;
        }
    }
    /// <summary>
    /// The distances to buffer.
    /// </summary>
    public List<double> Distances
    {
      get
      {
        return distances;
      }
    }

    /// <summary>
    /// Should the buffers be union before being returned.
    /// </summary>
    public bool UnionResults
    {
      get
      {
        return unionResults;
      }
    }

    /// <summary>
    /// The result buffers.
    /// </summary>
    public Geometry[] OutGeometry
    {
        get
        {
            // Buffering runs once, on first read, and only when geometries, an input spatial
            // reference and at least one distance were parsed; otherwise the getter returns null
            // without adding an error.
            if (this.outGeometry == null && this.inGeometry != null && this.inSR.HasValue && this.distances.Count > 0)
            {
                try
                {
                    SpatialReference inSR = RestUtils.WKIDToSpatialReference(this.inSR.Value);
                    // Output and buffer spatial references stay null when not given, and are
                    // passed to the proxy that way.
                    SpatialReference outSR = this.outSR.HasValue ? RestUtils.WKIDToSpatialReference(this.outSR.Value) : null;
                    SpatialReference bufferSR = this.bufferSR.HasValue ? RestUtils.WKIDToSpatialReference(this.bufferSR.Value) : null;

                    using (GeometryServerProxy proxy = GetProxy())
                    {
                      // The unit is resolved inside the using block because an unknown WKID is
                      // looked up through the same proxy.
                      Unit unit = GetUnit(proxy);
                      this.outGeometry = proxy.Buffer(inSR, bufferSR, outSR, this.distances.ToArray(), unit, this.unionResults, this.inGeometry);
                    }
                }
                catch (Exception ex)
                {
                    string msg = GetString("Rest_BufferGeomError");
                    Errors.Add(msg);
                    Errors.Add(ex.Message);

                    Logger.Error(msg, ex);
                }
            }

            return this.outGeometry;
        }
    }

    /// <summary>
    /// Process the query parameters.
    /// </summary>
    protected override void ProcessQueryParameter(string name, string value)
    {
      // Parameter names match case-insensitively; anything unrecognised goes to the base handler.
      if (string.Compare(name, "geometries", true) == 0)
      {
        SetInGeometries(value);
        return;
      }
      else if (string.Compare(name, "inSR", true) == 0)
      {
        SetInSR(value);
        return;
      }
      else if (string.Compare(name, "outSR", true) == 0)
      {
        SetOutSR(value);
        return;
      }
      else if (string.Compare(name, "bufferSR", true) == 0)
      {
        SetBufferSR(value);
        return;
      }
      else if (string.Compare(name, "unit", true) == 0)
      {
        SetUnitSR(value);
        return;
      }
      else if (string.Compare(name, "unionResults", true) == 0)
      {
        // A value that does not parse records an error and leaves unionResults false, since
        // TryParse sets its output to false on failure.
        if (!bool.TryParse(value, out unionResults))
        {
          Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "unionResults"));
        }
        return;
      }
      else if (string.Compare(name, "distances", true) == 0)
      {
        SetDistances(value);
        return;
      }

      base.ProcessQueryParameter(name, value);
    }

    /// <summary>
    /// Load the inGeometry value.
    /// </summary>
    private void SetInGeometries(string value)
    {
      if (string.IsNullOrEmpty(value))
      {
        Errors.Add(string.Format(GetString("Rest_ParamNotSpecified"), "geometries"));
        return;
      }

      this.inGeometryStr = value;

      try
      {
        // A leading brace means JSON geometries; anything else is read as a flat "x1,y1,x2,y2"
        // list of points, so "1.5,2,3,4" gives two points.
        if (value.StartsWith("{"))
        {
          this.inGeometry = RestUtils.JsonToGeometries(value, out this.geomType);
        }
        else
        {
          try
          {
            // The comma form always yields points but does not set geomType to a point type.
            geomType = default(esriGeometryType);

            string[] split = value.Split(',');

            // With an odd number of values the last one is dropped: five values give two points.
            int pointCount = split.Length / 2;
            this.inGeometry = new PointN[pointCount];

            PointN point;
            for (int i = 0, pos = 0; i < pointCount; i++)
            {
              point = new PointN();
              // Coordinates parse with the invariant culture, so the decimal separator is always a
              // dot whatever the server locale.
              point.X = double.Parse(split[pos++], CultureInfo.InvariantCulture);
              point.Y = double.Parse(split[pos++], CultureInfo.InvariantCulture);
              this.inGeometry[i] = point;
            }
          }
          catch
          {
            Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "geometries"));
          }
        }
      }
      catch (Exception ex)
      {
        Errors.Add(ex.Message);
      }
    }

    /// <summary>
    /// Load the inSR value.
    /// </summary>
    private void SetInSR(string value)
    {
      // An empty value is ignored and inSR keeps its earlier value; the raw text is stored before
      // parsing, so InSRString can show text that failed to parse.
      if (!string.IsNullOrEmpty(value))
      {
        this.inSRStr = value;
        int newInSR;

        if (!int.TryParse(value, out newInSR))
        {
          Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "inSR"));
          return;
        }

        this.inSR = newInSR;
      }
    }

    /// <summary>
    /// Load the outSR value.
    /// </summary>
    internal void SetOutSR(string value)
    {
      if (!string.IsNullOrEmpty(value))
      {
        this.outSRStr = value;
        int newOutSR;

        if (!int.TryParse(value, out newOutSR))
        {
          Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "outSR"));
          return;
        }

        this.outSR = newOutSR;
      }
    }

    /// <summary>
    /// Load the bufferSR value.
    /// </summary>
    internal void SetBufferSR(string value)
    {
      if (!string.IsNullOrEmpty(value))
      {
        this.bufferSRStr = value;
        int newBufferSR;

        if (!int.TryParse(value, out newBufferSR))
        {
          Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "bufferSR"));
          return;
        }

        this.bufferSR = newBufferSR;
      }
    }

    /// <summary>
    /// Load the unit value.
    /// </summary>
    internal void SetUnitSR(string value)
    {
      if (!string.IsNullOrEmpty(value))
      {
        this.unitWKIDStr = value;
        int newUnitWKID;

        if (!int.TryParse(value, out newUnitWKID))
        {
          Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "unit"));
          return;
        }

        this.unitWKID = newUnitWKID;
      }
    }

    /// <summary>
    /// Parses a comma-separated list of distances, such as "10,20.5".
    /// </summary>
    private void SetDistances(string value)
    {
      if (string.IsNullOrEmpty(value))
      {
        Errors.Add(string.Format(GetString("Rest_ParamNotSpecified"), "distances"));
        return;
      }

      this.distancesStr = value;
      string[] split = value.Split(',');
      double dist;

      foreach (string s in split)
      {
        // This parse uses the invariant culture, like the coordinates; on the first bad entry it
        // stops, and the distances parsed before it stay in the list.
        if (!double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dist))
        {
          Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "distances"));
          return;
        }

        distances.Add(dist);
      }
    }

    private Unit GetUnit(GeometryServerProxy proxy)
    {
      Unit unit = null;
      if(this.unitWKID != null)
      {
        int wkid = this.UnitWKID.Value;
        // WKIDs 9000-9099 and 109000-109099 are built locally as linear units and 9100-9199 as
        // angular units, without asking the service.
        if ((wkid >= 9000 && wkid < 9100) || (wkid >= 109000 && wkid < 109100)) // linear
        {
          unit = new ESRI.ArcGIS.ADF.ArcGISServer.LinearUnit();
          unit.WKID = wkid;
          unit.WKIDSpecified = true;
        }
        else if (wkid >= 9100 && wkid < 9200) // angular
        {
          unit = new ESRI.ArcGIS.ADF.ArcGISServer.AngularUnit();
          unit.WKID = wkid;
          unit.WKIDSpecified = true;
        }
        else
        {
          // Look the unit up through the geometry service.
          try
          {
            // Other WKIDs are sent to the service; a failed lookup adds an error and returns a
            // null unit.
            unit = proxy.FindUnitsByWKID(null, wkid);
          }
          catch
          {
            Errors.Add(string.Format(GetString("Rest_ParamInvalid"), "unit"));
          }
        }

      }
      // With no unit given, null goes to the proxy.
      return unit;
    }
  }
}
