/*
 * Shows a feature's attributes read-only as a column of label pairs: a group label holding the
 * field alias, followed by the value. The list is rebuilt from a FeatureDataReader each time the
 * page is activated. A value containing a phone number in the form "(555) 123-4567" becomes a link
 * that dials the whole value through the Windows Mobile Phone API. The right soft key opens the
 * feature in EditAttributesPage unless the caller or the layer disallows editing.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsMobile.Telephony;
using ESRI.ArcGIS.Mobile.MobileServices;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    internal class ViewAttributesPage : PageBase
    {
        private Feature m_feature;
        private FeatureLayerInfo m_featureLayerInfo;
        private System.ComponentModel.IContainer components;
        private FormNavigation FormNavigation;
        private DynamicPanel DynamicPanel;

        #region Constructors
        public ViewAttributesPage(Feature feature, bool allowEditMenuItem)
        {
            if (feature == null)
                throw new ArgumentNullException("feature");

            m_feature = feature;
            // The layer's configuration is looked up by the feature layer's name.
            m_featureLayerInfo = ProjectManager.Project.MobileServiceInfo.FeatureLayerInfoCollection[m_feature.FeatureLayer.Name];

            InitializeComponent();
            this.DynamicPanel.TabStop = true;
            // Editing is offered only when both the caller and the layer allow it; otherwise the
            // key shows no text and is disabled.
            if (allowEditMenuItem == false || feature.FeatureLayer.AllowModify == false)
            {
                RightSoftKey.Text = String.Empty;
                RightSoftKey.Enabled = false;
            }
        }
        #endregion

        #region Overrides

        public override void ActivateModule()
        {
            // Clearing and rebuilding on every activation makes the page show current values after
            // returning from the edit page.
            CreateListItems();
            this.DynamicPanel.Focus();
            base.ActivateModule();
        }
        #endregion

        #region Implementation

        private void CreateListItems()
        {
            this.DynamicPanel.ClearDynamicControls();

            // When view mode lists fields, only those are shown, in that order and under their
            // aliases; otherwise every reader column is shown under its own name.
            if (m_featureLayerInfo.ViewMode.Fields.Count > 0)
            {
                FeatureDataReader fdr = m_feature.GetDataReader();
                fdr.ReadFirst();

                DataColumn dataColumn;
                foreach (FieldInfo fieldInfo in m_featureLayerInfo.ViewMode.Fields)
                {
                    dataColumn = m_feature.FeatureLayer.Columns[fieldInfo.Name];
                    // Fields configured for view mode that the layer has no column for are
                    // skipped.
                    if (dataColumn != null)
                        CreateListItem(fdr, fieldInfo.Name, m_featureLayerInfo.GetAlias(fieldInfo.Name));
                }
                fdr.Close();
                fdr.Dispose();
                fdr = null;
            }
            else
            {
                FeatureDataReader fdr = m_feature.GetDataReader();
                fdr.ReadFirst();
                {
                    int i;
                    string name;
                    for (i = 0; i < fdr.FieldCount; i++)
                    {
                        name = fdr.GetName(i);
                        CreateListItem(fdr, name, name);
                    }
                    fdr.Close();
                    fdr.Dispose();
                    fdr = null;
                }
            }
        }

        private void CreateListItem(FeatureDataReader fdr, string name, string alias)
        {
            // Geometry, feature id and global id columns are never shown, whichever path lists
            // them.
            int ordinal = fdr.GetOrdinal(name);

            if (ordinal == fdr.GeometryColumnIndex)
                return;
            if (ordinal == fdr.FidColumnIndex)
                return;
            if (ordinal == fdr.GlobalIdColumnIndex)
                return;

            // The pattern is not anchored, so a number anywhere in the value matches: "Office
            // (555) 123-4567" becomes a link, while "555-123-4567" stays plain text.
            System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex(@"\([0-9]{3}\)\s*[0-9]{3}-[0-9]{4}");

            string value = Feature.GetValueConsiderDomain(fdr, ordinal);

            this.DynamicPanel.AddGroupLabel(alias);
            System.Text.RegularExpressions.Match m = null;
            // Null or empty values are never matched and go through AddLabel.
            if (!String.IsNullOrEmpty(value))
                m = pattern.Match(value);

            if (m != null && m != System.Text.RegularExpressions.Match.Empty)
            {
                LinkLabel label = new LinkLabel();
                label.Click += new EventHandler(PhoneNumberClick);
                label.Text = value;
                this.DynamicPanel.AddControl(label);
            }
            else
            {
                this.DynamicPanel.AddLabel(value);
            }
        }

        private void PhoneNumberClick(object sender, EventArgs e)
        {
            LinkLabel lable = (LinkLabel)sender;
            Phone wmPhone = new Phone();
            // The link's full text is dialed, including any words around the number.
            wmPhone.Talk(lable.Text);
        }

        #endregion

        private void RightSoftKey_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                EditAttributesPage page = new EditAttributesPage(m_feature, EditAttributesPage.EditMode.Edit);
                // This page's PreviousModule is passed along with the new edit page to
                // Flow.GoForward.
                Flow.GoForward(page, PreviousModule);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        public override Bitmap SmallIcon
        {
            get
            {
                // Shows the icon of the module that opened this page.
                return PreviousModule.SmallIcon;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewAttributesPage));
            this.FormNavigation = new FormNavigation(components);
            this.DynamicPanel = new ESRI.ArcGIS.Mobile.ApplicationLibrary.DynamicPanel();
            this.SuspendLayout();
            // 
            // RightSoftKey
            // 
            resources.ApplyResources(RightSoftKey, "RightSoftKey");
            RightSoftKey.Click += new System.EventHandler(this.RightSoftKey_Click);
            // 
            // TopPanel
            // 
            resources.ApplyResources(this.TitlePanel, "TopPanel");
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
            // ViewAttributesPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.DynamicPanel);
            this.Name = "ViewAttributesPage";
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(this.DynamicPanel, 0);
            this.ResumeLayout(false);

        }
    }
}
