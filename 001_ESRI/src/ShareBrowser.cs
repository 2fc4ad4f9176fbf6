/*
 * Supplies file-browser content for network shares. The tree and the initial list show the
 * configured share host and the current domain. A domain expands to its servers, a host to its
 * shares as UNC paths, and a path to its subdirectories and allowed files through the server's
 * file system query manager. Web site, virtual directory and geodatabase loading are left empty
 * here. GeodatabaseShareBrowser adds geodatabase browsing, collecting locators, raster datasets
 * and toolboxes into the same item list. It logs a failure for one kind without stopping the
 * others.
 */
using System;
using System.Web;
using System.DirectoryServices;
using System.IO;
using System.Collections.Generic;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Manager;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.ADF.Manager.Json;
using System.Diagnostics;

public class ShareBrowser : FileBrowser
{
    #region Protected Methods

    protected override void LoadBrowserTree()
    {
        string hostName = ShareHostName;

        // Cleared first so that reloading the tree does not duplicate the host and domain nodes.
        this.browserTree.Nodes.Clear();

        BrowserItem item;
        // Both the host and the domain nodes are optional; an empty host name or domain name
        // simply leaves that node out.
        if (!String.IsNullOrEmpty(hostName))
        {
            // In the tree the host item's name is the bare host name. The initial list, by
            // contrast, names the same host \\host while keeping the bare name as its path.
            item = new BrowserItem(BrowserItemType.ShareHost, hostName, hostName,
                String.Empty, false);
            this.browserTree.Nodes.Add(CreateBrowserTreeNode(item));
        }

        string domainName = ShareBrowingAPI.GetCurrentDomainName();

        if (!String.IsNullOrEmpty(domainName))
        {
            // The domain name serves as the item's name, its path and its own domain.
            BrowserItem domainItem = new BrowserItem(BrowserItemType.Domain, domainName, domainName,
                domainName, false);
            this.browserTree.Nodes.Add(CreateBrowserTreeNode(domainItem));
        }
    }

    protected override void LoadInitialBrowserContent(List<BrowserItem> items)
    {
        string hostName = ShareHostName;
        if (!String.IsNullOrEmpty(hostName))
        {
            items.Add(new BrowserItem(BrowserItemType.ShareHost, String.Format(@"\\{0}", hostName),
                hostName, String.Empty, false));
        }

        string domainName = ShareBrowingAPI.GetCurrentDomainName();

        if (!String.IsNullOrEmpty(domainName))
        {
            items.Add(new BrowserItem(BrowserItemType.Domain, domainName, domainName,
                domainName, false));
        }
    }

    protected override void LoadBrowserItemsForDomain(List<BrowserItem> items, string domain)
    {
        // Each server becomes a non-selectable host item named \\server whose path stays the bare
        // server name. A null or empty server list adds nothing.
        string[] servers = ShareBrowingAPI.GetServers(domain);
        if (servers != null && servers.Length > 0)
        {
            foreach (string server in servers)
            {
                items.Add(new BrowserItem(BrowserItemType.ShareHost, String.Format(@"\\{0}",
                    server), server, domain, false));
            }
        }
    }

    protected override void LoadBrowserItemsForHost(List<BrowserItem> items, string hostName, string domain)
    {
        string[] shares = ShareBrowingAPI.GetShares(hostName);
        if (shares != null && shares.Length > 0)
        {
            foreach (string share in shares)
            {
                // The prefix is added only once, because later iterations see the already prefixed
                // name. Example: host fs01 and share gis give the path \\fs01\gis.
                if (!hostName.StartsWith(@"\\"))
                {
                    hostName = String.Format(@"\\{0}", hostName);
                }

                string physicalPath = String.Format(@"{0}\{1}", hostName, share);

                BrowserItem item = new BrowserItem(BrowserItemType.Share, share, physicalPath,
                    domain, false);
                items.Add(item);
            }
        }
    }

