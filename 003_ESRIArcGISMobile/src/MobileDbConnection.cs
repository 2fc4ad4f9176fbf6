using System.Data.Common;
using ESRI.ArcGIS.Mobile.MobileServices;
using ESRI.ArcGIS.Mobile.SpatialReferences;
using ESRI.ArcGIS.Mobile.Geometries;
using System.Security.Permissions;

namespace ESRI.ArcGIS.Mobile
{
}
