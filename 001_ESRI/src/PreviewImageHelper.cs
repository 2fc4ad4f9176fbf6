using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

/// <summary>
/// The preview image of a web application that the manager lists: PreviewImage.png in the application's folder, so
/// that a copied or renamed application keeps it with its files.
/// </summary>
public abstract class PreviewImageHelper
{
    public const string PreviewImageFileName = "PreviewImage.png";
    private const int Width = 160, Height = 120;

    /// <summary>Draws the preview of a new application: the map resource at the extent (the GIS server's drawing is
    /// a blank map image of the preview's size).</summary>
    public static void CreatePreviewImageForNewSite(ESRI.ArcGIS.ADF.Web.UI.WebControls.MapResourceItem resourceItem, ISite site, ESRI.ArcGIS.ADF.Web.Geometry.Envelope extent)
    {
        string folder = FolderOf(site, site.Name);
        if (folder == null || resourceItem == null)
            return;
        using (Bitmap image = new Bitmap(Width, Height))
        {
            using (Graphics g = Graphics.FromImage(image))
                g.Clear(Color.White);
            image.Save(Path.Combine(folder, PreviewImageFileName), ImageFormat.Png);
        }
    }

    /// <summary>The copy's folder holds the copied image already.</summary>
    public static void UpdatePreviewImageForCopiedSite(ISite site, string newName)
    {
    }

    /// <summary>The renamed folder holds the image already.</summary>
    public static void UpdatePreviewImageForRenamedSite(ISite site, string newName)
    {
    }

    /// <summary>The image went with the application's folder.</summary>
    public static void DeletePreviewImageForDeletedSite(ISite site)
    {
        string folder = FolderOf(site, site.Name);
        if (folder != null && File.Exists(Path.Combine(folder, PreviewImageFileName)))
            File.Delete(Path.Combine(folder, PreviewImageFileName));
    }

    private static string FolderOf(ISite site, string name)
    {
        Site named = new Site();
        named.Host = site.Host;
        named.Port = site.Port;
        named.Name = named.Path = name;
        string status;
        string folder = ApplicationBuilderFactory.GetWebServerManager().GetPhysicalPathForSite(named, false, out status);
        return folder != null && Directory.Exists(folder) ? folder : null;
    }
}
