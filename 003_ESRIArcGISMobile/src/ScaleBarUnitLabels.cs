using ESRI.ArcGIS.Mobile.SpatialReferences;

namespace ESRI.ArcGIS.Mobile
{
	/// <summary>
	/// Supplies the unit labels shown by a scale bar.
	/// </summary>
	[System.ComponentModel.TypeConverter("ESRI.ArcGIS.Mobile.Designer.ScaleBarUnitLabelsConverter, ESRI.ArcGIS.Mobile.Designer")]
	public abstract class ScaleBarUnitLabels
	{
		protected ScaleBarUnitLabels()
		{
		}

		/// <summary>
		/// Each subclass supplies the label for a unit and must also override the parameterless
		/// ToString.
		/// </summary>
		internal abstract string ToString(Unit spatialUnit);

		public abstract override string ToString();
	}
}
