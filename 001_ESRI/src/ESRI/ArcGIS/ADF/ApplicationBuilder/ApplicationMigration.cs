using System;
using System.IO;
using System.Text.RegularExpressions;

namespace ESRI.ArcGIS.ADF.ApplicationBuilder.Server
{
    /// <summary>
    /// Brings web applications made with an older web framework up to the current one: a migration points the
    /// application's web.config at the current framework's assemblies; an upgrade also takes the files of a template
    /// that the application lacks.
    /// </summary>
    public abstract class ApplicationMigration
    {
        public static void MigrateApplication(ISite site, string physicalPath, out string log)
        {
            string config = Path.Combine(physicalPath, "web.config");
            if (!File.Exists(config))
            {
                log = "No web.config in " + physicalPath + ":::";
                return;
            }
            string version = global::Utility.GetADFVersion();
            string text = File.ReadAllText(config);
            string migrated = Regex.Replace(text, @"(ESRI\.ArcGIS\.ADF[\w.]*,\s*Version=)[\d.]+", "${1}" + version);
            File.WriteAllText(config, migrated);
            log = string.Format("{0}: web.config now names the framework version {1}:::", site.Name, version);
        }

        public static void UpgradeApplication(ISite site, string physicalPath, string templateLocation, out string log)
        {
            IOHelper.CopyDirectoryContents(templateLocation, physicalPath, true, true);
            MigrateApplication(site, physicalPath, out log);
        }
    }
}
