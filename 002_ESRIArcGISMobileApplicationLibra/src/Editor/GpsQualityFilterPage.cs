/*
 * Lets the user edit a feature layer's current GPS quality filter: the maximum PDOP and the
 * required fix type. The constructor fetches the layer's current and default filter objects by
 * layer name. OnLoad fills the controls from the current filter and enables editing only when its
 * AllowOverride is true. The left soft key writes the control values straight into that filter
 * object and navigates back. The right soft key navigates back without writing. Restore Defaults
 * changes only the controls, so defaults take effect only if the user then presses the left soft
 * key.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.ComponentModel;

using ESRI.ArcGIS.Mobile.MobileServices;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    /// <summary>
    /// A page that is used for updating the <see cref="GpsQualityFilter"/> values.
    /// </summary>
    internal class GpsQualityFilterPage : PageBase
    {
        private GpsQualityFilter m_gpsQualityFilter = null;
        private GpsQualityFilter m_defaultQualityFilter = null;

        private IContainer components;
        private Label PdopLabel;
        private EsriTextBox PdopText;
        private EsriComboBox FixTypeCombo;
        private Label FixTypeLabel;
        private Button RestoreDefaultsButton;
        private FormNavigation FormNavigation;

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GpsQualityFilterPage"/> class with the specified instance of <see cref="FeatureLayer"/> type.
        /// </summary>
        /// <param name="featureLayer"></param>
        public GpsQualityFilterPage(FeatureLayer featureLayer)
        {
            InitializeComponent();
            PdopText.Mode = EsriTextBoxMode.Numeric;

            if (featureLayer == null)
            {
                throw new ArgumentNullException("featureLayer");
            }
            // Both filters come from the same FeatureLayerInfoCollection entry, indexed by the
            // layer's name. Edits made on this page change this object directly; no separate save
            // step exists here.
            m_gpsQualityFilter = ProjectManager.Project.MobileServiceInfo.FeatureLayerInfoCollection[featureLayer.Name].CurrentGpsQualityFilter;
            m_defaultQualityFilter = ProjectManager.Project.MobileServiceInfo.FeatureLayerInfoCollection[featureLayer.Name].DefaultGpsQualityFilter;
        }

        #endregion  // constructors

        #region PageBase members

        protected override void OnLoad(EventArgs e)
        {
            LocalizableEnumMemberCollection<ESRI.ArcGIS.Mobile.Gps.GpsFixStatus> fixTypes =
                new LocalizableEnumMemberCollection<ESRI.ArcGIS.Mobile.Gps.GpsFixStatus>();
            // These three statuses are taken out of the list, so the user cannot choose them.
            fixTypes.Remove( ESRI.ArcGIS.Mobile.Gps.GpsFixStatus.Unknown );
            fixTypes.Remove( ESRI.ArcGIS.Mobile.Gps.GpsFixStatus.StaticGPS );
            fixTypes.Remove( ESRI.ArcGIS.Mobile.Gps.GpsFixStatus.NoFix );

            FixTypeCombo.DataSource = fixTypes;
            FixTypeCombo.DisplayMember = "Value";
            FixTypeCombo.ValueMember = "Key";
            FixTypeCombo.SelectedValue = m_gpsQualityFilter.FixStatus;

            // Use the same flag used for Allowing position overrides  here too
            this.PdopText.Enabled = m_gpsQualityFilter.AllowOverride;
            this.FixTypeCombo.Enabled = m_gpsQualityFilter.AllowOverride;
            this.RestoreDefaultsButton.Visible = m_gpsQualityFilter.AllowOverride;
            this.RightSoftKey.Enabled = m_gpsQualityFilter.AllowOverride;

            // Formatted with the current culture so the numeric box reads back the same decimal
            // separator.
            PdopText.Text = m_gpsQualityFilter.MaximumPdop.ToString(System.Globalization.CultureInfo.CurrentCulture.NumberFormat);

            base.OnLoad(e);
        }

        protected override void LeftSoftKeyClick(object sender, EventArgs e)
        {
            // Values are written back only when overriding is allowed, matching the disabled
            // controls set up in OnLoad. A null combo selection leaves FixStatus unchanged.
            if (m_gpsQualityFilter.AllowOverride)
            {
                m_gpsQualityFilter.MaximumPdop = PdopText.DoubleValue;
                if (FixTypeCombo.SelectedValue != null)
                    m_gpsQualityFilter.FixStatus = (ESRI.ArcGIS.Mobile.Gps.GpsFixStatus)FixTypeCombo.SelectedValue;
            }
            Flow.GoBack();
        }

        /// <summary>
        /// Wired in InitializeComponent; any edits in the controls are discarded.
        /// </summary>
        private void RightSoftKeyClick(object sender, EventArgs e)
        {
            Flow.GoBack();
        }

        void RestoreDefaultsButton_Click(object sender, EventArgs e)
        {
            // Uses the current culture, like OnLoad, so the numeric box parses the text back with
            // the same decimal separator.
            PdopText.Text = m_defaultQualityFilter.MaximumPdop.ToString(System.Globalization.CultureInfo.CurrentCulture.NumberFormat);
            FixTypeCombo.SelectedValue = m_defaultQualityFilter.FixStatus;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // components owns FormNavigation, which was created with it in InitializeComponent.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each SetChildIndex call with 0 moves that control to the front of Controls, so the last
        /// call leaves RestoreDefaultsButton frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(GpsQualityFilterPage));
            this.PdopLabel = new Label();
            this.PdopText = new EsriTextBox();
            this.FixTypeCombo = new EsriComboBox();
            this.FixTypeLabel = new Label();
            this.RestoreDefaultsButton = new Button();
            this.FormNavigation = new FormNavigation(this.components);
            this.SuspendLayout();
            // 
            // RightSoftKey
            // 
            resources.ApplyResources(this.RightSoftKey, "RightSoftKey");
            this.RightSoftKey.Click += new EventHandler(this.RightSoftKeyClick);
            // 
            // LeftSoftKey
            // 
            resources.ApplyResources(this.LeftSoftKey, "LeftSoftKey");
            // 
            // TopPanel
            // 
            resources.ApplyResources(this.TitlePanel, "TopPanel");
            // 
            // PdopLabel
            // 
            resources.ApplyResources(this.PdopLabel, "PdopLabel");
            this.PdopLabel.Name = "PdopLabel";
            // 
            // PdopText
            // 
            resources.ApplyResources(this.PdopText, "PdopText");
            this.PdopText.Name = "PdopText";
            // 
            // FixTypeCombo
            // 
            resources.ApplyResources(this.FixTypeCombo, "FixTypeCombo");
            this.FixTypeCombo.Name = "FixTypeCombo";
            // 
            // FixTypeLabel
            // 
            resources.ApplyResources(this.FixTypeLabel, "FixTypeLabel");
            this.FixTypeLabel.Name = "FixTypeLabel";
            // 
            // RestoreDefaultsButton
            // 
            resources.ApplyResources(this.RestoreDefaultsButton, "RestoreDefaultsButton");
            this.RestoreDefaultsButton.Name = "RestoreDefaultsButton";
            this.RestoreDefaultsButton.Click += new EventHandler(this.RestoreDefaultsButton_Click);
            // 
            // FormNavigation
            // 
            this.FormNavigation.Form = this;
            // 
            // GpsQualityFilterPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.RestoreDefaultsButton);
            this.Controls.Add(this.FixTypeCombo);
            this.Controls.Add(this.PdopText);
            this.Controls.Add(this.FixTypeLabel);
            this.Controls.Add(this.PdopLabel);
            this.Name = "GpsQualityFilterPage";
            this.Controls.SetChildIndex(this.PdopLabel, 0);
            this.Controls.SetChildIndex(this.FixTypeLabel, 0);
            this.Controls.SetChildIndex(this.PdopText, 0);
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(this.FixTypeCombo, 0);
            this.Controls.SetChildIndex(this.RestoreDefaultsButton, 0);
            this.ResumeLayout(false);
        }
    }
}
