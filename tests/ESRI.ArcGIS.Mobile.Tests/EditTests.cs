/*
 * Runs one ordered scenario on a cache filled by FeatureReadTests.Download. Rows are changed in a
 * FeatureDataTable, SaveInFeatureLayer writes them to the layer, Close and Open reload the cache,
 * and CancelEdits and CancelAllEdits undo the edits per object ID, per table and all at once. Each
 * step's counts depend on the steps before it, so the order can't change.
 */
using System.Data;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.MobileServices;
using Xunit;

namespace ESRI.ArcGIS.Mobile.Tests
{
    /// <summary>Editing the cache: rows added, updated and deleted in a FeatureDataTable and saved in the layer; the
    /// edits last across Close and Open, and cancelling them brings back what was downloaded.</summary>
    public class EditTests
    {
        [Fact]
        public void EditsAreSavedKeptAndCancelled()
        {
            using (StandInServer server = new StandInServer())
            {
                MobileService service = FeatureReadTests.Download(server);
                // Layer 0 is the cities layer, with NAME, POP, TYPE and OBJECTID fields.
                FeatureLayer cities = (FeatureLayer)service.Layers[0];
                FeatureDataTable table = cities.GetDataTable(null);
                FeatureDataRow lima = table.NewRow();
                lima["NAME"] = "Lima";
                lima.Geometry = new Point(-77.04, -12.05);
                table.Rows.Add(lima);
                table.Select("NAME = 'Paris'")[0]["POP"] = 2200000;
                table.Select("NAME = 'Sydney'")[0].Delete();
                // Changes in the table are not layer edits until saved; the save then counts the
                // add, the update and the delete, 3.
                Assert.False(cities.HasEdits);
                Assert.Equal(3, table.SaveInFeatureLayer());
                Assert.True(cities.HasEdits);
                Assert.Equal(EditState.Added, lima.CachedEditSate);
                // Lima got the defaults it was not given: POP 0 and TYPE 1, the default subtype.
                Assert.Equal(1, cities.GetFeatureCount(new QueryFilter("NAME = 'Lima' AND POP = 0 AND TYPE = 1", true)));
                FeatureDataRow unplaced = table.NewRow();
                table.Rows.Add(unplaced);
                // A row without geometry is not saved: the save counts 0 and marks the row with an
                // error instead of throwing.
                Assert.Equal(0, table.SaveInFeatureLayer());
                Assert.True(unplaced.HasErrors);
                table.Select("NAME = 'Redlands'")[0]["POP"] = 72000;
                // The failed row doesn't block later saves; only the Redlands update is counted.
                Assert.Equal(1, table.SaveInFeatureLayer());

                service.Close();
                service.Open(CacheOpenMode.Open);
                cities = (FeatureLayer)service.Layers[0];
                Assert.True(cities.HasEdits);
                // Saved edits last across Close and Open: the count of 4 includes Lima and leaves
                // out the deleted Sydney.
                Assert.Equal(4, cities.GetFeatureCount(null));
                DataRow paris = cities.GetDataTable(new QueryFilter("NAME = 'Paris'", true)).Rows[0];
                Assert.Equal(2200000, paris["POP"]);
                // Cancelling one object ID brings back Paris's downloaded population, 2100000.
                cities.CancelEdits((int)paris["OBJECTID"]);
                Assert.Equal(2100000, cities.GetDataTable(new QueryFilter("NAME = 'Paris'", true)).Rows[0]["POP"]);
                FeatureDataTable limaTable = cities.GetDataTable(new QueryFilter("NAME = 'Lima'", true));
                limaTable.Rows[0].Delete();
                // Cancelling with the table undoes Lima's saved addition, so Lima leaves the
                // layer, while the other edits keep HasEdits true.
                cities.CancelEdits(limaTable);
                Assert.Equal(0, cities.GetFeatureCount(new QueryFilter("NAME = 'Lima'", true)));
                Assert.True(cities.HasEdits);
                // CancelAllEdits undoes the rest, bringing Sydney back and clearing HasEdits.
                cities.CancelAllEdits();
                Assert.False(cities.HasEdits);
                Assert.Equal(1, cities.GetFeatureCount(new QueryFilter("NAME = 'Sydney'", true)));
                Assert.Equal(0, cities.GetFeatureCount(new QueryFilter("NAME = 'Lima'", true)));
                service.Close();
            }
        }
    }
}
