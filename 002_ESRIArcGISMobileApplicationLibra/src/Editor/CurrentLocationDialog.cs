/*
 * Lets the user pick a linear distance and unit, either from a fixed list of presets or as a
 * custom value typed in with a chosen unit. OnLoad builds the preset list plus a custom sentinel
 * entry, creates the inputs, adds them to the dynamic panel and registers them with form
 * navigation. A selection handler shows the custom-entry controls only while the custom entry is
 * selected. Callers read the result through GetDistance and GetUnits, which both branch on that
 * same custom flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ESRI.ArcGIS.Mobile.SpatialReferences;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
	#region CurrentLocationDialog

	internal class CurrentLocationDialog : DialogBase
	{
		public CurrentLocationDialog(Form owner) : base(owner)
		{
			InitializeComponent();

			// dynamic panel controls are added in OnLoad
		}

		/// <summary>
		/// One combo box entry pairing a numeric distance and unit with its display text; ToString
		/// returns that text, so the combo box lists displayString.
		/// </summary>
		private struct Distance
		{
			public Distance(double distance, Unit unit, String displayString)
			{
				this.distance = distance;
				this.unit = unit;
                this.isCustom = false;
                this.displayString = displayString;
			}

            public override string ToString()
            {
                return displayString;
            }
			public double distance;
			public Unit unit;
            public bool isCustom;
            public string displayString;
            /// <summary>
            /// A shared sentinel appended last to the list; code recognizes it by isCustom, not by
            /// its -1 distance.
            /// </summary>
            public static Distance custom;

            /// <summary>
            /// isCustom is set after construction because the instance constructor always sets it
            /// to false.
            /// </summary>
            static Distance()
            {
                custom = new Distance(-1, Unit.Unknown, Resources.Custom);
                custom.isCustom = true;
            }
		}

		protected override void OnLoad(EventArgs e)
		{
			// Set the data source of the distance combobox.
			List<Distance> distances = new List<Distance>();

				distances.Add(new Distance(100, Unit.Yards, string.Format(Resources.DistanceFormatString, 100, Resources.Yards)));
				distances.Add(new Distance(100, Unit.Meters, string.Format(Resources.DistanceFormatString, 100, Resources.Meters)));
				distances.Add(new Distance(500, Unit.Yards, string.Format(Resources.DistanceFormatString, 500, Resources.Yards)));
				distances.Add(new Distance(500, Unit.Meters, string.Format(Resources.DistanceFormatString, 500, Resources.Meters)));
				distances.Add(new Distance(1, Unit.Miles, string.Format(Resources.DistanceFormatString, 1, Resources.Mile)));
				distances.Add(new Distance(1, Unit.Kilometers, string.Format(Resources.DistanceFormatString, 1, Resources.Kilometer)));
				distances.Add(new Distance(5, Unit.Miles, String.Format(Resources.DistanceFormatString, 5, Resources.Miles)));
				distances.Add(new Distance(5, Unit.Kilometers, String.Format(Resources.DistanceFormatString, 5, Resources.Kilometers)));

			// The custom entry follows the eight presets, so it is the last item in the list.
			distances.Add(Distance.custom);
 
			m_distanceComboBox = new EsriComboBox();
			m_distanceComboBox.DataSource = distances;

			m_customDistanceTextBox = new EsriTextBox();
			// This default is what GetDistance returns if the user picks the custom entry without
			// typing. The handler is attached after the text is set, so this assignment does not
			// run it.
			m_customDistanceTextBox.Text = "500";
			m_customDistanceTextBox.TextChanged += new EventHandler(CustomDistanceTextBoxTextChanged);
			m_customDistanceTextBox.Mode = EsriTextBoxMode.Numeric;

			m_customUnitsComboBox = new EsriComboBox();
			List<KeyValuePair<Unit, string>> units = new List<KeyValuePair<Unit, string>>();
				units.Add(new KeyValuePair<Unit, string>(Unit.Feet, Resources.Feet));
				units.Add(new KeyValuePair<Unit, string>(Unit.Yards, Resources.Yards));
				units.Add(new KeyValuePair<Unit, string>(Unit.Miles, Resources.Miles));
				units.Add(new KeyValuePair<Unit, string>(Unit.Meters, Resources.Meters));
				units.Add(new KeyValuePair<Unit, string>(Unit.Kilometers, Resources.Kilometers));
				// DisplayMember shows the resource string, and ValueMember makes SelectedValue
				// return the Unit key.
				m_customUnitsComboBox.DisplayMember = "Value";
			m_customUnitsComboBox.ValueMember = "Key";
			m_customUnitsComboBox.DataSource = units;

            DynamicPanel.FormNavigation = FormNavigation;
            DynamicPanel.TabStop = false;
            DynamicPanel.AddLabel(Resources.ChooseLinearDistanceFromYourCurrentBlahBlahBlah);

			DynamicPanel.AddGroupLabel(Resources.ChooseDistance);
			DynamicPanel.AddControl(m_distanceComboBox);
			FormNavigation.RegisterDynamicControl(m_distanceComboBox);

			m_customDistanceLabel = DynamicPanel.AddGroupLabel(Resources.EnterDistance);
			DynamicPanel.AddControl(m_customDistanceTextBox);
			FormNavigation.RegisterDynamicControl(m_customDistanceTextBox);

			m_customUnitsLabel = DynamicPanel.AddGroupLabel(Resources.LinearUnitType);
			DynamicPanel.AddControl(m_customUnitsComboBox);
			FormNavigation.RegisterDynamicControl(m_customUnitsComboBox);

			// Index 0 makes Feet the initial custom unit.
			m_customUnitsComboBox.SelectedIndex = 0;

			// The handler is attached only after the list is bound. It is then called directly so
			// the custom controls start hidden to match the first preset (100 yards). The null
			// sender is fine because the handler ignores it.
			m_distanceComboBox.SelectedIndexChanged +=new EventHandler(DistanceComboBoxSelectedIndexChanged);
			DistanceComboBoxSelectedIndexChanged(null, EventArgs.Empty);

			base.OnLoad(e);
		}

		private void CustomDistanceTextBoxTextChanged(object sender, EventArgs e)
		{
            // Enables the left soft key only for a value above zero; typing 0 disables it, while
            // 12.5 enables it.
            LeftSoftKey.Enabled = m_customDistanceTextBox.DoubleValue > 0;
		}

		private void DistanceComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			// All four custom-entry controls share one rule: they are visible only while the
			// custom sentinel is selected.
			m_customDistanceLabel.Visible = ((Distance)m_distanceComboBox.SelectedItem).isCustom;
			m_customUnitsLabel.Visible = ((Distance)m_distanceComboBox.SelectedItem).isCustom;
			m_customDistanceTextBox.Visible = ((Distance)m_distanceComboBox.SelectedItem).isCustom;
			m_customUnitsComboBox.Visible = ((Distance)m_distanceComboBox.SelectedItem).isCustom;
		}

		/// <summary>
		/// Returns the preset's stored number, or the parsed text box value for the custom entry.
		/// For example, "5 miles" gives 5, and custom text "250" gives 250. This relies on OnLoad
		/// having created the combo box.
		/// </summary>
		public double GetDistance()
		{
			if (!((Distance)m_distanceComboBox.SelectedItem).isCustom)
				return ((Distance)m_distanceComboBox.SelectedItem).distance;
			else
				return m_customDistanceTextBox.DoubleValue;
		}

		/// <summary>
		/// Mirrors GetDistance; for the custom entry, SelectedValue yields the Unit key of the
		/// chosen pair.
		/// </summary>
		public Unit GetUnits()
		{
			if (!((Distance)m_distanceComboBox.SelectedItem).isCustom)
				return ((Distance)m_distanceComboBox.SelectedItem).unit;
			else
				return m_customUnitsComboBox.SelectedValue as Unit;
		}

		public override Bitmap SmallIcon
		{
			// Reuses the synchronize page's icon from the current project.
			get { return ProjectManager.Project.SynchronizePage.SmallIcon; }
		}

		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CurrentLocationDialog));
			this.FormNavigation = new ESRI.ArcGIS.Mobile.ApplicationLibrary.FormNavigation(this.components);
			this.DynamicPanel = new ESRI.ArcGIS.Mobile.ApplicationLibrary.DynamicPanel();
			this.SuspendLayout();
			// 
			// TitlePanel
			// 
			resources.ApplyResources(this.TitlePanel, "TitlePanel");
			// 
			// FormNavigation
			// 
			this.FormNavigation.Form = this;
			// 
			// DynamicPanel
			// 
			resources.ApplyResources(this.DynamicPanel, "DynamicPanel");
			this.DynamicPanel.Name = "DynamicPanel";
			// 
			// CurrentLocationPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.DynamicPanel);
			this.Name = "CurrentLocationPage";
			this.Controls.SetChildIndex(this.TitlePanel, 0);
			this.Controls.SetChildIndex(this.DynamicPanel, 0);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// These inputs are created in OnLoad rather than in InitializeComponent.
		/// </summary>
		private ComboBox m_distanceComboBox;
		private EsriTextBox m_customDistanceTextBox;
		private ComboBox m_customUnitsComboBox;
		/// <summary>
		/// The labels returned by AddGroupLabel are kept so their visibility can be toggled with
		/// their inputs.
		/// </summary>
		private EsriLabel m_customDistanceLabel;
		private EsriLabel m_customUnitsLabel;

		private System.ComponentModel.IContainer components;
		private FormNavigation FormNavigation;
		private DynamicPanel DynamicPanel;
	}

	#endregion
}
