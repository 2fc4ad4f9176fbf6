// Test helper: a fresh copy of the GIS server stand-in's sample store, named by GIS_SERVER_STORE for this process.
using System;
using System.IO;

namespace TestSupport
{
    /// <summary>
    /// Gives each test a copy of the sample store that it may change, removed again on Dispose.
    /// </summary>
    public sealed class SampleStore : IDisposable
    {
        public static readonly string Sample = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            "../../../../../stubs/GisServer/sample"));

        public string Folder { get; private set; }

        public SampleStore()
        {
            Folder = Path.Combine(Path.GetTempPath(), "gisstore-" + Guid.NewGuid().ToString("N"));
            Copy(Sample, Folder);
            // The variable is process-wide, so it names the folder of the store created most
            // recently.
            Environment.SetEnvironmentVariable("GIS_SERVER_STORE", Folder);
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from))
                Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        public void Dispose()
        {
            // An IOException is swallowed and leaves the folder; the environment variable still
            // names it.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
