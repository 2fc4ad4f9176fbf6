/*
 * Moves the vertex that is current in a geometry under construction by a typed distance and
 * bearing. ActivateModule fills the unit list and restores the last distance, bearing and unit.
 * The left soft key parses the text, converts the distance into the project's unit, offsets a new
 * coordinate and moves the current vertex to it, then stores the inputs and goes back. The right
 * soft key goes back without changing anything. The saved inputs are static, so every instance of
 * the page starts from the values last applied.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using ESRI.ArcGIS.Mobile;
using System.Drawing;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.SpatialReferences;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
	internal class OffsetLocationPage : PageBase
	{
        private System.ComponentModel.IContainer components;
        private Label label1;
        private Label BearingLabel;
        private EsriTextBox BearingText;
        private EsriComboBox UnitsCombo;
        private Label UnitsLabel;
        private Label label2;
        private Label label3;
        private EsriTextBox DistanceText;
        private Label DistanceLabel;
		private FormNavigation FormNavigation;
        private IGeometryConstruction m_geometryConstruction;
        private static double m_savedBearing;
        private static double m_savedDistance;

        protected override void Dispose( bool disposing )
		{
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
			base.Dispose( disposing );
		}

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OffsetLocationPage));
            this.label1 = new Label();
            this.BearingLabel = new Label();
            this.BearingText = new EsriTextBox();
            this.UnitsCombo = new EsriComboBox();
            this.UnitsLabel = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.DistanceText = new EsriTextBox();
            this.DistanceLabel = new Label();
			this.FormNavigation = new FormNavigation(this.components);
            this.SuspendLayout();
            // 
            // RightSoftKey
            // 
            resources.ApplyResources(this.RightSoftKey, "RightSoftKey");
            this.RightSoftKey.Click += new System.EventHandler(this.RightSoftKeyClick);
            // 
            // LeftSoftKey
            // 
            resources.ApplyResources(this.LeftSoftKey, "LeftSoftKey");
            // 
            // TitlePanel
            // 
            resources.ApplyResources(this.TitlePanel, "TitlePanel");
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // BearingLabel
            // 
            resources.ApplyResources(this.BearingLabel, "BearingLabel");
            this.BearingLabel.Name = "BearingLabel";
            // 
            // BearingText
            // 
            this.BearingText.AllowAutoValidate = true;
            this.BearingText.AllowSpace = false;
            // 
            // BearingText
            // 
            resources.ApplyResources(this.BearingText, "BearingText");
            this.BearingText.ForeColor = System.Drawing.SystemColors.ControlText;
            this.BearingText.MaxValue = double.NaN;
            this.BearingText.MinValue = double.NaN;
            this.BearingText.Mode = EsriTextBoxMode.String;
            this.BearingText.Name = "BearingText";
            this.BearingText.TipFont = new Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.BearingText.TipText = null;
            // 
            // UnitsCombo
            // 
            resources.ApplyResources(this.UnitsCombo, "UnitsCombo");
            this.UnitsCombo.Name = "UnitsCombo";
            // 
            // UnitsLabel
            // 
            resources.ApplyResources(this.UnitsLabel, "UnitsLabel");
            this.UnitsLabel.Name = "UnitsLabel";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // DistanceText
            // 
            this.DistanceText.AllowAutoValidate = true;
            this.DistanceText.AllowSpace = false;
            // 
            // DistanceText
            // 
            resources.ApplyResources(this.DistanceText, "DistanceText");
            this.DistanceText.ForeColor = System.Drawing.SystemColors.ControlText;
            this.DistanceText.MaxValue = double.NaN;
            this.DistanceText.MinValue = double.NaN;
            this.DistanceText.Mode = EsriTextBoxMode.String;
            this.DistanceText.Name = "DistanceText";
            this.DistanceText.TipFont = new Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.DistanceText.TipText = null;
            // 
            // DistanceLabel
            // 
            resources.ApplyResources(this.DistanceLabel, "DistanceLabel");
            this.DistanceLabel.Name = "DistanceLabel";
			// 
			// FormNavigation
			// 
			this.FormNavigation.Form = this;
			// 
            // OffsetLocationPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.DistanceText);
            this.Controls.Add(this.DistanceLabel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.UnitsCombo);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.BearingText);
            this.Controls.Add(this.BearingLabel);
            this.Controls.Add(this.UnitsLabel);
            this.Name = "OffsetLocationPage";
            this.Controls.SetChildIndex(this.UnitsLabel, 0);
            this.Controls.SetChildIndex(this.BearingLabel, 0);
            this.Controls.SetChildIndex(this.BearingText, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(this.UnitsCombo, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.DistanceLabel, 0);
            this.Controls.SetChildIndex(this.DistanceText, 0);
            this.ResumeLayout(false);
        }        

		/// <summary>
		/// The null check runs after InitializeComponent, so the controls are built even when the
		/// constructor throws. Both text boxes are switched from the designer's String mode to
		/// Numeric.
		/// </summary>
		public OffsetLocationPage(IGeometryConstruction geometryConstruction)
		{
            InitializeComponent();

            if (geometryConstruction == null)
            {
                throw new ArgumentNullException("geometryConstruction");
            }
            m_geometryConstruction = geometryConstruction;

            BearingText.Mode = EsriTextBoxMode.Numeric;
            DistanceText.Mode = EsriTextBoxMode.Numeric;
		}

		public override void ActivateModule()
		{
            List<Unit> units = new List<Unit>(Unit.Units);
            units.Remove(Unit.Unknown);
            units.Remove(Unit.Wgs84DecimalDegrees);
            this.UnitsCombo.DataSource = units;
            // The default unit is the project's unit when it is in the list. Otherwise it is
            // Kilometers in a metric region and Miles elsewhere. For example, a project in
            // Wgs84DecimalDegrees, which was removed above, falls back to one of those two.
            if (units.Contains(ProjectManager.Project.SpatialReference.Unit))
            {
                this.UnitsCombo.SelectedItem = ProjectManager.Project.SpatialReference.Unit;
            }
            else if (RegionInfo.CurrentRegion.IsMetric)
            {
                this.UnitsCombo.SelectedItem = Unit.Kilometers;
            }
            else
            {
                this.UnitsCombo.SelectedItem = Unit.Miles;
            }
            this.DistanceText.Text = m_savedDistance.ToString(CultureInfo.CurrentCulture.NumberFormat);
            this.BearingText.Text = m_savedBearing.ToString(CultureInfo.CurrentCulture.NumberFormat);
            // A unit index saved by an earlier apply overrides the default chosen above. It stays
            // -1 until the first successful apply.
            if (m_savedUnitsIndex >= 0)
            {
                this.UnitsCombo.SelectedIndex = m_savedUnitsIndex;
            }
			base.ActivateModule();
		}    

        protected override void LeftSoftKeyClick(object sender, System.EventArgs e)
        {
            Unit distanceUnit = (Unit)this.UnitsCombo.SelectedValue;

            Coordinate currentCoordinate = m_geometryConstruction.CurrentPart[m_geometryConstruction.CurrentCoordinateIndex];
            // Text is parsed with the current culture, the same one used to write it in
            // ActivateModule and the one the boxes' keys follow, so decimal separators round-trip.
            double distance;
            double bearing;
            // Text that is not a number shows a message and returns before the vertex is moved, so
            // nothing is saved and the page stays open.
            try
            {
                distance = Convert.ToDouble(DistanceText.Text, CultureInfo.CurrentCulture.NumberFormat);
                bearing = Convert.ToDouble(this.BearingText.Text, CultureInfo.CurrentCulture.NumberFormat);
            }
            catch (FormatException)
            {
                MessageBox.Show("The distance and bearing must be numbers.");
                return;
            }
            // The distance is in the unit picked in the combo box, while the coordinate is in the
            // project's unit. OffsetCoordinate converts between the two.
            Coordinate newCoordinate = OffsetCoordinate(currentCoordinate, ProjectManager.Project.SpatialReference.Unit, distance, bearing, distanceUnit);
            m_geometryConstruction.MoveCurrentCoordinate(newCoordinate);

            // The values are stored only after the move, so a failed parse never overwrites what
            // the next activation will show.
            m_savedBearing = Convert.ToDouble(this.BearingText.Text, CultureInfo.CurrentCulture.NumberFormat);
            m_savedDistance = Convert.ToDouble(this.DistanceText.Text, CultureInfo.CurrentCulture.NumberFormat);
            m_savedUnitsIndex = this.UnitsCombo.SelectedIndex;

            Flow.GoBack();
        }

        private static Coordinate OffsetCoordinate(Coordinate coordinate, Unit coordinateUnit, double distance, double bearing, Unit distanceUnit)
        {
            distance = Unit.FromUnitToUnit(distance, distanceUnit, coordinateUnit);

            // The offset is applied to a newly constructed Coordinate built from the input, not to
            // the input itself.
            Coordinate newCoordinate = new Coordinate(coordinate);

            newCoordinate.Offset(distance, bearing);

            return newCoordinate;
        }

        private void RightSoftKeyClick(object sender, EventArgs e)
        {
            Flow.GoBack();                                    
        }

        private static int m_savedUnitsIndex = -1;

        #region Properties
        public override System.Drawing.Bitmap SmallIcon
        {
            get
            {
                return this.PreviousModule.SmallIcon;
            }
        }

        #endregion
    }

}
