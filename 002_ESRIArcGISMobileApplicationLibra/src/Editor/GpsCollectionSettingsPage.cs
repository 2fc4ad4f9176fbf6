/*
 * A list page shows two entries, a quality filter and an averaging setting, for the feature layer
 * passed to the constructor. OnLoad builds both items before base.OnLoad, so the inherited
 * select-first has an item to select. Activating an entry compares the selected item by reference
 * with the two stored items and moves forward to the matching settings page for the same layer.
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;
using ESRI.ArcGIS.Mobile.MobileServices;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    /// <summary>
    /// Contains other feature collection settings.
    /// </summary>
    /// <exclude/>
    internal class GpsCollectionSettingsPage : ListViewPage
    {
        /// <summary>
        /// Designer container; Dispose releases it only when it is not null.
        /// </summary>
        System.ComponentModel.IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer generated code


        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GpsCollectionSettingsPage));
            SuspendLayout();
            // 
            // ListView
            // 
            resources.ApplyResources(ListView, "ListView");
            // 
            // TopPanel
            // 
            resources.ApplyResources(this.TitlePanel, "TopPanel");
            // 
            // GpsCollectionSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Name = "GpsCollectionSettingsPage";
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(ListView, 0);
            this.ResumeLayout(false);

        }
        #endregion
        #region Class Data
        /// <summary>
        /// These are kept so OnItemActivated can identify the selected entry by reference.
        /// </summary>
        EsriListViewItem m_qualityFilter;
        EsriListViewItem m_averagingSettings;
        FeatureLayer m_featureLayer;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new instance of a GpsCollectionSettingsPage.
        /// </summary>
        /// <param name="featureLayer">The <see cref="FeatureLayer"/> to display.</param>
        public GpsCollectionSettingsPage(FeatureLayer featureLayer)
        {
            InitializeComponent();
            // The check runs after InitializeComponent, so designer setup has already happened
            // when the exception is thrown.
            if (featureLayer == null)
            {
                throw new ArgumentNullException("featureLayer");
            }
            m_featureLayer = featureLayer;
        }
        #endregion

        #region Page Implementation
        protected override void OnLoad(EventArgs e)
        {
            m_qualityFilter = new EsriListViewItem();
            m_qualityFilter.Text = Resources.QualityFilter;
            m_qualityFilter.SecondaryStrings.Add(Resources.GpsQualityFilterSettings);
            this.Items.Add(m_qualityFilter);

            m_averagingSettings = new EsriListViewItem();
            m_averagingSettings.Text = Resources.Averaging;
            m_averagingSettings.SecondaryStrings.Add(Resources.GpsAveragingSettings);
            this.Items.Add(m_averagingSettings);
            // ListViewPage.OnLoad focuses the list and selects its first item, so the items must
            // exist before this call.
            base.OnLoad(e);
        }

        #endregion
        #region ListView Methods
        protected override void OnItemActivated(EventArgs e)
        {
            if (this.SelectedItem == m_averagingSettings)
            {
                // Each activation creates a new settings page for the stored layer.
                Flow.GoForward(new GpsAveragingSettingsPage(m_featureLayer));
            }
            else if (this.SelectedItem == m_qualityFilter)
            {
                Flow.GoForward(new GpsQualityFilterPage(m_featureLayer));
            }
            // After navigation, the base raises ItemActivated for any subscribers.
            base.OnItemActivated(e);
        }
        #endregion
    }

}
