/*
 * Lets the user type one point as longitude/latitude in WGS84 degrees or as map coordinates, and
 * adds it to the geometry being built. When the page loads, it fills a two-entry combo box and
 * selects the first entry. That selection change relabels the fields and fills them from the
 * construction's current coordinate, or from the map's extent center if there is none. The left
 * soft key parses the text, converts degrees into the map's spatial reference when needed, hands
 * the coordinate to the shared IGeometryConstruction and goes back. The right soft key goes back
 * without adding anything.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
	/// <summary>
	/// Page for entering manual points
	/// </summary>
	internal class EnterXYCoordinatePage : PageBase
	{

		#region Private Members

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label XLabel;
		private EsriTextBox XText;
		private EsriTextBox YText;
		private System.Windows.Forms.Label YLabel;
		private EsriComboBox CoordinateTypeCombo;
    private System.Windows.Forms.Label label4;
    private FormNavigation FormNavigation;
    
    /// <summary>
    /// Shared with the caller; the page reads its current part and index to pre-fill the fields and
    /// appends the accepted coordinate to it.
    /// </summary>
    private IGeometryConstruction m_geometryConstruction;

		#endregion


		#region Public Methods

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterXYCoordinatePage));
      this.label1 = new System.Windows.Forms.Label();
      this.XLabel = new System.Windows.Forms.Label();
      this.XText = new ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriTextBox();
      this.YText = new ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriTextBox();
      this.YLabel = new System.Windows.Forms.Label();
      this.CoordinateTypeCombo = new ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriComboBox();
      this.label4 = new System.Windows.Forms.Label();
      this.FormNavigation = new ESRI.ArcGIS.Mobile.ApplicationLibrary.FormNavigation(this.components);
      this.SuspendLayout();
      // 
      // RightSoftKey
      // 
      resources.ApplyResources(this.RightSoftKey, "RightSoftKey");
      this.RightSoftKey.Click += new System.EventHandler(RightSoftKeyClick);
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
      // XLabel
      // 
      resources.ApplyResources(this.XLabel, "XLabel");
      this.XLabel.Name = "XLabel";
      // 
      // XText
      // 
      resources.ApplyResources(this.XText, "XText");
      this.XText.Name = "XText";
      // 
      // YText
      // 
      resources.ApplyResources(this.YText, "YText");
      this.YText.Name = "YText";
      // 
      // YLabel
      // 
      resources.ApplyResources(this.YLabel, "YLabel");
      this.YLabel.Name = "YLabel";
      // 
      // CoordinateTypeCombo
      // 
      resources.ApplyResources(this.CoordinateTypeCombo, "CoordinateTypeCombo");
      this.CoordinateTypeCombo.Name = "CoordinateTypeCombo";
      this.CoordinateTypeCombo.SelectedIndexChanged += new System.EventHandler(this.CoordinateTypeComboSelectedIndexChanged);
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.Name = "label4";
      // 
      // FormNavigation
      // 
      this.FormNavigation.Form = this;
      // 
      // this
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.CoordinateTypeCombo);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.YText);
      this.Controls.Add(this.YLabel);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.XText);
      this.Controls.Add(this.XLabel);
      this.Name = "EnterXYCoordinatePage";
      this.Controls.SetChildIndex(this.XLabel, 0);
      this.Controls.SetChildIndex(this.XText, 0);
      this.Controls.SetChildIndex(this.label1, 0);
      this.Controls.SetChildIndex(this.TitlePanel, 0);
      this.Controls.SetChildIndex(this.YLabel, 0);
      this.Controls.SetChildIndex(this.YText, 0);
      this.Controls.SetChildIndex(this.label4, 0);
      this.Controls.SetChildIndex(this.CoordinateTypeCombo, 0);
      this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="geometryConstruction">Geometry construction</param>
		public EnterXYCoordinatePage(IGeometryConstruction geometryConstruction)
		{
			// Controls are created before the argument check, so a null construction still throws
			// only after InitializeComponent has run.
			InitializeComponent();
			if(geometryConstruction==null)
				throw new ArgumentNullException("geometryConstruction");

			m_geometryConstruction = geometryConstruction;
		}

		/// <summary>
		/// OnLoad, intialize controls
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			XText.Mode = EsriTextBoxMode.Numeric;
			YText.Mode = EsriTextBoxMode.Numeric;

			CoordinateTypeCombo.Items.Add("Decimal Degrees (WGS84)");
			// The second entry's label takes its unit name from the project's spatial reference,
			// so its text depends on the open project.
			CoordinateTypeCombo.Items.Add(String.Format("{0} (Map Coordinates)", ProjectManager.Project.SpatialReference.Unit));

			// Changing the selection from none to 0 raises SelectedIndexChanged, which sets the
			// labels and pre-fills both boxes before the page is shown.
			CoordinateTypeCombo.SelectedIndex = 0;

			base.OnLoad (e);
		}

		/// <summary>
		/// Handles the clicks of the left soft key
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void LeftSoftKeyClick(object sender, EventArgs e)
		{
			Coordinate coord = new Coordinate();
      try
      {
      if (CoordinateTypeCombo.SelectedIndex == 0)
      {
        // X is longitude and Y is latitude. FromWgs84 writes the projected result into coord. Text
        // is parsed with the current culture, which SetCoordinateText used to write it and the
        // boxes' keys follow, so a value such as "12,5" round-trips in a comma-decimal culture.
        // Empty or non-numeric text is reported and nothing is added.
        ProjectManager.Project.SpatialReference.FromWgs84(Convert.ToDouble(XText.Text, System.Globalization.CultureInfo.CurrentCulture.NumberFormat), Convert.ToDouble(YText.Text, System.Globalization.CultureInfo.CurrentCulture.NumberFormat), coord);
      }
			else if(CoordinateTypeCombo.SelectedIndex == 1)
      {
        // Map coordinates are stored as typed, with no projection step.
        coord.Assign(Convert.ToDouble(XText.Text, System.Globalization.CultureInfo.CurrentCulture.NumberFormat), Convert.ToDouble(YText.Text, System.Globalization.CultureInfo.CurrentCulture.NumberFormat));
      }
      }
      catch (FormatException)
      {
        // Returning here leaves the page open so the user can correct the text; the construction
        // is not touched.
        MessageBox.Show("Please enter valid numeric coordinates.");
        return;
      }
			
			m_geometryConstruction.AddCoordinate(coord);
			// Navigation back happens only after the coordinate has been added, so the previous
			// module sees the new point.
			Flow.GoBack();
		}

		/// <summary>
		/// Handles the click for the right soft key
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void RightSoftKeyClick(object sender, EventArgs e)
		{
			Flow.GoBack();
		}

		private void CoordinateTypeComboSelectedIndexChanged(object sender, EventArgs e)
		{
			// The index order matches the order of the items added in OnLoad: 0 is geographic
			// degrees and 1 is map units.
			if(CoordinateTypeCombo.SelectedIndex == 0)
			{
				XLabel.Text = Resources.Longitude;
				YLabel.Text = Resources.Latitude;
			}
			else if(CoordinateTypeCombo.SelectedIndex == 1)
			{
				XLabel.Text = Resources.X;
				YLabel.Text = Resources.Y;
			}
			SetCoordinateText();
		}

		private void SetCoordinateText()
		{
      Coordinate coord = null;
      // A coordinate is taken only when there is a current part and a non-negative index;
      // otherwise the fallback below is used.
      if (m_geometryConstruction.CurrentPart != null)
        if (m_geometryConstruction.CurrentCoordinateIndex >= 0)
          coord = m_geometryConstruction.CurrentPart[m_geometryConstruction.CurrentCoordinateIndex];

      // An empty or missing coordinate falls back to the center of the visible map extent, so the
      // fields always start with a usable value.
      if(coord == null || coord.IsEmpty)
				coord = ProjectManager.Project.MapPage.Map.GetExtent().GetCenter();

      if (CoordinateTypeCombo.SelectedIndex == 0)
      {//convert from map coords to geog
        // The stored coordinate is in map units, so it is converted back to WGS84 before display
        // in degrees; the conversion used in LeftSoftKeyClick reverses this.
        Coordinate coordWgs84 = ProjectManager.Project.SpatialReference.ToWgs84(coord);
        XText.Text = coordWgs84.X.ToString(CultureInfo.CurrentCulture.NumberFormat);
        YText.Text = coordWgs84.Y.ToString(CultureInfo.CurrentCulture.NumberFormat);
      }
      else if (CoordinateTypeCombo.SelectedIndex == 1)
      {//just use map coords
        XText.Text = coord.X.ToString(CultureInfo.CurrentCulture.NumberFormat);
        YText.Text = coord.Y.ToString(CultureInfo.CurrentCulture.NumberFormat);
      }
		}

    public override System.Drawing.Bitmap SmallIcon
    {
      get
      {
        // Reuses the icon of the module that opened this page rather than supplying its own.
        return PreviousModule.SmallIcon;
      }
    }


  }
}
