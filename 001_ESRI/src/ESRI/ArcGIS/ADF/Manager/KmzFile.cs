/*
 * Packages the KML string as a KMZ archive: a single zip entry named doc.kml, holding that text,
 * written to the path in Filename.
 */
using System.Text;
using System.Web;
using ESRI.ArcGIS.Utility.Zip;
namespace ESRI.ArcGIS.ADF.Manager
{
    public class KmzFile
    {
        private string _filename;
        private string _kml;
        public KmzFile(string filename)
        {
            _filename = filename;
        }

        public string Filename
        {
            get { return _filename; }
            set { _filename = value; }

        }
        public string Kml
        {
            get { return _kml; }
            set { _kml = value; }

        }
        public void WriteFile()
        {
            // The writer takes Filename here, so it must be set before WriteFile; AddEntry
            // precedes Write so the bytes go into doc.kml.
            ZipWriter za = new ZipWriter(_filename);
            ZipEntry zea = new ZipEntry("doc.kml");
            za.AddEntry(zea);
            UTF8Encoding utf8 = new UTF8Encoding(false);
            // Kml must be set first, since GetBytes throws on null. The text is written as
            // UTF-8.
            byte[] data = utf8.GetBytes(_kml);
            za.Write( data, 0, data.Length);
            za.Close(); 
            
        }

    }

}