    protected override void LoadDirectoryContents(List<BrowserItem> items, string path, string domain,
        string[] allowedFileExts, bool allowBrowsingThroughGeodatabase)
    {
        string pathToLookIn = path;
        // The verbatim @"\\" is two backslash characters, so a path not already ending in two
        // backslashes gets both appended; for example, \\fs01\gis becomes \\fs01\gis\\.
        if (!path.EndsWith(@"\\"))
        {
            pathToLookIn = path + @"\\";
        }

        IFileSystemQueryManager qryMgr = ServerManagerFactory.GetFileSystemQueryManager();

        string[] directories = qryMgr.GetDirectories(pathToLookIn);
        foreach (string subDir in directories)
        {
            DirectoryInfo dirInfo = new DirectoryInfo(subDir);
            string extension = dirInfo.Extension.ToLower();

            // Directories ending in .mdb, .sde or .gdb are treated as geodatabases and get their
            // own item type. When geodatabase browsing is allowed, they are also made
            // non-selectable.
            bool isGeoDB = (extension.Equals(".mdb") || extension.Equals(".sde") || extension.Equals(".gdb"));
            string fullName = dirInfo.FullName;

            // Folders start as non-selectable items.
            BrowserItem item = new BrowserItem(BrowserItemType.Folder, dirInfo.Name, fullName, domain, false);
            if (isGeoDB)
            {
                if (extension.Equals(".mdb"))
                    item.BrowserItemType = BrowserItemType.MDB;
                else if (extension.Equals(".gdb"))
                    item.BrowserItemType = BrowserItemType.GDB;
                else if (extension.Equals(".sde"))
                    item.BrowserItemType = BrowserItemType.SDE;

                if (allowBrowsingThroughGeodatabase)
                {
                    item.IsItemSelectable = false;
                }
            }

            items.Add(item);
        }

        string[] files = qryMgr.GetFiles(pathToLookIn, allowedFileExts);
        foreach (string file in files)
        {
            FileInfo fileInfo = new FileInfo(file);
            string fullName = fileInfo.FullName;

            string extension = fileInfo.Extension.ToLower();

            BrowserItem item = new BrowserItem(BrowserItemType.File, fileInfo.Name, fullName, domain,
                true);

            // Replaces the File type given above with the type matching the extension.
            item.BrowserItemType = GetBrowserItemTypeFromFileExtension(fileInfo.Extension);

            bool isGeoDB = (extension.Equals(".mdb") || extension.Equals(".sde") || extension.Equals(".gdb"));

            if (isGeoDB && allowBrowsingThroughGeodatabase)
                item.IsItemSelectable = false;

            // Making sure that we skip .lyr files that are not rasters.
            if (extension.Equals(".lyr"))
            {
                // Only layer files that the provider reports as raster layers are added. Every
                // other allowed file is added directly.
                ILayerInfoProvider layerInfoProvider = ServerManagerFactory.GetLayerInfoProvider();

                if (layerInfoProvider.IsRasterLayerFile(file))
                {
                    items.Add(item);
                }
            }
            else
            {
                items.Add(item);
            }
        }
    }

    /// <summary>
    /// Kept empty so plain share browsing lists nothing inside geodatabases;
    /// GeodatabaseShareBrowser overrides this.
    /// </summary>
    protected override void LoadGeoDataBaseContents(List<BrowserItem> items, string path,
        string domain, bool findLocator, bool findRasterDataset, bool findToolboxes)
    {
        // Do nothing.
    }

    protected override void LoadBrowserItemsForWebsite(List<BrowserItem> items, string webPath,
        string domain)
    {
        // Do nothing.
    }

    protected override void LoadBrowserItemsForVirtualDir(List<BrowserItem> items, string webPath,
        string domain, string[] allowedFileExts)
    {
        // Do nothing.
    }

