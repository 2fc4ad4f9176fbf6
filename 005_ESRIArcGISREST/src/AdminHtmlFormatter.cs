/*
 * Renders the HTML landing page of the REST admin area: a localized header, admin breadcrumbs and
 * a list with a cache-clearing link and a services directory settings link.
 */
namespace ESRI.ArcGIS.REST
{
  class AdminHtmlFormatter : HtmlFormatter
  {
    AdminRequestHandler handler;

    public AdminHtmlFormatter(AdminRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
    }

    #region Overrides  
    protected override string Header
    {
      get
      {
        return GetString("Rest_RestApiAdmin");
      }
    }

    protected override void WriteBreadcrumbs()
    {
      BreadcrumbWriter.WriteAdminBreadcrumbs(Handler);
    }

    protected override void WriteBody()
    {
      WriteLine(string.Format("<h3>{0}</h3>", GetString("Rest_OperationsLabel")));
      WriteLine("<ul>");
      // Both links hang off AdminPath, e.g. an AdminPath of /rest/admin gives /rest/admin/cache
      // and /rest/admin/sd.
      WriteLine(string.Format("<li><a href=\"{0}/cache\">{1}</a></li>", Handler.AdminPath, GetString("Rest_ClearCacheOptions")));
      WriteLine(string.Format("<li><a href=\"{0}/{1}\">{2}</a></li>", Handler.AdminPath, "sd", GetString("Rest_ServicesDirectoryOptions")));
      WriteLine("</ul>");
    }

  
    #endregion

  
  }
}
