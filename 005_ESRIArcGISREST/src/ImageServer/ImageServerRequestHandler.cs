/*
 * Serves an image service. The constructor looks up ImageServiceRestInfo at once, from the cache
 * or from the server, and records an error when that fails. This means a missing service is
 * reported before any formatter runs. Nearly every public property then reads through that info,
 * and GetFormatter picks HTML, JSON, KMZ or the JavaScript viewer by Format.
 */
using System.Collections.Generic;
using System.Web;

using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.ImageServer
{
  /// <summary>
  /// Handler for one image service: its info (cached per service) and the page, JSON, KMZ footprint
  /// or JavaScript viewer of it. Base of the export and KML handlers.
  /// </summary>
  internal class ImageServerRequestHandler : RequestHandler
  {
    private string serviceName;
    private ImageServiceRestInfo imageServiceRestInfo;

    public ImageServerRequestHandler(HttpContext context, string folder, string serviceName)
      : base(context, folder)
    {
      this.serviceName = serviceName;

      // Reading the property here fills the field, so later property reads reuse it; a null result
      // marks the service as unavailable.
      if (this.ImageServiceRestInfo == null)
      {
        string error = string.Format(this.GetString("Rest_ServiceNotAvailable"), serviceName, Constants.ImageServer);
        this.Errors.Add(error);
      }
    }

    public string ServiceName
    {
      get { return this.serviceName; }
    }

    internal ImageServiceRestInfo ImageServiceRestInfo
    {
      get
      {
        if (this.imageServiceRestInfo == null)
        {
          try
          {
            // There is one key per service name, for example "Landsat.ImageServiceInfokey", so
            // requests for the same service name read the same cache entry.
            string cacheKey = string.Format("{0}.ImageServiceInfokey", this.serviceName);
            if (!this.ReadFromCache(cacheKey, ref this.imageServiceRestInfo))
            {
              this.imageServiceRestInfo = this.AddToCache(cacheKey, new ImageServiceRestInfo(
                this.RestConfig.GISServer.ServerName, this.serviceName, this.Identity));
            }
          }
          catch
          {
            // Any failure returns null without setting the field, so the next read tries the cache
            // and the server again. The constructor turns this null into a not-available error.
            return null;
          }
        }
        return this.imageServiceRestInfo;
      }
    }

    public ImageServiceInfo ImageServiceInfo
    {
      // Precondition: the service info was found. When ImageServiceRestInfo is null, this getter
      // and the ones built on it throw.
      get { return this.ImageServiceRestInfo.ImageServiceInfo; }
    }

    public double Version
    {
      get { return this.ImageServiceRestInfo.Version; }
    }

    public string ServiceDescription
    {
      get { return this.ImageServiceRestInfo.Description; }
    }

    public List<string> Extensions
    {
      get { return this.ImageServiceRestInfo.Extensions; }
    }

    public string Name
    {
      get { return this.ImageServiceInfo.Name; }
    }

    public string Description
    {
      get { return this.ImageServiceInfo.Description; }
    }

    public string CopyrightText
    {
      get { return this.ImageServiceInfo.CopyrightText; }
    }

    public EnvelopeN Extent
    {
      // The cast gives null when the extent is not an EnvelopeN.
      get { return this.ImageServiceInfo.Extent as EnvelopeN; }
    }

    public int BandCount
    {
      get { return this.ImageServiceInfo.BandCount; }
    }

    public double PixelSizeX
    {
      get { return this.ImageServiceInfo.PixelSizeX; }
    }

    public double PixelSizeY
    {
      get { return this.ImageServiceInfo.PixelSizeY; }
    }

    public rstPixelType PixelType
    {
      get { return this.ImageServiceInfo.PixelType; }
    }

    /// <summary>
    /// Whether the pixels are wider than 8-bit unsigned, so that only TIFF images can carry them.
    /// </summary>
    public bool PixelTypeTiff
    {
      get
      {
        // True for every pixel type except unsigned 1, 2, 4 and 8 bit, so signed 8-bit and all
        // wider or floating-point types count as well.
        rstPixelType type = this.PixelType;
        return type != rstPixelType.PT_U1 && type != rstPixelType.PT_U2 &&
               type != rstPixelType.PT_U4 && type != rstPixelType.PT_U8;
      }
    }

    public esriImageServiceDataType ServiceDataType
    {
      get { return this.ImageServiceInfo.ServiceDataType; }
    }

    public double MinPixelSize
    {
      get { return this.ImageServiceInfo.MinPixelSize; }
    }

    public double MaxPixelSize
    {
      get { return this.ImageServiceInfo.MaxPixelSize; }
    }

    public double[] MinValues
    {
      get { return this.ImageServiceInfo.MinValues; }
    }

    public double[] MaxValues
    {
      get { return this.ImageServiceInfo.MaxValues; }
    }

    public double[] MeanValues
    {
      get { return this.ImageServiceInfo.MeanValues; }
    }

    public double[] StandardVariationValues
    {
      get { return this.ImageServiceInfo.StandardVariationValues; }
    }

    protected override ResponseFormatter GetFormatter()
    {
      switch (this.Format)
      {
        case "html":
          return new ImageServerHtmlFormatter(this);
        case "json":
          return new ImageServerJsonFormatter(this);
        case "kmz":
          // Slashes and spaces become underscores in the KMZ name; for example, "Imagery/Land
          // Cover" gives "Imagery_Land_Cover".
          return new ImageServerKmzFormatter(this, this.serviceName.Replace(' ', '_').Replace('/', '_'));
        case "jsapi":
          return new ImageServerJsApiFormatter(this);
        default:
          // An unknown format still gets an HTML page, which carries the invalid-format exception.
          return new ImageServerHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
      }
    }

    public override string HelpPage
    {
      get { return this.RestConfig.Help.ImageService.ImageServer; }
    }

    public ImageServerProxy GetProxy()
    {
      // Builds the proxy from the same server name and identity that load the service info.
      return ImageServerProxy.Create(this.RestConfig.GISServer.ServerName, this.serviceName, this.Identity);
    }
  }
}
