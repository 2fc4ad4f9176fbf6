/*
 * Resolves one named version of a geodata service and chooses its formatter. VersionInfo searches
 * the service's Versions for the name given to the constructor and caches the match. The html and
 * json formats get their own formatters. Any other format gets the HTML formatter carrying an
 * invalid-format exception.
 */
using ESRI.ArcGIS.ADF;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GeoDataServer
{
  class GeoDataVersionRequestHandler : GeoDataServerRequestHandler
  {
    string versionName;
    GPVersionInfo versionInfo;

    public GeoDataVersionRequestHandler(HttpContext context, string folder, string serviceName, string versionName)
      :base(context, folder, serviceName)
    {      
      this.versionName = versionName;
    }

    public string VersionName
    {
      get { return versionName; }
    }

    public GPVersionInfo VersionInfo
    {
    	get 
      {
        // Only a found version is cached, so a missing name is searched again on every access.
        if (versionInfo == null)
        {
          if((GeoDataServiceInfo != null) && (GeoDataServiceInfo.Versions != null))
          {
            foreach( GPVersionInfo vinfo in GeoDataServiceInfo.Versions)
            {
              // Exact, case-sensitive string equality; when names repeat, the first match in
              // Versions wins.
              if( vinfo.VersionName == versionName )
              {
                versionInfo = vinfo;
                break;
              }
            }
          }
        }
        return versionInfo; 
      }
    }

    protected override ResponseFormatter GetFormatter()
    {
      switch (Format)
      {
        case "html":
          return new GeoDataVersionHtmlFormatter(this);
        case "json":
          return new GeoDataVersionJsonFormatter(this);
      }

      return new GeoDataVersionHtmlFormatter(this)
      {
        RestException = RestUtils.GetInvalidFormatException()
      };
    }

    public override string HelpPage
    {
      get { return this.RestConfig.Help.GeoDataService.GeoDataVersion; }
    }
  }
}
