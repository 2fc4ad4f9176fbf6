using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;
using ESRI.ArcGIS.Mobile.MobileServices;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    /// <summary>
    /// First step of the synchronize task's Get Data: the user checks the layers whose features are
    /// downloaded. The right soft key keeps the choice in the task's GetDataSettings and goes on to
    /// the choice of the area (RefreshAreaMenuPage), which starts the download.
    /// </summary>
    [DesignerCategory("code")]
    internal class GetDataLayersPage : PageBase
    {
        private readonly DynamicPanel m_dynamicPanel;
        private readonly FormNavigation m_formNavigation;
        private readonly List<KeyValuePair<EsriCheckBox, string>> m_layerCheckBoxes = new List<KeyValuePair<EsriCheckBox, string>>();

        public GetDataLayersPage()
        {
            TitlePanel.Text = Resources.ChooseLayersForGettingData;
            LeftSoftKey.Text = Resources.Back;
            RightSoftKey.Text = Resources.Next;
            RightSoftKey.Click += new EventHandler(RightSoftKeyClick);

            m_formNavigation = new FormNavigation();
            m_dynamicPanel = new DynamicPanel();
            m_dynamicPanel.Name = "DynamicPanel";
            m_dynamicPanel.Dock = DockStyle.Fill;
            m_dynamicPanel.FormNavigation = m_formNavigation;
            m_dynamicPanel.TabStop = false;
            Controls.Add(m_dynamicPanel);
            Controls.SetChildIndex(m_dynamicPanel, 0);
            m_formNavigation.Form = this;
        }

        protected override void OnLoad(EventArgs e)
        {
            // A layer is checked when the settings name it; with no layers named yet, every layer
            // is checked.
            List<string> chosen = ProjectManager.Project.SynchronizePage.GetDataSettings.LayerNames;
            foreach (FeatureLayer layer in ProjectManager.Project.EnumerateFeatureLayers())
            {
                EsriCheckBox checkBox = new EsriCheckBox();
                checkBox.Text = layer.Name;
                checkBox.Checked = chosen.Count == 0 || chosen.Contains(layer.Name);
                m_dynamicPanel.AddControl(checkBox);
                m_layerCheckBoxes.Add(new KeyValuePair<EsriCheckBox, string>(checkBox, layer.Name));
            }
            if (m_layerCheckBoxes.Count > 0)
                m_layerCheckBoxes[0].Key.Focus();

            base.OnLoad(e);
        }

        /// <summary>Keeps the checked layers in the synchronize task's settings.</summary>
        internal void SaveLayerChoice()
        {
            List<string> chosen = ProjectManager.Project.SynchronizePage.GetDataSettings.LayerNames;
            chosen.Clear();
            foreach (KeyValuePair<EsriCheckBox, string> pair in m_layerCheckBoxes)
            {
                if (pair.Key.Checked)
                    chosen.Add(pair.Value);
            }
        }

        private void RightSoftKeyClick(object sender, EventArgs e)
        {
            SaveLayerChoice();
            Flow.GoForward(new RefreshAreaMenuPage());
        }

        public override Bitmap SmallIcon
        {
            get { return ProjectManager.Project.SynchronizePage.SmallIcon; }
        }
    }
}
