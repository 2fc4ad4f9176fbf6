using System.Resources;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.Schema;

using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;


namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
}
