/*
 * Manages web applications as folders under the document root of an IIS web site.
 * GetPhysicalPathForSite finds the site on the host whose bindings contain ":port:", reads the
 * physical path of its Root node and appends the site's virtual path. Every site operation starts
 * from that folder: creating, deleting, renaming and copying act on directories, and restarting
 * touches web.config. A SHA-1 hash of a page and its code-behind, written as a ".hash" file in the
 * site folder, lets the builder tell later whether they were edited outside it. Failures mostly
 * come back as false with a status message. The folder operations have no try block, so I/O
 * exceptions from them reach the caller.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ESRI.ArcGIS.ADF.ApplicationBuilder
{
    /// <summary>
    /// The application builder's work on the web server: web applications are folders under the web
    /// site's root (from the web server's metabase), made from a template's files, and renamed, copied,
    /// restarted and deleted as folders; and the files of their pages.
    /// </summary>
    public class ApplicationBuilder : IApplicationBuilder, IWebServerManager, IWebSiteValidator, IDiskOperationManager
    {
        /// <summary>
        /// A page's hash file is named after the page plus this suffix, for example
        /// "Default.aspx.hash", and it sits in the site folder.
        /// </summary>
        private const string HashFileExtension = ".hash";

        #region IApplicationBuilder

        public bool CopyWebsiteContentFiles(string newSitePhysicalPath, string templatePhysDir, out string status)
        {
            status = null;
            try
            {
                // CreateDirectory does nothing when the folder already exists, so template files
                // can also be copied into an existing application folder.
                Directory.CreateDirectory(newSitePhysicalPath);
                // The copy joins its folders to the destination by concatenation: it ends with a separator.
                IOHelper.CopyDirectoryContents(templatePhysDir, newSitePhysicalPath + Path.DirectorySeparatorChar, true, true);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, whether from creating the folder or from the copy, becomes the
                // status message and a false result.
                status = ex.Message;
                return false;
            }
        }

        public bool CopyWebsiteTemplateFile(string newSitePhysicalPath, string tempFileName, string newFileName, out string status)
        {
            status = null;
            try
            {
                // Overwrite is true, so an existing file named newFileName in the site is
                // replaced.
                File.Copy(tempFileName, Path.Combine(newSitePhysicalPath, newFileName), true);
                return true;
            }
            catch (Exception ex)
            {
                status = ex.Message;
                return false;
            }
        }

        #endregion

        #region IWebServerManager

        public bool CreateNewSite(ISite site, out string status)
        {
            string path = GetPhysicalPathForSite(site, false, out status);
            // A null path means the metabase lookup failed, and status already holds the reason.
            if (path == null)
                return false;
            if (Directory.Exists(path))
            {
                // The call refuses to reuse an existing folder rather than create into it.
                status = "A web application already exists at " + site.Path;
                return false;
            }
            Directory.CreateDirectory(path);
            return true;
        }

        public bool DeleteSite(ISite site, out string status)
        {
            string path = GetPhysicalPathForSite(site, false, out status);
            if (path == null || !Directory.Exists(path))
            {
                // The metabase lookup's reason is kept when there is one; otherwise the status
                // reports the missing folder.
                status = status ?? "No web application at " + site.Path;
                return false;
            }
            // The delete is recursive and removes the whole application folder with everything in
            // it.
            Directory.Delete(path, true);
            return true;
        }

        /// <summary>Restarts the web application by touching its web.config.</summary>
        public bool RestartSite(ISite site, out string status)
        {
            string path = GetPhysicalPathForSite(site, false, out status);
            if (path == null)
                return false;
            string config = Path.Combine(path, "web.config");
            // A change to web.config makes ASP.NET restart the application. Without a web.config
            // nothing is touched, yet the call still returns true.
            if (File.Exists(config))
                File.SetLastWriteTimeUtc(config, DateTime.UtcNow);
            return true;
        }

        public bool RenameSite(ISite site, string oldSiteName, string newSiteName, out string newSitePhysPath, out string status)
        {
            newSitePhysPath = null;
            string path = GetPhysicalPathForSite(site, false, out status);
            if (path == null)
                return false;
            // The trailing separator is trimmed so that GetDirectoryName returns the parent of the
            // site folder: "C:\inetpub\wwwroot\Maps\" gives "C:\inetpub\wwwroot".
            string parent = Path.GetDirectoryName(path.TrimEnd(Path.DirectorySeparatorChar));
            // The folder that is moved is the sibling named oldSiteName. The site's own path only
            // supplies the parent.
            string oldPath = Path.Combine(parent, oldSiteName);
            newSitePhysPath = Path.Combine(parent, newSiteName);
            if (Directory.Exists(newSitePhysPath))
            {
                status = "A web application already exists with the name " + newSiteName;
                return false;
            }
            Directory.Move(oldPath, newSitePhysPath);
            return true;
        }

        public bool CopySite(ISite site, string newSiteName, out string newSitePhysPath, out string status)
        {
            newSitePhysPath = null;
            string path = GetPhysicalPathForSite(site, false, out status);
            if (path == null)
                return false;
            // The copy becomes a sibling of the source folder under the same parent.
            newSitePhysPath = Path.Combine(Path.GetDirectoryName(path.TrimEnd(Path.DirectorySeparatorChar)), newSiteName);
            if (Directory.Exists(newSitePhysPath))
            {
                status = "A web application already exists with the name " + newSiteName;
                return false;
            }
            Directory.CreateDirectory(newSitePhysPath);
            // As in CopyWebsiteContentFiles, the destination is given with a trailing separator.
            IOHelper.CopyDirectoryContents(path, newSitePhysPath + Path.DirectorySeparatorChar, true, true);
            return true;
        }

        public bool ValidateWebServerOnHost(string hostname, int port)
        {
            string status;
            return IISHelper.GetIISLocation(hostname, ":" + port + ":", out status) != null;
        }

        /// <summary>The folder of the web application at the site's virtual path, or null.</summary>
        public string GetPhysicalPathForSite(ISite site, bool makeUNCPath, out string status)
        {
            string location = IISHelper.GetIISLocation(site.Host, ":" + site.Port + ":", out status);
            if (location == null)
                return null;
            string root;
            // "/Root" is the metabase node of the web site's root virtual directory, whose Path
            // property is the document root.
            if (!IISHelper.GetPhysicalPath(location + "/Root", out root, out status))
                return null;
            // Trimming slashes stops Path.Combine from treating the virtual path as rooted:
            // "/Maps/" becomes "Maps". A null or "/" path gives the document root itself.
            return Path.Combine(root, (site.Path ?? string.Empty).Trim('/'));
        }

        #endregion

        #region IWebSiteValidator

        public bool CanSiteBeEdited(ISite site, out string status, out string websitePhyPath)
        {
            websitePhyPath = GetPhysicalPathForSite(site, false, out status);
            if (websitePhyPath == null)
                return false;
            // Only a folder holding a web.config counts as an editable application.
            if (!File.Exists(Path.Combine(websitePhyPath, "web.config")))
            {
                status = "The web application has no web.config: " + site.Path;
                return false;
            }
            return true;
        }

        public bool ValidateSiteName(ISite site, out string status)
        {
            status = null;
            // The name is checked before any metabase lookup, so an invalid name reports only the
            // invalid-characters message.
            if (string.IsNullOrEmpty(site.Name) || !WebsiteNameValidator.IsValidSiteName(site.Name))
            {
                status = global::Resources.ManagerResources.SiteNameInvalidChars;
                return false;
            }
            string path = GetPhysicalPathForSite(site, false, out status);
            // A failed lookup (null path) is not treated as an error here. Only an existing folder
            // rejects the name.
            if (path != null && Directory.Exists(path))
            {
                status = "Virtual Dir Exists";
                return false;
            }
            // This clears any message that a failed lookup left in status.
            status = null;
            return true;
        }

        /// <summary>Whether the page or its code differs from the hash the builder kept when it wrote them.</summary>
        public bool HasSiteBeenModifiedExternally(string aspxFilePath, string aspxCodeBehindFilePath, string hashFilePath)
        {
            // Given the site's folder, the hash is the one HashWebPage kept there.
            if (Directory.Exists(hashFilePath))
                hashFilePath = Path.Combine(hashFilePath, Path.GetFileName(aspxFilePath) + HashFileExtension);
            // Without a hash file the builder never wrote the page, and the page counts as
            // unmodified.
            if (!File.Exists(hashFilePath))
                return false;
            return File.ReadAllText(hashFilePath) != HashOf(aspxFilePath, aspxCodeBehindFilePath);
        }

        public void HashWebPage(string aspxFilePath, string aspxCodeBehindFilePath, string newSitePhysicalPath)
        {
            string hashFile = Path.Combine(newSitePhysicalPath, Path.GetFileName(aspxFilePath) + HashFileExtension);
            File.WriteAllText(hashFile, HashOf(aspxFilePath, aspxCodeBehindFilePath));
        }

        private static string HashOf(string aspxFilePath, string codeBehindFilePath)
        {
            StringBuilder contents = new StringBuilder();
            // A missing file adds nothing to the text, so a page without code-behind is hashed on
            // its markup alone.
            if (File.Exists(aspxFilePath)) contents.Append(File.ReadAllText(aspxFilePath));
            if (File.Exists(codeBehindFilePath)) contents.Append(File.ReadAllText(codeBehindFilePath));
            // The hash is SHA-1 over the UTF-8 bytes of the combined text. Its 20 bytes give a
            // 28-character Base64 string, which is what the hash file stores and what the
            // comparison reads back.
            using (SHA1 sha = SHA1.Create())
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(contents.ToString())));
        }

        #endregion

        #region IDiskOperationManager

        public bool ReadFileContentsFromDiskFile(string filePath, out string fileContents)
        {
            fileContents = null;
            // A missing file gives false with null contents. Other read errors are not caught.
            if (!File.Exists(filePath))
                return false;
            fileContents = File.ReadAllText(filePath);
            return true;
        }

        public bool WriteFileContentsToDiskFile(string filePath, string fileContents, out string status)
        {
            status = null;
            try
            {
                // WriteAllText replaces the whole file, or creates it if it does not exist.
                File.WriteAllText(filePath, fileContents);
                return true;
            }
            catch (Exception ex)
            {
                status = ex.Message;
                return false;
            }
        }

        #endregion
    }
}
