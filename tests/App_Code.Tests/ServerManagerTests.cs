/*
 * Calls ArcGISServerManager directly, without the web host, while a sample store is held open by
 * the using block. A manager for otherhost throws NoSOMConnectionException from GetServerInfo and
 * reports Offline. The localhost manager reports Online, workgroup level, basic edition, and a
 * service named World.
 */
using ESRI.ArcGIS.ServerManager;
using TestSupport;
using Xunit;

namespace App_Code.Tests
{
    public class ServerManagerTests
    {
        [Fact]
        public void ServerOnAnotherHostIsUnreachableAndThisOneReportsTheLowestLicence()
        {
            using (new SampleStore())
            {
                ArcGISServerManager elsewhere = new ArcGISServerManager("otherhost");
                Assert.Throws<NoSOMConnectionException>(() => elsewhere.GetServerInfo(false, false, false));
                Assert.Equal(SOMServerStatusEnum.Offline, elsewhere.GetServerStatus().Status);

                ArcGISServerManager local = new ArcGISServerManager("localhost");
                Assert.Equal(SOMServerStatusEnum.Online, local.GetServerStatus().Status);
                Assert.Equal("workgroup", local.GetServerLevel());
                Assert.Equal("basic", local.GetServerEdition());
                Assert.Contains("World", System.Array.ConvertAll(local.GetServerInfo(true, false, false).Services, s => s.Name));
            }
        }
    }
}
