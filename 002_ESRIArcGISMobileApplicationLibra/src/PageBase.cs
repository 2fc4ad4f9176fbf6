using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile;
using System.ComponentModel;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;
using System.Resources;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
  /// <summary>
  /// The page base class for all pages.
  /// </summary>
  public class PageBase : Form, IModule
  {
    #region Working With Auto-Generated Workflow

    /// <summary>
    /// Defaults to true, so closing any page ends the application unless a caller passes false to
    /// Close(bool) or sets ExitAppOnClose.
    /// </summary>
    private bool m_workFlowDisposable = true;
    private bool m_exitAppOnClose = true;
    private System.ComponentModel.IContainer components;
    protected System.Windows.Forms.MenuItem RightSoftKey;
    protected System.Windows.Forms.MenuItem LeftSoftKey;
    protected System.Windows.Forms.MainMenu SoftKeyMenu;
    protected TitlePanel TitlePanel;
    private IModule m_previousModule;
    private MenuItem m_emptyLeftMenuItem;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null) components.Dispose();
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageBase));
        this.SoftKeyMenu = new System.Windows.Forms.MainMenu();
        this.LeftSoftKey = new System.Windows.Forms.MenuItem();
        this.RightSoftKey = new System.Windows.Forms.MenuItem();
        this.TitlePanel = new ESRI.ArcGIS.Mobile.ApplicationLibrary.TitlePanel();
        this.SuspendLayout();
        // 
        // SoftKeyMenu
        // 
        this.SoftKeyMenu.MenuItems.Add(this.LeftSoftKey);
        this.SoftKeyMenu.MenuItems.Add(this.RightSoftKey);
        // 
        // LeftSoftKey
        // 
        resources.ApplyResources(this.LeftSoftKey, "LeftSoftKey");
        this.LeftSoftKey.Click += new System.EventHandler(this.LeftSoftKeyClick);
        // 
        // RightSoftKey
        // 
        resources.ApplyResources(this.RightSoftKey, "RightSoftKey");
        // 
        // TitlePanel
        // 
        this.TitlePanel.BackColor = System.Drawing.SystemColors.Control;
        resources.ApplyResources(this.TitlePanel, "TitlePanel");
        this.TitlePanel.Name = "TitlePanel";
        this.TitlePanel.TabStop = false;
        this.TitlePanel.Text = null;
        // 
        // PageBase
        // 
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
        resources.ApplyResources(this, "$this");
        this.ControlBox = false;
        this.Controls.Add(this.TitlePanel);
        this.Menu = this.SoftKeyMenu;
        this.Name = "PageBase";
        this.ResumeLayout(false);

    }

    #endregion

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="PageBase"/> class.
    /// </summary>
    public PageBase()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      // create the empty menu item
      this.m_emptyLeftMenuItem = new MenuItem();
      // A disabled empty item takes the left soft-key slot so the slot stays filled while the real
      // item is hidden.
      this.m_emptyLeftMenuItem.Text = string.Empty;
      this.m_emptyLeftMenuItem.Enabled = false;
    }

    #region Overriden Methods
    /// <summary>
    /// Raises the <see cref="E:Load"/> event.
    /// </summary>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    protected override void OnLoad(EventArgs e)
    {
      // base.OnLoad sits in finally so the Load event is raised even on the design-mode early
      // return.
      try
      {
        if (Site != null && Site.DesignMode) return;
      }
      finally
      {
        base.OnLoad(e);
      }
    }
    #endregion

    #region Base Module Implementation

    public virtual void ActivateModule()
    {
        Cursor.Current = Cursors.Default;
    }
    
    public virtual void DeactivateModule()
    {
    }
    
    protected virtual void LeftSoftKeyClick(object sender, EventArgs e)
    {
      Flow.GoBack();
    }
    
    public virtual System.Drawing.Bitmap SmallIcon
    {
      get { return null; }
    }

    public virtual System.Drawing.Bitmap LargeIcon
    {
      get { return null; }
    }

    public virtual ESRI.ArcGIS.Mobile.ApplicationLibrary.IModule PreviousModule
    {
      get { return m_previousModule; }
      set { m_previousModule = value; }
    }

    /// <summary>
    /// Hides the left menu item
    /// </summary>
    protected void HideLeftMenuItem()
    {
      // Both methods assume the left soft key is at index 0 of the main menu, as
      // InitializeComponent adds it first.
      System.Collections.IList subMenus = this.SoftKeyMenu.MenuItems;
      subMenus.RemoveAt(0);
      subMenus.Insert(0, this.m_emptyLeftMenuItem);
    }

    /// <summary>
    /// Shows the left menu item.
    /// </summary>
    protected void ShowLeftMenuItem()
    {
      System.Collections.IList subMenus = this.SoftKeyMenu.MenuItems;
      subMenus.RemoveAt(0);
      subMenus.Insert(0, this.LeftSoftKey);
    }

    /// <summary>
    /// Gets or sets a value indicating whether this page is disposable.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if work flow disposable; otherwise, <c>false</c>.
    /// </value>
    public bool WorkFlowDisposable
    {
      get { return m_workFlowDisposable; }
      set { m_workFlowDisposable = value; }
    }

    /// <summary>
    /// Gets or sets a value determining whether the application terminates when the page closes.
    /// </summary>
    protected bool ExitAppOnClose
    {
      get
      {
        return m_exitAppOnClose;
      }
      set
      {
        m_exitAppOnClose = value;
      }
    }

    /// <summary>
    /// Closes the view.
    /// </summary>
    /// <param name="exitAppOnClose">if set to <c>true</c>, the application will end when the page closes.</param>
    public void Close(bool exitAppOnClose)
    {
      this.m_exitAppOnClose = exitAppOnClose;
      this.Close();
    }
    /// <summary>
    /// The base handler runs first so Closed subscribers see the page closing before the
    /// application may exit.
    /// </summary>
    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed(e);
      if (this.m_exitAppOnClose) ApplicationManager.ExitApplication();
    }
    #endregion

    #region IModule members
    void IModule.Hide()
    {
      this.Hide();
    }
    void IModule.Show()
    {
      this.Show();
    }
    #endregion
  }
}
