/*
 * Picks a server object type name for a resource path. The file's extension is looked up through
 * the file extension provider, and when that lookup yields nothing, the two flags choose a fixed
 * fallback type.
 */
using System.IO;
using ESRI.ArcGIS.ServerManager;

namespace ESRI.ArcGIS.ADF.Manager
{
	public class FileExtensionMap
	{
        public static string GetServiceType(string resourcePath, bool isRasterDataset, bool isToolbox)
        {
            // GetExtension includes the leading dot and returns an empty string when the path has
            // none.
            string extension = System.IO.Path.GetExtension(resourcePath);

            string serviceType = ServerManagerFactory.GetFileExtensionProvider().GetServerObjectTypeForFileExtension(extension);

            // If we couldn't detect the type of service based on the extension...
            if (string.IsNullOrEmpty(serviceType) || string.IsNullOrEmpty(extension))
            {
                // The fallback also applies when the extension is empty, whatever the provider
                // returned. The raster flag wins over the toolbox flag, so a path like
                // "C:\data\folder" with both flags true gives "ImageServer".
                if (isRasterDataset)
                {
                    serviceType = "ImageServer";
                }
                else if (isToolbox)
                {
                    serviceType = "GPServer";
                }
                else
                {
                    serviceType = "GeocodeServer";
                }
            }

            return serviceType;
        }
	}
}
