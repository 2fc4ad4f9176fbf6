using System.Resources;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.Schema;

using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Extensibility;
using ESRI.ArcGIS.Mobile.Extensions;
using ESRI.ArcGIS.Mobile.Extensions.Location;
using ESRI.ArcGIS.Mobile.Extensions.Location.Nmea;
using ESRI.ArcGIS.Mobile.Extensions.Location.WindowsMobile;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.Localization;
using ESRI.ArcGIS.Mobile.Navigation;
using ESRI.ArcGIS.Mobile.FieldData;
using ESRI.ArcGIS.Mobile.FieldData.Esri;


namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
}
