/*
 * Checks queries against a cache that Download fills, which EditTests reuses. The queries are a
 * reader filtered by envelope and where clause, tables filtered by where clause, a table selection
 * by envelope and a query on a missing field. The test then reads the subtype, domain and
 * default-value metadata of layer 0 (cities) and layer 1 (countries).
 */
using System;
using System.Collections.Generic;
using System.Data;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.MobileServices;
using Xunit;

namespace ESRI.ArcGIS.Mobile.Tests
{
    /// <summary>Reading the cached features: filters (where clause and envelope), domains, subtypes and defaults.</summary>
    public class FeatureReadTests
    {
        /// <summary>Opens a cache of the World service and downloads all of its features.</summary>
        internal static MobileService Download(StandInServer server)
        {
            MobileService service = server.Service();
            service.Open(CacheOpenMode.Create);
            // Each layer's download must signal within 20 seconds, or the test fails instead of
            // waiting forever.
            foreach (int layer in new[] { 0, 1 })
                Assert.True(service.GetFeatureDataAsync((FeatureLayer)service.Layers[layer], null, null, null, null).AsyncWaitHandle.WaitOne(20000));
            return service;
        }

        [Fact]
        public void FeaturesAreReadWithFiltersDomainsSubtypesAndDefaults()
        {
            using (StandInServer server = new StandInServer())
            {
                MobileService service = Download(server);
                FeatureLayer cities = (FeatureLayer)service.Layers[0], countries = (FeatureLayer)service.Layers[1];
                Envelope oldWorld = new Envelope(new Coordinate(-20, -40), new Coordinate(60, 60));
                List<string> names = new List<string>();
                // Both filters apply. Paris has 2100000 people, so only the lower-case 'paris'
                // clause can match it, which shows the name comparison ignores case.
                using (FeatureDataReader reader = cities.GetDataReader(new QueryFilter(oldWorld, GeometricRelationshipType.Intersect, "POP > 3000000 OR NAME = 'paris'", true)))
                    while (reader.Read())
                        names.Add((string)reader["NAME"]);
                Assert.Equal(new[] { "Paris", "Nairobi" }, names);
                FeatureDataTable capitals = cities.GetDataTable(new QueryFilter("TYPE = 2 AND NAME NOT LIKE 'N%'", false));
                Assert.Equal("Paris", ((DataRow)Assert.Single(capitals.Rows))["NAME"]);
                // The Shape column holds a Point geometry.
                Assert.Equal(2.35, ((Point)capitals.Rows[0]["Shape"]).Coordinate.X, 5);
                // Only two cities lie in the envelope, the same two that the reader returned, so
                // there the where clause removed none.
                Assert.Equal(2, cities.GetDataTable(null).Select(oldWorld).Length);
                // A missing field fails when the reader is requested, with
                // InvalidOperationException.
                Assert.Throws<InvalidOperationException>(() => cities.GetDataReader(new QueryFilter("NOSUCHFIELD > 1", true)));

                CodedValueDomain subtypes = cities.GetSubtypes();
                // Subtype codes are shorts, so Find needs a short key; code 1 is the default
                // subtype.
                Assert.Equal("Capital", subtypes.Rows.Find((short)2)["Value"]);
                Assert.Equal((short)1, cities.DefaultSubtypeValue);
                // Domains and defaults are looked up by subtype code and field name.
                RangeValueDomain population = (RangeValueDomain)cities.GetDomain(1, "POP");
                Assert.Equal(100000000, population.MaximumValue);
                Assert.False(population.Validate(-5));
                CodedValueDomain regions = (CodedValueDomain)countries.GetDomain(0, "REGION");
                Assert.Equal("Eastern region", regions.Rows.Find("East")["Value"]);
                Assert.Equal(0, cities.GetDefaultValue(1, "POP"));
                Assert.Equal("West", countries.GetDefaultValue(0, "REGION"));
                service.Close();
            }
        }
    }
}
