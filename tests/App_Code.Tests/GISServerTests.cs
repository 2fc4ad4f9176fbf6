/*
 * Drives the GIS Server module's pages through a ManagerHost, which starts the web manager on a
 * fresh sample store and logs in as gisadmin from the constructor. xUnit builds a new instance for
 * each test and disposes it afterwards, so no test sees another's changes to the store. Each test
 * fetches a page once and then posts callbacks against that page's HTML, naming a button id and a
 * query-string argument. It asserts on the reply text and, after writes, on the store's XML files
 * read straight from disk. The tests cover host machines, server directories, and the log with its
 * settings.
 */
using System;
using System.IO;
using TestSupport;
using Xunit;

namespace App_Code.Tests
{
    /// <summary>The GIS Server module's jobs through its pages (web root web/manager) on a fresh sample store.</summary>
    public class GISServerTests : IDisposable
    {
        private const string Module = "/manager/Modules/GISServer/";
        private readonly ManagerHost manager = new ManagerHost();

        public GISServerTests()
        {
            // Logs in before any test runs, so the cookie the host keeps carries a session into
            // every Get and Callback below.
            manager.LogIn("gisadmin", "gisadmin.1");
        }

        public void Dispose() { manager.Dispose(); }

        /// <summary>
        /// Reads a store file as text, with the path relative to the store's folder, to check that
        /// a change reached disk and not only the reply.
        /// </summary>
        private string StoreFile(string path) { return File.ReadAllText(Path.Combine(manager.Store.Folder, path)); }

        [Fact]
        public void HostMachinesAreListedAddedEditedAndDeleted()
        {
            string path = Module + "ViewHostMachines.aspx";
            string page = manager.Get(path).Body;
            // Callback replies are script whose JSON sits inside a quoted string, so the expected
            // quotes appear backslash-escaped; the sample list starts with localhost.
            Assert.Contains("HostMachinesUIManager.Machines = [{\\\"Name\\\":\\\"localhost\\\"", manager.Callback(path, page, "btnSwitchPageNumber", "pageNum=0"));
            // The argument tail ends in name=, so each call below appends only the machine name;
            // with nothing appended the name is empty.
            string details = "&pageNum=0&description=Second host&name=";
            Assert.Contains("OnHostMachineOperationFailure(\\u0027Enter the name of the host machine.", manager.Callback(path, page, "btnUpdateHostDetails", "isAdd=true&capacity=50" + details));
            // Adding localhost, which the sample list already holds, is refused.
            Assert.Contains("OnHostMachineOperationFailure(\\u0027The GIS server machine is already in the list", manager.Callback(path, page, "btnUpdateHostDetails", "isAdd=true&capacity=50" + details + "localhost"));
            // A new name with capacity 50 succeeds.
            Assert.Contains("OnHostMachineOperationSuccess", manager.Callback(path, page, "btnUpdateHostDetails", "isAdd=true&capacity=50" + details + "gishost2"));
            // isAdd=false edits the machine just added; its reply is not checked, but a capacity
            // of -1 is written as is, as the next assertion shows.
            manager.Callback(path, page, "btnUpdateHostDetails", "isAdd=false&capacity=-1" + details + "gishost2");
            Assert.Contains("<machine name=\"gishost2\" capacity=\"-1\" description=\"Second host\" />", StoreFile("machines.xml"));
            // The delete reply carries the refreshed list, which no longer names gishost2.
            Assert.DoesNotContain("gishost2", manager.Callback(path, page, "btnDeleteHostMachines", "pageNum=0&names=gishost2"));
        }

        [Fact]
        public void ServerDirectoriesAreListedByTypeAddedEditedAndDeleted()
        {
            string path = Module + "Directories.aspx";
            string page = manager.Get(path).Body;
            // Switching the type lists that type's directories: the cache path sits under
            // directories/, while the input one is at the store's top level.
            Assert.Contains("\\\"Path\\\":\\\"directories/cache\\\"", manager.Callback(path, page, "btnChangeDirectoryType", "pageNum=0&dirtype=Cache"));
            Assert.Contains("\\\"Path\\\":\\\"input\\\"", manager.Callback(path, page, "btnChangeDirectoryType", "pageNum=0&dirtype=Input"));

            // The directory is sent as JSON inside the dir argument, and escaped below so its
            // quotes, colons and commas survive the query string.
            string directory = "{\"Path\":\"directories/output2\",\"Url\":\"/output2\",\"Description\":\"Second\",\"CleaningMode\":1,\"MaxFileAge\":60,\"Type\":0}";
            string update = "pageNum=0&dirtype=Output&dir=" + Uri.EscapeDataString(directory) + "&isEdit=";
            Assert.Contains("OnServerDirectoryOperationSuccess", manager.Callback(path, page, "btnEditDirectoryDetails", update + "false"));
            // The identical add, sent a second time, reports failure.
            Assert.Contains("OnServerDirectoryOperationFailure", manager.Callback(path, page, "btnEditDirectoryDetails", update + "false"));
            // Only the description changes, and isEdit=true turns the same call into an edit.
            update = update.Replace("Second", "Edited");
            Assert.Contains("Edited", manager.Callback(path, page, "btnEditDirectoryDetails", update + "true"));
            // A directory that a service writes to stays.
            Assert.Contains("ShowOperationError(\\u0027This directory is in use", manager.Callback(path, page, "btnDeleteServerDirectories", "pageNum=0&dirtype=Output&names=directories/output"));
            // Deleting the added directory is checked on directories.xml instead of on the reply.
            manager.Callback(path, page, "btnDeleteServerDirectories", "pageNum=0&dirtype=Output&names=directories/output2");
            Assert.DoesNotContain("output2", StoreFile("directories.xml"));
        }

