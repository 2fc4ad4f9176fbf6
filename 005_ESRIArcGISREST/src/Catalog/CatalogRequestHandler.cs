using System.Collections.Generic;
using System.Web;

namespace ESRI.ArcGIS.REST.Catalog
{
  /// <summary>
  /// The <c>RequestHandler</c> class for the catalog of services and folders.
  /// </summary>
  internal class CatalogRequestHandler : RequestHandler
  {
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <c>CatalogRequestHandler</c> class 
    /// for the specified context and folder name.
    /// </summary>
    /// <param name="context">Data regarding the HTTP web request.</param>
    /// <param name="folderName">The name of the folder.</param>
    public CatalogRequestHandler(HttpContext context, string folderName) : base(context, folderName) { }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the child folders for the current folder.
    /// </summary>
    public List<string> ChildFolders
    {
      get { return this.Folder.Folders; }
    }

    /// <summary>
    /// Gets the services for the current folder.
    /// </summary>
    public List<ServiceInfo> Services
    {
      get { return this.Folder.Services; }
    }

    #endregion

    #region Abstract Method Implementations

    /// <summary>
    /// Creates a response formatter of this instance.
    /// </summary>
    /// <returns>a <c>ResponseFormatter</c></returns>
    protected override ResponseFormatter GetFormatter()
    {
      switch (Format)
      {
        case "html":
          return new CatalogHtmlFormatter(this);

        case "json":
          return new CatalogJsonFormatter(this);

        // At the root folder "/" the KMZ is named "footprints"; any other folder uses its own
        // name.
        case "kmz":
          return new CatalogKmzFormatter(this, FolderName == "/" ? "footprints" : FolderName);

        case "sitemap":
          return new SitemapFormatter(this);

        case "geositemap":
          return new GeoSitemapFormatter(this);

        // An unknown format still gets an HTML page, carrying an invalid-format exception for the
        // formatter to show.
        default:
          return new CatalogHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
      }
    }

    /// <summary>
    /// Gets the help page for services.
    /// </summary>
    public override string HelpPage
    {
      get { return RestConfig.Help.Catalog; }
    }    
    #endregion
  }
}
