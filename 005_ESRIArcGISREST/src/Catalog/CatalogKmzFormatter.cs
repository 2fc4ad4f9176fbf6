/*
 * Builds a KML document that mirrors a folder hierarchy of services, which the base KMZ formatter
 * then packages. Init checks that the requested folder exists before anything is written.
 * WriteKmlContent then recurses through WriteFolder, which emits one KML Folder per folder, a
 * NetworkLink for each map or image service in it, and nested Folders for the subfolders the
 * handler can resolve. Each link points back at that service's own KMZ output, so a client fetches
 * service content only when the link is followed.
 */
using System;
using System.Xml;
using System.Web;
using System.Text;

namespace ESRI.ArcGIS.REST.Catalog
{
  class CatalogKmzFormatter : KmzFormatter
  {
    private CatalogRequestHandler handler;

    public CatalogKmzFormatter(CatalogRequestHandler handler, string filename)
      : base(handler, filename)
    {
      this.handler = handler;
    }

    public override void Init()
    {
      base.Init();
      // An unknown folder is reported as the other formats do, before any KMZ header is written.
      if (handler.Folder == null)
        throw new RestException(String.Format(this.GetString("Rest_FolderNotFound"), handler.FolderName), null, System.Net.HttpStatusCode.NotFound);
    }

    protected override void WriteKmlContent(XmlTextWriter writer)
    {
      // Write the entire Services folder and all child objects
      WriteFolder(writer, handler.Folder);
    }

    private void WriteFolder(XmlTextWriter writer, Folder folder)
    {
      writer.WriteStartElement("Folder");
      writer.WriteElementString("name", String.Format(this.GetString("Rest_FootprintFolderName"), folder.Name));
      // An open value of 0 leaves folders collapsed, while each NetworkLink below is written with
      // open set to 1.
      writer.WriteElementString("open", "0");

      // Write services
      string servicesPath = handler.GetServicesApplicationPath(folder.Name);

      foreach (ServiceInfo info in folder.Services)
      {
        // Services of any other type get no link in the KML.
        if (info.Type == Constants.MapServer || info.Type == Constants.ImageServer)
        {
          this.AppendNetworkLink(writer, servicesPath, info);
        }
      }

      // Write subfolders
      foreach (string subFolderName in folder.Folders)
      {
        Folder subFolder = handler.GetFolder(subFolderName);

        // Subfolder names the handler cannot resolve are skipped, so the rest of the document is
        // still written.
        if (subFolder != null)
        {
          this.WriteFolder(writer, subFolder);
        }
      }

      writer.WriteEndElement();
    }

    private void AppendNetworkLink(XmlTextWriter writer, string svcPath, ServiceInfo serviceInfo)
    {
      // For a services path P and a MapServer named Roads, this gives P/Roads/MapServer?f=
      // followed by the value of the KMZ format constant.
      string resourceUrl = String.Format("{0}/{1}/{2}?f={3}",
        svcPath, serviceInfo.Name, serviceInfo.Type, Constants.FORMAT_KMZ);
        
      writer.WriteStartElement("NetworkLink");
      writer.WriteElementString("name", serviceInfo.Name);
      writer.WriteElementString("open", "1");

      writer.WriteStartElement("Url");
      // In KML, onRequest refreshes the link only when the user asks, and an empty viewFormat adds
      // no view parameters to the href.
      writer.WriteElementString("viewRefreshMode", "onRequest");
      writer.WriteElementString("href", resourceUrl);
      writer.WriteElementString("viewFormat", "");
      writer.WriteEndElement();

      writer.WriteEndElement();
    }

    protected override void WriteBreadcrumbs()
    {
      BreadcrumbWriter.WriteFolderBreadcrumbs(handler);
    }
  }
}
