using System;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace ESRI.ArcGIS.Mobile
{
	/// <summary>
	/// Label of a scale units
	/// </summary>
	public class USCustomaryUnitLabels : ScaleBarUnitLabels
	{
		private String m_miles = Properties.Resources.USCustomaryUnitLabels_Miles;
		private String m_yards = Properties.Resources.USCustomaryUnitLabels_Yards;
		private String m_feet = Properties.Resources.USCustomaryUnitLabels_Feet;
		private String m_inches = Properties.Resources.USCustomaryUnitLabels_Inches;

		/// <summary>
		/// label for miles.
		/// </summary>
		[DefaultValue("mi")]
		public String Miles { 
			get { return m_miles; }
			set { m_miles = value; }
		}
		/// <summary>
		/// label for yards.
		/// </summary>
		[DefaultValue("yd")]
		public String Yards {
			get { return m_yards; }
			set { m_yards = value; }
		}
		/// <summary>
		/// label for feet.
		/// </summary>
		[DefaultValue("ft")]
		public String Feet {
			get { return m_feet; }
			set { m_feet = value; }
		}
		/// <summary>
		/// label for inches.
		/// </summary>
		[DefaultValue("in")]
		public String Inches {
			get { return m_inches; }
			set { m_inches = value; }
		}

		/// <summary>
		/// Gets the label of specific unit.
		/// </summary>
		/// <param name="spatialUnit">Distance unit.</param>
		/// <returns></returns>
		internal override string ToString(SpatialReferences.Unit spatialUnit) {
			// Any unit other than these four yields an empty label.
			if (spatialUnit == SpatialReferences.Unit.Miles) {
				return m_miles;
			} else if (spatialUnit == SpatialReferences.Unit.Yards) {
				return m_yards;
			} else if (spatialUnit == SpatialReferences.Unit.Feet) {
				return m_feet;
			} else if (spatialUnit == SpatialReferences.Unit.Inches) {
				return m_inches;
			} else {
				return String.Empty;
			}
		}
		/// <summary>
		/// Overridden to return miles, yards, feet, and inches as a comma-delimited string.
		/// </summary>
		/// <returns></returns>
		public override string ToString() {
			// Uses the current labels, not the resource defaults.
			return this.Miles + ", " + this.Yards + ", " + this.Feet + ", " + this.Inches;
		}
	}
}
