/*
 * Parses the KML-specific query parameters of an image service request, the minimum and maximum
 * level-of-detail pixels and fade extents, and answers every request with a KML formatter.
 */
using System;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.ImageServer
{
  class ImageServerKmlRequestHandler : ImageServerRequestHandler
  {
    /// <summary>
    /// Each stays null unless its parameter is present and parses as an int.
    /// </summary>
    private int? minLodPixels;
    private int? maxLodPixels;
    private int? minFadeExtent;
    private int? maxFadeExtent;

    public ImageServerKmlRequestHandler(System.Web.HttpContext context, string folder, string imageServiceName)
        : base(context, folder, imageServiceName)
    {
    }

    #region Public Properties

    public int? MinLodPixels
    {
      get { return minLodPixels; }
    }

    public int? MaxLodPixels
    {
      get { return maxLodPixels; }
    }

    public int? MinFadeExtent
    {
      get { return minFadeExtent; }
    }

    public int? MaxFadeExtent
    {
      get { return maxFadeExtent; }
    }

    #endregion Public Properties

    #region Private methods

    protected override void ProcessQueryParameter(string name, string value)
    {
      int intValue;

      // Names match case-insensitively; a value that fails int parsing is ignored, e.g.
      // minLodPixels=abc leaves MinLodPixels null, while 128 sets it to 128.
      if (string.Compare(name, "minLodPixels", true) == 0)
      {
        if (int.TryParse(value, out intValue))
          minLodPixels = intValue;
      }
      else if (string.Compare(name, "maxLodPixels", true) == 0)
      {
        if (int.TryParse(value, out intValue))
          maxLodPixels = intValue;
      }
      else if (string.Compare(name, "minFadeExtent", true) == 0)
      {
        if (int.TryParse(value, out intValue))
          minFadeExtent = intValue;
      }
      else if (string.Compare(name, "maxFadeExtent", true) == 0)
      {
        if (int.TryParse(value, out intValue))
          maxFadeExtent = intValue;
      }
      else
      {
        // Every other parameter goes to the base image service handler.
        base.ProcessQueryParameter(name, value);
      }
    }

    /// <summary>
    /// The format parameter is not consulted here; slashes in the service name also become
    /// underscores, e.g. Folder/My Image gives Folder_My_Image.
    /// </summary>
    protected override ResponseFormatter GetFormatter()
    {
      // Replace space with underscore
      string filename = ServiceName.Replace(' ', '_').Replace('/', '_');
      return new ImageServerKmlFormatter(this, filename);
    }

    #endregion Private methods
  }
}
