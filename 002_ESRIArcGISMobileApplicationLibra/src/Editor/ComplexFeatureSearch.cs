#pragma warning disable 1591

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

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
	/// <summary>
	/// And is the zero value, so an unset connector means And.
	/// </summary>
	internal enum ClauseConnector
	{
		And,
		Or
	}

	internal interface IClausePart
	{
		ClauseConnector Connector { get; set; }
	}

	#region RangeCategory
	/// <summary>
	/// NotSupported is the zero value, so an unset category counts as NotSupported rather than as a
	/// comparison.
	/// </summary>
	internal enum RangeCategory
	{
		NotSupported,
		LessThan,
		GreaterThan
	}
	#endregion
}
