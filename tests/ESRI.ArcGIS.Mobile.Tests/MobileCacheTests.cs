using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.MobileServices;
using Xunit;

namespace ESRI.ArcGIS.Mobile.Tests
{
    /// <summary>Opening a mobile service: the cache is made from the server's schema and opens again without it.</summary>
    public class MobileCacheTests
    {
        [Fact]
        public void OpenMakesTheCacheFromTheServersSchemaAndReopensIt()
        {
            using (StandInServer server = new StandInServer())
            {
                MobileService service = server.Service();
                // The folder is new, so OpenOrCreate has to create the cache, and the assertions
                // below can only pass if the server's schema was fetched.
                service.Open(CacheOpenMode.OpenOrCreate);
                Assert.Equal("Layers", service.ServerMapName);
                // Layer order follows the server's map: Cities, then Countries, then Relief. The
                // casts on Layers[0] and Layers[2] here and in the other tests depend on this
                // order.
                Assert.Equal(new[] { "Cities", "Countries", "Relief" }, service.Layers.Cast<Layer>().Select(l => l.Name));
                Assert.Equal(GeometryType.Point, ((FeatureLayer)service.Layers[0]).GeometryType);
                Assert.IsType<RasterLayer>(service.Layers[2]);
                Assert.Equal(-180, service.GetExtent().MinX);
                Assert.Equal(90, service.GetExtent().MaxY);
                Assert.Contains("GCS_WGS_1984", service.SpatialReference.CoordinateSystemString);
                service.Close();

                // The second service is given only the cache folder and no Url, so Open mode must
                // read the layers from the files the first service wrote.
                MobileService again = new MobileService { CacheStoragePath = service.CacheStoragePath };
                again.Open(CacheOpenMode.Open);
                Assert.Equal(3, again.Layers.Count);
                again.Close();
            }
        }

        /// <summary>A cache opened with a key keeps its files encrypted: it opens again with that key only.</summary>
        [Fact]
        public void AnEncryptedCacheOpensWithItsKeyOnly()
        {
            using (StandInServer server = new StandInServer())
            {
                MobileService service = server.Service();
                // Create mode with a Crypto makes the cache write its files through that crypto.
                service.Open(new KeyCrypto("secret key"), CacheOpenMode.Create);
                service.Close();
                // Reading the schema file as text and not finding a layer name shows that the
                // schema is not stored in plain form.
                Assert.DoesNotContain("Cities", File.ReadAllText(Path.Combine(service.CacheStoragePath, "MapSchema.bin")));

                service.Open(new KeyCrypto("secret key"), CacheOpenMode.Open);
                Assert.Equal("Cities", service.Layers[0].Name);
                service.Close();
                // A different key fails with an IOException, and so does opening with no crypto at
                // all. The cache is not opened with unreadable data in either case.
                Assert.Throws<IOException>(() => service.Open(new KeyCrypto("other key"), CacheOpenMode.Open));
                Assert.Throws<IOException>(() => service.Open(CacheOpenMode.Open));
            }
        }

        /// <summary>A caller's crypto: the key as the key blob (PLAINTEXTKEYBLOB, RC4) that a key handle stands for.</summary>
        private class KeyCrypto : Crypto
        {
            /// <summary>
            /// Builds one unmanaged buffer: a 12-byte header whose ninth byte holds the key's UTF-8
            /// length, followed by the key bytes. The same pointer is then passed as both arguments
            /// of Initialize.
            /// </summary>
            public KeyCrypto(string key)
            {
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(key);
                IntPtr blob = Marshal.AllocHGlobal(12 + bytes.Length);
                Marshal.Copy(new byte[] { 8, 2, 0, 0, 0x01, 0x68, 0, 0, (byte)bytes.Length, 0, 0, 0 }, 0, blob, 12);
                Marshal.Copy(bytes, 0, blob + 12, bytes.Length);
                Initialize(blob, blob);
            }
        }
    }
}
