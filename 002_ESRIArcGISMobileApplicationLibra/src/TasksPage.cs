/*
 * Shows the open project's tasks as a list, binding each ITask's name, description and small icon.
 * On load, every task is given the project home page as its previous module and restores its saved
 * state, and the list is bound to the task collection. Activating a task navigates forward to it.
 * Closing the page saves every task's state. The right soft key menu opens the project chooser,
 * the about page or exits. The left soft key either returns to the home page or, when this page is
 * the home page, goes to the map page. A small generic MenuItem subclass carries an attached
 * object of any type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
  /// <summary>
  /// Represents a tasks module
  /// </summary>
  public class TasksPage : PageBase
  {
    #region Private Members

    /// <summary>
    /// menuItem
    /// </summary>
    private System.Windows.Forms.MenuItem ExitMenuItem;
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// The List view containing the tasks
    /// </summary>
    private EsriListView ListView;
    private System.Windows.Forms.MenuItem AboutMenuItem;
    private System.Windows.Forms.MenuItem OpenProjectMenuItem;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TasksPage));
      this.ListView = new ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriListView();
      this.ExitMenuItem = new System.Windows.Forms.MenuItem();
      this.AboutMenuItem = new System.Windows.Forms.MenuItem();
      this.OpenProjectMenuItem = new System.Windows.Forms.MenuItem();
      this.SuspendLayout();
      // 
      // RightSoftKey
      // 
      this.RightSoftKey.MenuItems.Add(this.OpenProjectMenuItem);
      this.RightSoftKey.MenuItems.Add(this.AboutMenuItem);
      this.RightSoftKey.MenuItems.Add(this.ExitMenuItem);
      resources.ApplyResources(this.RightSoftKey, "RightSoftKey");
      // 
      // LeftSoftKey
      // 
      resources.ApplyResources(this.LeftSoftKey, "LeftSoftKey");
      // 
      // TopPanel
      // 
      resources.ApplyResources(this.TitlePanel, "TopPanel");
      // 
      // ListView
      // 
      this.ListView.BackgroundImage = null;
      resources.ApplyResources(this.ListView, "ListView");
      this.ListView.Name = "ListView";
      this.ListView.SecondaryFont = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
      this.ListView.VerticalSpace = 3;
      this.ListView.ItemActivated += new System.EventHandler(this.ListViewItemActivated);
      // 
      // ExitMenuItem
      // 
      resources.ApplyResources(this.ExitMenuItem, "ExitMenuItem");
      this.ExitMenuItem.Click += new System.EventHandler(this.ExitMenuItem_Click);
      // 
      // AboutMenuItem
      // 
      resources.ApplyResources(this.AboutMenuItem, "AboutMenuItem");
      this.AboutMenuItem.Click += new System.EventHandler(this.AboutMenuItem_Click);
      // 
      // OpenProjectMenuItem
      // 
      resources.ApplyResources(this.OpenProjectMenuItem, "OpenProjectMenuItem");
      this.OpenProjectMenuItem.Click += new System.EventHandler(this.OpenProjectMenuItemClick);
      // 
      // this
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.ListView);
      this.Name = "TasksPage";
      this.Controls.SetChildIndex(this.TitlePanel, 0);
      this.Controls.SetChildIndex(this.ListView, 0);
      this.ResumeLayout(false);
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Constructor for TasksPage
    /// </summary>
    public TasksPage()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      // These are property names read from each bound item, so every task type must expose
      // TaskName, Description and SmallIcon.
      ListView.DisplayMember = "TaskName";
      ListView.SecondaryDisplayMembers.Add("Description");
      ListView.ImageDisplayMember = "SmallIcon";
      ListView.HighlightImageDisplayMember = "SmallIcon";
     
      ListView.BackgroundImage = ApplicationManager.BackgroundImage;

    }

    protected override void OnLoad(EventArgs e)
    {
      LoadTasks();
      ListView.Focus();
      // Focus comes first so that the selected first item is highlighted and ready for keyboard
      // activation.
      ListView.SelectFirstItem();
      base.OnLoad(e);
    }

    /// <summary>
    /// Performs the actual loading of the tasks
    /// </summary>
    private void LoadTasks()
    {
      foreach (ITask task in ProjectManager.Project.Tasks)
      {
        // Setting the previous module before LoadState means a task restoring its state already
        // knows where to navigate back to.
        task.PreviousModule = ProjectManager.Project.HomePage;
        task.LoadState();
      }
      // The list is bound only after all tasks have loaded their state, so the first display
      // reflects restored values.
      ListView.DataSource = ProjectManager.Project.Tasks;
    }

    /// <summary>
    /// Handles the ItemActivated event of the list view
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ListViewItemActivated(object sender, EventArgs e)
    {
      // SelectedItem is cast with as, so no selection or a non-task item simply does nothing.
      ITask task = ListView.SelectedItem as ITask;
      if (task == null)
        return;
      Flow.GoForward(task);
    }

    /// <summary>
    /// When the exit menu is clicked, cleanup and exit/close application
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ExitMenuItem_Click(object sender, EventArgs e)
    {
      ApplicationManager.ExitApplication();
    }

    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
      // The finally block restores the cursor and still runs base.OnClosing if any task's
      // SaveState throws.
      try
      {
        Cursor.Current = Cursors.WaitCursor;
        foreach (ITask task in ProjectManager.Project.Tasks)
        {
          task.SaveState();
        }
      }
      finally
      {
        Cursor.Current = Cursors.Default;
        base.OnClosing(e);
      }
    }

    private void AboutMenuItem_Click(object sender, EventArgs e)
    {
      AboutPage page = new AboutPage();
      Flow.GoForward(page);

    }

    protected override void LeftSoftKeyClick(object sender, EventArgs e)
    {
      // When another page is the project's home page, this key returns there; only on the home
      // page itself does it open the map.
      if (ProjectManager.Project.HomePage != this)
      {
        Flow.GoHome();
        return;
      }

      Flow.GoForward(ProjectManager.Project.MapPage);
    }

    private void OpenProjectMenuItemClick(object sender, EventArgs e)
    {
      Flow.GoForward(ApplicationManager.ChooseProjectPage);
    }

    public override Bitmap SmallIcon
    {
      get
      {
        return ApplicationManager.GetResourceIcon("Tasks", IconSize.Small);
      }
    }

    public override Bitmap LargeIcon
    {
      get
      {
        return ApplicationManager.GetResourceIcon("Tasks", IconSize.Large);
      }
    }
    #endregion


  }

  /// <summary>
  /// Keeps a typed object with a menu entry so a click handler can retrieve it from AttachedObject;
  /// either constructor may be used, and the value can be replaced later.
  /// </summary>
  [DesignerCategory("code")]
  internal sealed class MenuItem<T> : System.Windows.Forms.MenuItem
  {
    private T m_attachedObject;
    public MenuItem(){}
    public MenuItem(T attachedObject)
    {
      m_attachedObject = attachedObject;
    }

    public T AttachedObject
    {
      get { return m_attachedObject;}
      set { m_attachedObject = value;}
    }

  }

}
