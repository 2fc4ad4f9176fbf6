/*
 * A settings page for viewing and editing the user name, password and domain that the mobile
 * service's web client protocol sends as network credentials. OnLoad builds the three text boxes
 * inside the dynamic panel. OnActivated fills them from the current credentials. The left soft key
 * stores a new credential built from them. The boxes are null until OnLoad has run, so activation
 * depends on loading happening first.
 */
using System;
using System.Windows.Forms;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
  internal class WebServiceSettingsPage : DialogBase
  {
    // References to user interface controls
    private EsriTextBox m_userTextBox;
    private EsriTextBox m_passwordTextBox;
    private EsriTextBox m_domainTextBox;

    // Member variable to hold optional text shown on the page
    private string m_text;

    private System.ComponentModel.IContainer components;
    private FormNavigation FormNavigation;
    private DynamicPanel DynamicPanel;

    /// <summary>
    /// When this text is non-empty, OnLoad shows it as the first group label above the fields.
    /// </summary>
    public WebServiceSettingsPage(Form owner, string text)
      : base(owner)
    {
      m_text = text;

      InitializeComponent();
    }

    /// <summary>
    /// Leaves m_text null and no owner passed to the base, so the page shows no leading label.
    /// </summary>
    public WebServiceSettingsPage()
    {
      InitializeComponent();
    }

    #region Page Event Handlers

    protected override void OnLoad(EventArgs e)
    {
      // Hooks the panel to the navigation helper that InitializeComponent created.
      this.DynamicPanel.FormNavigation = this.FormNavigation;

      // Don't take focus as page from a menu item is being loaded or displayed
      this.DynamicPanel.TabStop = false;

      // Add optional form text as a group label
      if (!String.IsNullOrEmpty(m_text))
        this.DynamicPanel.AddGroupLabel(m_text);

      // Add User name option
      this.DynamicPanel.AddGroupLabel(ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties.Resources.UserName);
      m_userTextBox = new EsriTextBox();
      this.DynamicPanel.AddControl(m_userTextBox);

      // Add Password option
      this.DynamicPanel.AddGroupLabel(ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties.Resources.Password);
      m_passwordTextBox = new EsriTextBox();
      m_passwordTextBox.PasswordChar = '*';
      this.DynamicPanel.AddControl(m_passwordTextBox);

      // Add Domain option
      this.DynamicPanel.AddGroupLabel(ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties.Resources.Domain);
      m_domainTextBox = new EsriTextBox();
      this.DynamicPanel.AddControl(m_domainTextBox);

      base.OnLoad(e);
    }

    #endregion Page Event Handlers

    protected override void OnActivated(EventArgs e)
    {
      // Populate interface with current content options
      System.Net.NetworkCredential credential = ProjectManager.Project.MobileService.ServiceConnection.WebClientProtocol.Credentials as System.Net.NetworkCredential;
      // If the credentials are null or not a NetworkCredential, the boxes keep whatever text they
      // already hold.
      if (null != credential)
      {
        m_userTextBox.Text = credential.UserName;
        m_passwordTextBox.Text = credential.Password;
        m_domainTextBox.Text = credential.Domain;
      }

      base.OnActivated(e);
    }

    #region User Interface Event Handlers
        
    protected override void LeftSoftKeyClick(object sender, EventArgs e)
    {
      // Always replaces the credentials, even when every box is empty, so an empty form yields a
      // credential with empty strings rather than none.
      ProjectManager.Project.MobileService.ServiceConnection.WebClientProtocol.Credentials = new System.Net.NetworkCredential(m_userTextBox.Text, m_passwordTextBox.Text, m_domainTextBox.Text);
      base.LeftSoftKeyClick(sender, e);
    }

    #endregion User Interface Event Handlers

    #region User Interface Events

    /// <summary>
    /// Leaves the stored credentials unchanged and only runs the base handling.
    /// </summary>
    private void RightSoftKey_Click(object sender, EventArgs e)
    {
      base.RightSoftKeyClick(sender, e);
    }

    #endregion User Interface Events

    #region User Interface Properties

    public override System.Drawing.Bitmap SmallIcon
    {
      get
      {
        // The page shows the same icon as the synchronize page.
        return ProjectManager.Project.SynchronizePage.SmallIcon;
      }
    }

    #endregion User Interface Properties

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The SetChildIndex calls run in order, so DynamicPanel ends at index 0, ahead of TitlePanel.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebServiceSettingsPage));
      this.FormNavigation = new FormNavigation(this.components);
      this.DynamicPanel = new DynamicPanel();
      this.SuspendLayout();
      // 
      // RightSoftKey
      // 
      resources.ApplyResources(this.RightSoftKey, "RightSoftKey");
      this.RightSoftKey.Click += new System.EventHandler(this.RightSoftKey_Click);
      // 
      // LeftSoftKey
      // 
      resources.ApplyResources(this.LeftSoftKey, "LeftSoftKey");
      // 
      // TitlePanel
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
      // WebServiceSettingsPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.DynamicPanel);
      this.Name = "WebServiceSettingsPage";
      this.Controls.SetChildIndex(this.TitlePanel, 0);
      this.Controls.SetChildIndex(this.DynamicPanel, 0);
      this.ResumeLayout(false);
    }
  }
}
