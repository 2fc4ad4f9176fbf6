/*
 * Builds the full path of the services configuration file by joining the services physical folder
 * with the configured file name. It then hands that path to the WebPostInstall ServicesConfig
 * class, which loads the configuration for Current and saves it for SaveCurrentConfig.
 */
using System;

namespace ESRI.ArcGIS.ADF.Manager.Configuration
{
    public class ServicesConfig
    {
        private static string getConfigFile()
        {
            string servicesPhysicalPath = AGSInstanceUtil.GetServicesPhysicalPath();
            // Adding the trailing backslash lets the file name be appended directly, so
            // "C:\Services" becomes "C:\Services\" before the file name is added.
            if (!servicesPhysicalPath.EndsWith(@"\")) servicesPhysicalPath += @"\";
            string configFilePath = string.Format("{0}{1}", servicesPhysicalPath, AppSettings.ServicesConfigFile);
            return configFilePath;
        }

        public static global::WebPostInstall.ServicesConfig Current
        {
            get
            {
                string configFilePath = getConfigFile();
                return global::WebPostInstall.ServicesConfig.GetCurrentConfig(configFilePath);
            }
        }

        public static void SaveCurrentConfig()
        {
            string configFilePath = getConfigFile();
            global::WebPostInstall.ServicesConfig.SaveCurrentConfig(configFilePath);
        }
    }
}