        [Fact]
        public void LogIsFilteredPagedAndItsSettingsSaved()
        {
            string services = "/manager/Modules/Services/OrganizeServices.aspx", list = manager.Get(services).Body;
            // Even i stops and odd i starts, giving five stops and five starts on World_MapServer.
            for (int i = 0; i < 10; i++)
                manager.Callback(services, list, "btnExecuteCommandOnServices", "foldername=&pagenumber=0&names=World_MapServer&operation=" + (i % 2 == 0 ? "stop" : "start"));
            string log = Path.Combine(manager.Store.Folder, "log.xml");
            // Rewrites the year of each record whose time starts with the current year to 2001;
            // records added after this keep the current year.
            File.WriteAllText(log, File.ReadAllText(log).Replace("<record time=\"" + DateTime.Now.Year, "<record time=\"2001"));
            // These two calls add records after the rewrite, for another service and from the
            // service wizard.
            manager.Callback(services, list, "btnExecuteCommandOnServices", "foldername=Samples&pagenumber=0&names=Samples/WorldTiles_MapServer&operation=stop");
            string wizard = "/manager/Modules/Services/ServiceWizard.aspx";
            manager.Callback(wizard, manager.Get(wizard).Body, "btnGetSuggestedScaleLevels", "servicename=Samples/WorldTiles&numlevels=3");

            string path = Module + "ViewLogFiles.aspx";
            string page = manager.Get(path).Body;
            // The log path box shows the absolute logs folder inside the store.
            Assert.Contains("value=\"" + Path.Combine(manager.Store.Folder, "logs") + "\" name=\"txtLogFilePath\"", page);
            // The prefix ends in pageNum=, so each call appends its page number first.
            string filter = "logMask=1111100000&sort=&sortorder=&pageNum=";
            // With twelve matching records and ten per page, page 0 shows 1 - 10 and page 1 shows
            // 11 - 12.
            Assert.Contains("1 - 10 of 12", manager.Callback(path, page, "btnRefreshLog", filter + "0&level=&host=&config=&option=L25"));
            Assert.Contains("11 - 12 of 12", manager.Callback(path, page, "btnRefreshLog", filter + "1&level=&host=&config=&option=L25"));
            // Filtering on host localhost with option H1 narrows the count to two.
            Assert.Contains("1 - 2 of 2", manager.Callback(path, page, "btnRefreshLog", filter + "0&level=&host=localhost&config=&option=H1"));
            Assert.Contains("No log records match.", manager.Callback(path, page, "btnRefreshLog", filter + "0&level=&host=otherhost&config=&option=L25"));
            // Level 3 with the World.MapServer config gives ten records, as many as the stop and
            // start calls made on that service above.
            Assert.Contains("1 - 10 of 10", manager.Callback(path, page, "btnRefreshLog", filter + "0&level=3&host=&config=World.MapServer&option=L25"));
            // With level 1 the reply carries this message text.
            Assert.Contains("A context was asked for", manager.Callback(path, page, "btnRefreshLog", filter + "0&level=1&host=&config=&option=L25"));

            // A log size of ten, not a number, gives the save-error callback.
            Assert.Contains("OnLogSettingsSaveError", manager.Callback(path, page, "btnSaveLogSettings", "logpath=logs&logsize=ten&loglevel=3"));
            Assert.Contains("OnLogSettingsSaveSuccess", manager.Callback(path, page, "btnSaveLogSettings", "logpath=logs2&logsize=20&loglevel=5"));
            // The valid save lands as attributes in server.xml.
            Assert.Contains("logPath=\"logs2\" logSize=\"20\" logLevel=\"5\"", StoreFile("server.xml"));
        }
    }
}
