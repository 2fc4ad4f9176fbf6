/*
 * Declares the And/Or connector that an IClausePart exposes to join it to other clauses, and a
 * RangeCategory enum with NotSupported, LessThan and GreaterThan values.
 */
#pragma warning disable 1591

using System.Resources;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.Schema;

using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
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
	internal enum RangeCategory
	{
		NotSupported,
		LessThan,
		GreaterThan
	}
	#endregion
}
