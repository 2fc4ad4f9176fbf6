/*
 * Opens hand-written project files through Project.Open and checks what the application takes from
 * them: which Task entries become tasks and in what order, the root's version, host and update
 * mode, the data source's protocol and layer list, and the two messages of ProjectOpenException
 * for a missing or malformed file. Each test writes its XML to a temporary .amp file, and the
 * project is built and opened inside app.Run so that it runs on the UI thread of the shared
 * application. A test that builds a project also disposes it on that thread.
 */
using System;
using System.IO;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Status;
using ESRI.ArcGIS.Mobile.MobileServices;
using Xunit;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Tests
{
    /// <summary>The rules of the project file (.amp) as the application reads it: its tasks and its data source.</summary>
    [Collection("Town")]
    public class ProjectFileTests
    {
        /// <summary>
        /// The AppHost of the TownApplication fixture, shared with every other class in the "Town"
        /// collection.
        /// </summary>
        private readonly AppHost app;

        public ProjectFileTests(TownApplication town)
        {
            app = town.App;
        }

        private Project Open(string xml)
        {
            // A new GUID in each name keeps two calls from ever writing the same file.
            string file = Path.Combine(Path.GetTempPath(), "project-" + Guid.NewGuid().ToString("N") + ".amp");
            File.WriteAllText(file, xml);
            // Run rethrows the original exception from the UI thread, so a ProjectOpenException
            // raised by Open reaches the caller and Assert.Throws can catch it.
            return app.Run(() =>
            {
                Project project = new Project();
                project.Open(new ProjectFileInfo(new FileInfo(file)));
                return project;
            });
        }

        [Fact]
        public void Tasks_OfKnownTypesAreBuiltInOrder_OthersAndEmptyOnesAreLeftOut()
        {
            // Four Task entries: a StatusMenuPage, a SynchronizeMenuPage with an assembly
            // attribute and an empty element, a SynchronizePage with no child element, and a
            // SynchronizePage with its settings. The updateMode is lower case.
            Project project = Open(@"<Project version=""3"" updateMode=""mandatory"" host=""server:8080"">
  <DataSources><MobileService url=""http://server/World/MapServer/MobileServer"" webClientProtocolType=""BINARYWEBSERVICE"" /></DataSources>
  <Tasks>
    <Task type=""ESRI.ArcGIS.Mobile.ApplicationLibrary.Status.StatusMenuPage""><StatusMenuPage name=""Device"" /></Task>
    <Task type=""ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor.SynchronizeMenuPage"" assembly=""ESRI.ArcGIS.Mobile.ApplicationLibrary""><SynchronizeMenuPage /></Task>
    <Task type=""ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor.SynchronizePage"" />
    <Task type=""ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor.SynchronizePage""><SynchronizePage name=""Sync"">
      <GetDataSettings><LayerNames><string>Cities</string></LayerNames></GetDataSettings>
      <PostUpdatesSettings><AutoPostWhenCradled>true</AutoPostWhenCradled></PostUpdatesSettings>
    </SynchronizePage></Task>
  </Tasks>
</Project>");
            // Only the first and the last entries are built, and they keep their order in the
            // file.
            Assert.Equal(2, project.Tasks.Count);
            Assert.Equal("Device", ((StatusMenuPage)project.Tasks[0]).TaskName);
            SynchronizePage sync = (SynchronizePage)project.Tasks[1];
            Assert.Equal("Sync", sync.TaskName);
            Assert.Equal(new[] { "Cities" }, sync.GetDataSettings.LayerNames);
            Assert.True(sync.PostUpdatesSettings.AutoPostWhenCradled);

            // The data source: its protocol read ignoring case, and an empty list of layer settings.
            Assert.Equal(WebClientProtocolType.BinaryWebService, project.MobileServiceInfo.WebClientProtocolType);
            // A MobileService element with no FeatureLayers child gives an empty collection, not
            // null.
            Assert.Empty(project.MobileServiceInfo.FeatureLayerInfoCollection);
            Assert.Equal(3, project.Version);
            Assert.Equal("server:8080", project.Host);
            // "mandatory", written in lower case, still maps to the Mandatory value.
            Assert.Equal(Project.WebUpdateMode.Mandatory, project.UpdateMode);
            app.Run(() => project.Dispose());
        }

        [Fact]
        public void Tasks_AfterATaskOfAnUnknownTypeAreBuilt()
        {
            // The entry of a type from another assembly, with its own inner element, comes first,
            // so the test shows that it does not stop the entries after it.
            Project project = Open(@"<Project version=""3"" updateMode=""mandatory"" host=""server:8080"">
  <DataSources><MobileService url=""http://server/World/MapServer/MobileServer"" webClientProtocolType=""BINARYWEBSERVICE"" /></DataSources>
  <Tasks>
    <Task type=""Other.InspectionPage"" assembly=""Other"">
      <InspectionPage name=""Inspect""><Step /></InspectionPage>
    </Task>
    <Task type=""ESRI.ArcGIS.Mobile.ApplicationLibrary.Status.StatusMenuPage""><StatusMenuPage name=""Device"" /></Task>
  </Tasks>
</Project>");
            Assert.Equal("Device", ((StatusMenuPage)Assert.Single(project.Tasks)).TaskName);
            app.Run(() => project.Dispose());
        }

        [Fact]
        public void AMissingOrUnreadableProjectFileIsRefused()
        {
            // Open is called directly rather than through the Open helper, because the helper
            // would create the file.
            ProjectOpenException missing = Assert.Throws<ProjectOpenException>(() => app.Run(() =>
                new Project().Open(new ProjectFileInfo(new FileInfo("/nonexistent/None.amp")))));
            Assert.Equal("The project file does not exist.", missing.Message);

            // A root with only updateMode="Always", and below it a MobileService element with no
            // attributes, both get the same message.
            ProjectOpenException invalid = Assert.Throws<ProjectOpenException>(() => Open(@"<Project updateMode=""Always"" />"));
            Assert.Equal("Invalid project file.", invalid.Message);

            invalid = Assert.Throws<ProjectOpenException>(() => Open(@"<Project><DataSources><MobileService /></DataSources></Project>"));
            Assert.Equal("Invalid project file.", invalid.Message);
        }
    }
}
