/*
 * Collects a user name and password and stores them as the token credential on the current
 * project's mobile service connection. The text boxes are created in OnLoad and filled from any
 * existing credential each time the form is activated. The left soft key saves a new credential
 * built from their contents before the base handler runs. The right soft key goes straight to the
 * base handler, so nothing is saved.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ESRI.ArcGIS.Mobile.ApplicationLibrary;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;
using ESRI.ArcGIS.Mobile.CatalogServices;


namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor 
{
	class TokenSecuritySettingsPage :DialogBase 
	{		
		private FormNavigation FormNavigation;
		private DynamicPanel DynamicPanel;
				
		private EsriTextBox m_userTextBox;
		private EsriTextBox m_passwordTextBox;
		private string m_text;

		private System.ComponentModel.IContainer components = null;

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null) 
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TokenSecuritySettingsPage));

			this.FormNavigation = new FormNavigation(this.components);
			this.DynamicPanel = new DynamicPanel();
			this.SuspendLayout();
			// 
			// RightSoftKey
			// 
			this.RightSoftKey.Click += new System.EventHandler(this.RightSoftKey_Click);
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
			// TokenSecuritySettingsPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.DynamicPanel);
			this.Name = "TokenSecuritySettingsPage";
			this.Controls.SetChildIndex(this.TitlePanel, 0);
			this.Controls.SetChildIndex(this.DynamicPanel, 0);
			this.ResumeLayout(false);
		}

		public TokenSecuritySettingsPage(Form owner, string text):base(owner)
		{
			m_text = text;
			InitializeComponent();
		}

		public TokenSecuritySettingsPage()
		{
			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			DynamicPanel.FormNavigation = FormNavigation;
			DynamicPanel.TabStop = false;
			
			// The caption passed to the constructor is shown above the fields only when it is
			// non-empty; the parameterless constructor never sets it.
			if (!string.IsNullOrEmpty(m_text))
			{
				DynamicPanel.AddGroupLabel(m_text);
			}

			DynamicPanel.AddGroupLabel(Resources.UserName);

			m_userTextBox =  new EsriTextBox();
			DynamicPanel.AddControl(m_userTextBox);

			DynamicPanel.AddGroupLabel(Resources.Password);

			m_passwordTextBox = new EsriTextBox();
			m_passwordTextBox.PasswordChar = '*';

			DynamicPanel.AddControl(m_passwordTextBox);

			base.OnLoad(e);
		}

		protected override void OnActivated(EventArgs e)
		{
			// Relies on OnLoad having already created the text boxes; when no credential exists,
			// the fields keep their current text.
			TokenCredential tokenCredential = ProjectManager.Project.MobileService.ServiceConnection.TokenCredential;

			if (tokenCredential != null)
			{
				m_userTextBox.Text = tokenCredential.UserName;
				m_passwordTextBox.Text = tokenCredential.Password;
			}
			
			base.OnActivated(e);
		}

		protected override void LeftSoftKeyClick(object sender, EventArgs e)
		{
			// A new credential replaces the old one even when both fields are empty.
			ProjectManager.Project.MobileService.ServiceConnection.TokenCredential = new TokenCredential(m_userTextBox.Text,m_passwordTextBox.Text);
			base.LeftSoftKeyClick(sender, e);
		}

		private void RightSoftKey_Click(object sender, EventArgs e)
		{
			base.RightSoftKeyClick(sender,e);
		}

		public override Bitmap SmallIcon
		{
			get
			{
				return ProjectManager.Project.SynchronizePage.SmallIcon;
			}
		}
	}
}