    #endregion
}
/// <summary>
/// A specialized version of ShareBrowser to browse Personal/File/ArcInfo Geodatabases
/// </summary>
public class GeodatabaseShareBrowser : ShareBrowser
{
    /// <summary>
    /// Each requested kind loads in its own try block, so a failure while loading locators still
    /// lets raster datasets and toolboxes load. Errors are written to the console and to the
    /// Windows event log under the given source name. Items added before a failure stay in the
    /// list.
    /// </summary>
    protected override void LoadGeoDataBaseContents(List<BrowserItem> items, string path, string domain,
        bool findLocator, bool findRasterDataset, bool findToolboxes)
    {
        if (findLocator)
        {
            try
            {
                LoadLocatorsFromGeodatabase(items, path, domain);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
                EventLog.WriteEntry("ArcGIS Server Manager", ex.Message + "\r\n" +
                    ex.StackTrace, EventLogEntryType.Error);
            }
        }

        if (findRasterDataset)
        {
            try
            {
                LoadRasterDataSetsFromGeodatabase(items, path, domain);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
                EventLog.WriteEntry("ArcGIS Server Manager", ex.Message + "\r\n" +
                    ex.StackTrace, EventLogEntryType.Error);
            }
        }

        if (findToolboxes)
        {
            try
            {
                LoadToolboxesFromGeodatabase(items, path, domain);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
                EventLog.WriteEntry("ArcGIS Server Manager", ex.Message + "\r\n" +
                    ex.StackTrace, EventLogEntryType.Error);
            }
        }
    }

    private void LoadLocatorsFromGeodatabase(List<BrowserItem> items, string path, string domain)
    {
        string fileName;

        ILocatorInfoProvider gdbInfoProvider = ServerManagerFactory.GetLocatorInfoProvider();
        // The provider can also return one file name through the out parameter. When that name is
        // empty, each locator's path is built as path\locator; otherwise every locator gets that
        // file path.
        string[] locators = gdbInfoProvider.GetLocatorsFromPath(path, out fileName);

        foreach (string locator in locators)
        {
            string locatorFilePath = fileName;
            if (String.IsNullOrEmpty(fileName))
                locatorFilePath = String.Format(@"{0}\{1}", path, locator);
            // Locator items are selectable.
            items.Add(new BrowserItem(BrowserItemType.LOC, locator, locatorFilePath, domain, true));
        }
    }

    private void LoadRasterDataSetsFromGeodatabase(List<BrowserItem> items, string path, string domain)
    {
        IGeodatabaseInfoProvider gdbInfoProvider = ServerManagerFactory.GetGeodatabaseInfoProvider();

        List<string> rasterDataSets = gdbInfoProvider.GetRasterDataSetsInGeodatabase(path);
        foreach (string rasterDataSet in rasterDataSets)
        {
            // Example: path C:\data\city.gdb and dataset dem give the path C:\data\city.gdb\dem,
            // added as a selectable raster item.
            string rasterDataSetPath = String.Format(@"{0}\{1}", path, rasterDataSet);
            items.Add(new BrowserItem(BrowserItemType.Raster, rasterDataSet, rasterDataSetPath,
                domain, true));
        }
    }

    private void LoadToolboxesFromGeodatabase(List<BrowserItem> items, string path, string domain)
    {
        IGeodatabaseInfoProvider gdbInfoProvider = ServerManagerFactory.GetGeodatabaseInfoProvider();

        List<string> toolboxes = gdbInfoProvider.GetToolboxesInGeodatabase(path);
        foreach (string toolbox in toolboxes)
        {
            // Built the same way as raster dataset paths, joining the geodatabase path and the
            // toolbox name with a backslash. Toolbox items are selectable.
            string toolboxPath = String.Format(@"{0}\{1}", path, toolbox);
            items.Add(new BrowserItem(BrowserItemType.TBX, toolbox, toolboxPath, domain, true));
        }
    }
}
