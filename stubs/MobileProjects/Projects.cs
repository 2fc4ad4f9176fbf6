// Stand-in for the GIS server's mobile project catalog web service (Projects.asmx), which the mobile application's
// project download calls: it lists the projects of the catalog MobileProjects.xml that the web manager keeps, and
// hands out each project's file Projects/<name>/<name>.amp and version, from the folder of its web application.
using System;
using System.IO;
using System.Web;
using System.Web.Services;
using System.Xml;

namespace MobileProjects
{
    [WebService(Namespace = "http://tempuri.org/")]
    public class Projects : WebService
    {
        /// <summary>The name and description of each project in the catalog.</summary>
        [WebMethod]
        public ProjectSummary[] GetProjectCatalog()
        {
            XmlDocument catalog = new XmlDocument();
            catalog.Load(MapPath("MobileProjects.xml"));
            XmlNodeList entries = catalog.GetElementsByTagName("MobileProject");
            ProjectSummary[] projects = new ProjectSummary[entries.Count];
            for (int i = 0; i < entries.Count; i++)
            {
                XmlElement entry = (XmlElement)entries[i];
                projects[i] = new ProjectSummary { Name = entry.GetAttribute("name"), Description = entry.GetAttribute("description") };
            }
            return projects;
        }

        /// <summary>The project file of the named project.</summary>
        [WebMethod]
        public string GetMobileProject(string projectName)
        {
            return File.ReadAllText(ProjectFile(projectName));
        }

        /// <summary>The version written in the named project's file (0 when it has none).</summary>
        [WebMethod]
        public int GetVersionNumber(string projectName)
        {
            XmlDocument project = new XmlDocument();
            project.Load(ProjectFile(projectName));
            string version = project.DocumentElement.GetAttribute("version");
            return string.IsNullOrEmpty(version) ? 0 : int.Parse(version, System.Globalization.CultureInfo.InvariantCulture);
        }

        private string ProjectFile(string projectName)
        {
            if (string.IsNullOrEmpty(projectName) || Path.GetFileName(projectName) != projectName)
                throw new ArgumentException("Invalid project name: " + projectName);
            string file = MapPath(Path.Combine("Projects", projectName, projectName + ".amp"));
            if (!File.Exists(file))
                throw new FileNotFoundException("No project " + projectName);
            return file;
        }

        private string MapPath(string relative)
        {
            return Path.Combine(HttpRuntime.AppDomainAppPath, relative);
        }
    }

    /// <summary>A project of the catalog.</summary>
    public class ProjectSummary
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
