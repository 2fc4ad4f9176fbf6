/*
 * Keeps a work list of map features and shows it in a list view that the user can sort, filter,
 * browse on the map, edit or delete. Features are stored in a FeatureCollection, and a
 * BindingListView wraps that collection as the list view's data source; sorting and filtering only
 * set Sort and Filter strings on the list view's BindingSource, so the collection itself keeps
 * every feature. LoadState reads the saved collection from an XML settings file, then builds a
 * BrowseFeatureLayer over the same view and registers it with the map page, and the selected index
 * is mirrored both ways between the list and that layer. SaveState writes the collection back to
 * the file. ReadXml and WriteXml carry only the task name and description.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.MobileServices;
using System.IO;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Drawing;
using System.Text;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;
using System.ComponentModel;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
  /// <summary>
  /// A page that displays a collection of <see cref="Feature"/> objects as a list of feature names.
  /// </summary>
  public class FeatureListPage : PageBase, ITask
  {
    /// <summary>
    /// The sorted and filtered view over m_featureCollection; its Count is the number of rows that
    /// pass the current filter, not the size of the collection.
    /// </summary>
    private BindingListView<Feature> m_bindingListView;
    private FeatureCollection m_featureCollection;
    /// <summary>
    /// Cached settings file path, filled on first use by the FileName property.
    /// </summary>
    private string m_fileName;
    private BrowseFeatureLayer m_browseFeatureLayer;
    private BrowseMapModule m_browseMapModule;
    /// <summary>
    /// Name, edit-state and layer filter fragments; each is empty or null when that filter is off,
    /// and ApplyFilter joins the non-empty ones with AND.
    /// </summary>
    private string m_nameFilter;
    private string m_editStateFilter;
    /// <summary>
    /// The two chooser pages are created on first use and then kept, so their selections persist
    /// between openings.
    /// </summary>
    private ChooseEditStatesPage m_chooseEditStatesPage;
    private string m_layerFilter;
    private ChooseLayersPage m_chooseLayersPage;

    private string m_taskName;
    private string m_description;

    private System.ComponentModel.IContainer components;
    private EsriListView ListView;
    private EsriTextBox FilterTextBox;
    private EsriPictureBox cancelFilterPictureBox;
    private System.Windows.Forms.Panel panel1;
    private FormNavigation FormNavigation;
    private System.Windows.Forms.MenuItem BrowseOnMapMenuItem;
    private System.Windows.Forms.MenuItem EditAttributesMenuItem;
    private System.Windows.Forms.MenuItem RemoveFromListMenuItem;
    private System.Windows.Forms.MenuItem ClearListMenuItem;
    private System.Windows.Forms.MenuItem SortByMenuItem;
    private System.Windows.Forms.MenuItem SortByNameMenuItem;
    private System.Windows.Forms.MenuItem FilterMenuItem;
    private System.Windows.Forms.MenuItem SortByFeatureTypeMenuItem;
    private System.Windows.Forms.MenuItem SortByEditStateMenuItem;
    private System.Windows.Forms.MenuItem SortByDistanceMenuItem;
    private System.Windows.Forms.MenuItem menuItem1;
    private System.Windows.Forms.MenuItem AscendingMenuItem;
    private System.Windows.Forms.MenuItem DeleteFeatureMenuItem;
    private System.Windows.Forms.MenuItem menuItem3;
    private System.Windows.Forms.MenuItem FilterByEditStateMenuItem;
    private System.Windows.Forms.MenuItem ViewAttributesMenuItem;
    private System.Windows.Forms.MenuItem menuItem7;
    private EsriLabel NoFeaturesLabel;
    private MenuItem ClearFilterMenuItem;
    private MenuItem menuItem2;
    private MenuItem FilterByLayerMenuItem;
    private EsriHLineControl esriHLineControl1;
    private InfoPanel InfoPanel;

    /// <summary>
    /// Initializes an instance of the FeatureListPage.
    /// </summary>
    public FeatureListPage()
    {
      InitializeComponent();

      FilterTextBox.TipText = ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties.Resources.EnterSearchStringEllipsis;

      // These strings name Feature properties that the list view reads for each row.
      ListView.DisplayMember = "DisplayName";
      ListView.SecondaryDisplayMembers.Add("FeatureType");
      ListView.SecondaryDisplayMembers.Add("DisplayEditState");
      ListView.ImageDisplayMember = "Swatch";
      ListView.HighlightImageDisplayMember = "Swatch";
      ListView.BackgroundImage = ApplicationManager.BackgroundImage;
      // This handler writes the selection to m_browseFeatureLayer, which exists only after
      // LoadState has run.
      ListView.SelectedIndexChanged += new EventHandler(ListViewSelectedIndexChanged);
      ListView.GotFocus += new EventHandler(ListView_GotFocus);

      m_featureCollection = new FeatureCollection();
      m_featureCollection.ListChanged += new ListChangedEventHandler(FeatureCollectionListChanged);

      // The view is built over the collection, so adding to or removing from m_featureCollection
      // shows up in the list without further calls.
      m_bindingListView = new BindingListView<Feature>(m_featureCollection);
      m_bindingListView.ListChanged += new ListChangedEventHandler(BindingListViewChanged);

      ListView.DataSource = m_bindingListView;

      // Puts the default sort in place, matching SortByDistanceMenuItem being checked in the
      // designer code.
      SortByDistanceMenuItemClick(null, EventArgs.Empty);

      cancelFilterPictureBox.Image = ApplicationManager.GetResourceIcon("Cancel", IconSize.Small);
    }

    private void ListView_GotFocus(object sender, EventArgs e)
    {
      // When the list gains focus with nothing selected, the first row is selected so the menu
      // items that need a selection become usable.
      if( ListView.SelectedIndex < 0 )
      {
        ListView.SelectFirstItem();
      }
    }

    /// <summary>
    /// The event handler for when the page loads.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnLoad(EventArgs e)
    {

      // TaskName never returns null, because its getter falls back to a default text, so this only
      // skips an empty name.
      if( !string.IsNullOrEmpty(TaskName) )
      {
        this.TitlePanel.Text = TaskName;
      }

      ListView.SelectFirstItem();
      ListView.Focus();
      base.OnLoad(e);
    }

    private void FeatureCollectionListChanged(object sender, ListChangedEventArgs e)
    {
      // Both values follow the whole collection, so the empty label shows only when the list truly
      // has no features, not when a filter hides them all.
      ClearListMenuItem.Enabled = m_featureCollection.Count > 0;
      NoFeaturesLabel.Visible = m_featureCollection.Count == 0;
    }

    private void BindingListViewChanged(object sender, ListChangedEventArgs e)
    {
      // Follows the filtered view instead, so the count shown and the Browse on Map item reflect
      // only the rows that pass the filter.
      if( m_bindingListView.Count > 0 )
      {
        this.InfoPanel.Text = string.Format(
            ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties.Resources.WorkListPageFeaturesFormatString,
            m_bindingListView.Count);
      }
      else
      {
        this.InfoPanel.Text = string.Empty;
      }

      BrowseOnMapMenuItem.Enabled = m_bindingListView.Count > 0;
    }

    private string FileName
    {
      get
      {
        // Computed once from the current project and cached; ProjectManager.Project must be set
        // the first time this is read.
        if( string.IsNullOrEmpty(m_fileName) )
        {
          m_fileName = ProjectManager.Project.ProjectFileInfo.ConstructSettingsFileName(".work");
        }
        return m_fileName;
      }
    }

    /// <summary>
    /// Activates the page, reapplying the distance sort when selected and refreshing the menu state.
    /// </summary>
    public override void ActivateModule()
    {
      // The sort is set again only when distance is the chosen key, since that key is the
      // DistanceFromMapCenter property.
      if( SortByDistanceMenuItem.Checked )
      {
        SortByDistanceMenuItemClick(null, EventArgs.Empty);
      }
      // Runs the selection handler by hand to refresh which menu items are enabled and to push the
      // current selection to the browse layer.
      ListViewSelectedIndexChanged(null, EventArgs.Empty);
      base.ActivateModule();
    }

    /// <summary>
    /// Inserts the specified feature into the feature list.
    /// </summary>
    /// <param name="feature">A <see cref="Feature"/> object.</param>
    /// <exception cref="System.ArgumentNullException">Thrown if the input <paramref name="feature"/> is a null value.</exception>
    /// <remarks>The input feature will be added only if there is not already a feature belonging to the same layer with the same ObjectId in the feature list.</remarks>
    public void AddFeature(Feature feature)
    {
      if( feature == null )
      {
        throw new ArgumentNullException("feature");
      }
      // Duplicates are found by the pair of layer name and ObjectId, so the same ObjectId in two
      // different layers is still added twice.
      if( m_featureCollection.Find(feature.FeatureLayer.Name, feature.ObjectId) != null )
      {
        return;
      }

      m_featureCollection.Add(feature);
    }

    /// <summary>
    /// Inserts each feature from a generic enumerator into the feature list.
    /// </summary>
    /// <param name="features">An enumerator that contains <see cref="Feature"/> objects.</param>
    /// <remarks>The input feature will be added only if there is not already a feature belonging to the same layer with the same ObjectId in the feature list. The list will only be sorted when all the features have been added.</remarks>
    public void AddFeatures(IEnumerable<Feature> features)
    {
      // BeginUpdate and EndUpdate bracket the loop so the view is re-sorted once at the end
      // instead of after each feature.
      m_bindingListView.BeginUpdate();
      foreach( Feature feature in features )
      {
        this.AddFeature(feature);
      }
      m_bindingListView.EndUpdate();
    }

    private void RemoveFromListMenuItemClick(object sender, EventArgs e)
    {
      if( ListView.SelectedItem == null )
      {
        return;
      }

      // Removing the feature from the collection also drops it from the view and fires both
      // ListChanged handlers.
      Feature feature = (Feature)ListView.SelectedItem;
      m_featureCollection.Remove(feature);
    }

    private void ClearListMenuItemClick(object sender, EventArgs e)
    {
      // Empties only the list; the features themselves are not deleted from their layers.
      m_featureCollection.Clear();
    }

    private void ListView_ItemActivated(object sender, EventArgs e)
    {
      // Activating a row opens the read-only attribute page, the same as the View Attributes menu
      // item.
      ViewAttributesMenuItemClick(null, EventArgs.Empty);
    }

    private void BrowseOnMapMenuItem_Click(object sender, EventArgs e)
    {
      try
      {
        Cursor.Current = Cursors.WaitCursor;

        // The browse module is created on the first use and then reused on each later visit;
        // OnClosed disposes it.
        if( m_browseMapModule == null )
        {
          m_browseMapModule = new BrowseMapModule(m_browseFeatureLayer, false);
          m_browseMapModule.WorkFlowDisposable = false;
        }

        Flow.GoForward(m_browseMapModule);
      }
      finally
      {
        // The wait cursor is reset in finally, so it is restored even if navigation throws.
        Cursor.Current = Cursors.Default;
      }
    }

    private void EditAttributesMenuItem_Click(object sender, EventArgs e)
    {
      if( ListView.SelectedItem == null )
      {
        return;
      }

      EditAttributesPage editPage = new EditAttributesPage((Feature)ListView.SelectedItem, EditAttributesPage.EditMode.Edit);

      Flow.GoForward(editPage);
    }

    private void ListViewSelectedIndexChanged(object sender, EventArgs e)
    {
      RemoveFromListMenuItem.Enabled = (ListView.SelectedIndex >= 0);
      // Edit and Delete also need the feature's layer to allow changes, while Remove and View need
      // only a selection.
      EditAttributesMenuItem.Enabled =
          (ListView.SelectedIndex >= 0 && ((Feature)ListView.SelectedItem).FeatureLayer.AllowModify);
      ViewAttributesMenuItem.Enabled = (ListView.SelectedIndex >= 0);
      DeleteFeatureMenuItem.Enabled = ListView.SelectedIndex >= 0 && ListView.SelectedIndex >= 0 && ((Feature)ListView.SelectedItem).FeatureLayer.AllowModify;
      // Passes the selection to the map's browse layer; a value of -1 means nothing is selected.
      m_browseFeatureLayer.SelectedIndex = ListView.SelectedIndex;
    }
        
    private void CancelFilterPictureBoxClick(object sender, EventArgs e)
    {
      ClearFilterMenuItemClick(sender, e);
    }

    private void SortByNameMenuItemClick(object sender, EventArgs e)
    {
      SetSortByMenuItemChecked(SortByNameMenuItem);
      // Setting a sort key here sets Sort to the bare property name with no ASC or DESC, and
      // leaves the Ascending item's check as it is.
      ListView.BindingSource.Sort = "DisplayName";
    }

    private void SortByFeatureTypeMenuItemClick(object sender, EventArgs e)
    {
      SetSortByMenuItemChecked(SortByFeatureTypeMenuItem);
      ListView.BindingSource.Sort = "FeatureType";
    }

    private void SortByEditStateMenuItem_Click(object sender, EventArgs e)
    {
      SetSortByMenuItemChecked(SortByEditStateMenuItem);
      ListView.BindingSource.Sort = "DisplayEditState";
    }

    private void SortByDistanceMenuItemClick(object sender, EventArgs e)
    {
      SetSortByMenuItemChecked(SortByDistanceMenuItem);
      ListView.BindingSource.Sort = "DistanceFromMapCenter";
    }

    private void SetSortByMenuItemChecked(MenuItem menuItem)
    {
      // Exactly one sort item ends up checked, the one that was passed in, so the four items act
      // like a radio group.
      SortByNameMenuItem.Checked = SortByNameMenuItem == menuItem;
      SortByFeatureTypeMenuItem.Checked = SortByFeatureTypeMenuItem == menuItem;
      SortByEditStateMenuItem.Checked = SortByEditStateMenuItem == menuItem;
      SortByDistanceMenuItem.Checked = SortByDistanceMenuItem == menuItem;
    }

    private void AscendingMenuItemClick(object sender, EventArgs e)
    {
      string sortString;
      // Toggles the direction by editing the suffix of the current Sort string. For example, with
      // Sort "DistanceFromMapCenter" and Ascending checked, a click unchecks it and sets
      // "DistanceFromMapCenter DESC"; the next click turns that into "DistanceFromMapCenter ASC".
      if( AscendingMenuItem.Checked )
      {
        AscendingMenuItem.Checked = false;
        sortString = ListView.BindingSource.Sort;
        if( sortString.EndsWith(" ASC") )
        {
          sortString = sortString.Replace(" ASC", " DESC");
        }
        else
        {
          sortString = sortString + " DESC";
        }

        ListView.BindingSource.Sort = sortString;
      }
      else
      {
        AscendingMenuItem.Checked = true;
        sortString = ListView.BindingSource.Sort;
        if( sortString.EndsWith(" DESC") )
        {
          sortString = sortString.Replace(" DESC", " ASC");
        }
        else
        {
          sortString = sortString + " ASC";
        }

        ListView.BindingSource.Sort = sortString;
      }
    }

    private void DeleteFeatureMenuItemClick(object sender, EventArgs e)
    {
      Feature feature = (Feature)ListView.SelectedItem;
      // Button2 makes No the default answer, so an accidental confirm key press does not delete.
      if( MessageBox.Show(
          Resources.DeleteFeatureConfirmationQuestion,
          Resources.DeleteFeatureConfirmationCaption,
          MessageBoxButtons.YesNo,
          MessageBoxIcon.Question,
          MessageBoxDefaultButton.Button2) == DialogResult.Yes )
      {
        // The feature is deleted from its layer through its own data reader: the reader is
        // positioned on the first row, that row is deleted, then the reader is closed and
        // disposed.
        FeatureDataReader featureData = feature.GetDataReader();
        featureData.ReadFirst();
        featureData.Delete();
        featureData.Close();
        featureData.Dispose();
        // The project is told which ObjectId was deleted from which layer.
        ProjectManager.Project.NotifyFeatureDeleted(new FeatureDeletedEventArgs(feature.ObjectId,
                                                                                feature.FeatureLayer.Name));
      }
    }

    private void ViewAttributesMenuItemClick(object sender, EventArgs e)
    {
      // The second argument is passed as true; the page is shown for the selected feature.
      ViewAttributesPage viewPage = new ViewAttributesPage((Feature)ListView.SelectedItem, true);
      Flow.GoForward(viewPage);
    }

    #region ITask Members

    /// <summary>
    /// Loads the saved feature list and registers the browse mode on the map page.
    /// </summary>
    public void LoadState()
    {
      // Returns null when no saved file exists, and then nothing is added.
      FeatureCollection featureCollection = GetFeatureCollectionFromFile(FileName);
      m_bindingListView.BeginUpdate();
      if( featureCollection != null )
      {
        // AddRange adds the saved features without the layer and ObjectId check that AddFeature
        // applies.
        m_featureCollection.AddRange(featureCollection);
      }
      m_bindingListView.EndUpdate();

      // The browse layer shares m_bindingListView, so the map walks the same sorted and filtered
      // rows that the list shows.
      m_browseFeatureLayer = new BrowseFeatureLayer(TaskName, m_bindingListView);
      m_browseFeatureLayer.SelectedIndex = ListView.SelectedIndex;
      // Selection changes made on the map are copied back to the list view here.
      m_browseFeatureLayer.SelectedIndexChanged += new EventHandler(BrowseFeatureLayerSelectedIndexChanged);
      ProjectManager.Project.MapPage.AddBrowseMode(new BrowseFeatureMode(m_browseFeatureLayer));
    }

    private void BrowseFeatureLayerSelectedIndexChanged(object sender, EventArgs e)
    {
      ListView.SelectedIndex = m_browseFeatureLayer.SelectedIndex;
    }

    private static FeatureCollection GetFeatureCollectionFromFile(string fileName)
    {
      FileStream fs = null;
      FeatureCollection result = null;

      try
      {
        // A missing file gives null rather than an error; a file that cannot be deserialized
        // throws, and the stream is still closed in finally.
        if( File.Exists(fileName) )
        {
          fs = new FileStream(fileName, FileMode.Open);
          XmlSerializer serializer = new XmlSerializer(typeof(FeatureCollection));
          result = (FeatureCollection)serializer.Deserialize(fs);
        }
      }
      finally
      {
        if( fs != null )
        {
          fs.Close();
        }
      }

      return result;
    }

    /// <summary>
    /// Saves the feature list to the project's settings file.
    /// </summary>
    public void SaveState()
    {
      FileStream fs = null;
      try
      {
        XmlSerializer serializer = new XmlSerializer(typeof(FeatureCollection));
        // FileMode.Create replaces any existing file, so each save writes the whole collection
        // fresh.
        fs = new FileStream(FileName, FileMode.Create);
        serializer.Serialize(fs, m_featureCollection);
      }
      finally
      {
        if( fs != null )
        {
          fs.Close();
        }
      }
    }

    /// <summary>
    /// A bitmap image for the small icon.
    /// </summary>
    public override Bitmap SmallIcon
    {
      get
      {
        return ApplicationManager.GetResourceIcon("ViewWorkList", IconSize.Small);
      }
    }

    /// <summary>
    /// A bitmap image for the large icon.
    /// </summary>
    public override Bitmap LargeIcon
    {
      get
      {
        return ApplicationManager.GetResourceIcon("ViewWorkList", IconSize.Large);
      }
    }
    #endregion

    private void ClearFilterMenuItemClick(object sender, EventArgs e)
    {
      // Clearing the text fires FilterNameTextBoxTextChanged, which empties m_nameFilter and
      // already applies the filter once; ApplyFilter runs again below after the other two filters
      // are cleared.
      FilterTextBox.Text = string.Empty;
      // The edit-state and layer filters can only be set through their pages, so when a page was
      // never created there is nothing to reset.
      if( m_chooseEditStatesPage != null )
      {
        m_chooseEditStatesPage.SelectAll();
        m_editStateFilter = string.Empty;
      }
      if( m_chooseLayersPage != null )
      {
        m_chooseLayersPage.ClearFilter();
        m_layerFilter = string.Empty;
      }
      ApplyFilter();
      ListView.SelectFirstItem();
      ListView.Focus();
    }

    private void FilterNameTextBoxTextChanged(object sender, EventArgs e)
    {
      // An empty or all-blank entry turns the name filter off.
      if( string.IsNullOrEmpty(FilterTextBox.Text.Trim()) )
      {
        m_nameFilter = string.Empty;
      }
      else
      {
        // Makes a filter that matches the text anywhere in the name, with single quotes doubled so
        // they stay inside the quoted literal; for example, O'Neil gives DisplayName LIKE
        // '*O''Neil*'.
        m_nameFilter = "DisplayName LIKE '*" + FilterTextBox.Text.Trim().Replace("'", "''") + "*'";
      }
      ApplyFilter();
    }

    private void FilterByEditStateMenuItemClick(object sender, EventArgs e)
    {
      if( m_chooseEditStatesPage == null )
      {
        m_chooseEditStatesPage = new ChooseEditStatesPage(this);
        m_chooseEditStatesPage.PreviousModule = this;
      }
      // The filter changes only when the page returns OK; on cancel the current edit-state filter
      // stays.
      if( m_chooseEditStatesPage.ShowDialog() == DialogResult.OK )
      {
        m_editStateFilter = m_chooseEditStatesPage.ComputeFilter();
        ApplyFilter();
      }
    }

    private void ChooseLayersMenuItemClick(object sender, EventArgs e)
    {
      if( m_chooseLayersPage == null )
      {
        m_chooseLayersPage = new ChooseLayersPage(ChooseLayersPage.LayerListMode.All, this);
        m_chooseLayersPage.PreviousModule = this;
      }
      // The layer chooser is opened through ActivateModuleDialog, and as with the edit states only
      // an OK result changes the filter.
      if( m_chooseLayersPage.ActivateModuleDialog() == DialogResult.OK )
      {
        m_layerFilter = m_chooseLayersPage.ComputeFilter();
        ApplyFilter();
      }
    }

    private void ApplyFilter()
    {
      Cursor.Current = Cursors.WaitCursor;
      try
      {
        // Joins the active fragments in a fixed order: edit state, name, then layer. For example,
        // an edit-state fragment A, a name fragment B and no layer fragment give "A AND B"; with
        // all three off the filter is an empty string, which shows every row.
        StringBuilder filter = new StringBuilder();
        if( !string.IsNullOrEmpty(m_editStateFilter) )
        {
          filter.Append(m_editStateFilter);
        }
        if( !string.IsNullOrEmpty(m_nameFilter) )
        {
          if( filter.Length > 0 )
          {
            filter.Append(" AND ");
          }

          filter.Append(m_nameFilter);
        }
        if( !string.IsNullOrEmpty(m_layerFilter) )
        {
          if( filter.Length > 0 )
          {
            filter.Append(" AND ");
          }

          filter.Append(m_layerFilter);
        }
        ListView.BindingSource.Filter = filter.ToString();
      }
      finally
      {
        Cursor.Current = Cursors.Default;
      }
    }

    #region IXmlSerializable Members

    /// <summary>
    /// No schema is supplied; the XML format is defined by ReadXml and WriteXml.
    /// </summary>
    public XmlSchema GetSchema()
    {
      return null;
    }

    /// <summary>
    /// Loads the configuration settings file that holds the task properties.
    /// </summary>
    /// <param name="reader">The reader for the configuration settings.</param>
    public void ReadXml(XmlReader reader)
    {
      if( reader == null )
      {
        throw new ArgumentNullException("reader");
      }

      // A missing attribute gives null, and the TaskName and Description getters then use their
      // default texts.
      TaskName = reader.GetAttribute("name");
      Description = reader.GetAttribute("description");

      // Skip moves the reader past this element, including any child content, so the caller
      // continues with the next element.
      reader.Skip();
    }

    /// <summary>
    /// Saves the configuration settings file that holds the task properties.
    /// </summary>
    /// <param name="writer">The writer for the configuration settings.</param>
    public void WriteXml(XmlWriter writer)
    {
      if( writer == null )
      {
        throw new ArgumentNullException("writer");
      }

      writer.WriteAttributeString("name", TaskName);
      writer.WriteAttributeString("description", Description);
    }

    #endregion

    /// <summary>
    /// A value indicating the name of the task as it appears in the task selection page.
    /// </summary>
    public string TaskName
    {
      get
      {
        if( m_taskName == null )
        {
          // The default name is stored in the field, so later reads return the same string.
          m_taskName = "View Work List";
        }

        return m_taskName;
      }
      protected set
      {
        m_taskName = value;
      }
    }

    /// <summary>
    /// A value describing the task to the user.
    /// </summary>
    public string Description
    {
      get
      {
        // Unlike TaskName, the default description is returned without being stored in the field.
        if( m_description == null )
        {
          return "View and manage a list of map features";
        }

        return m_description;
      }
      protected set
      {
        m_description = value;
      }
    }

    private void ListViewPictureBoxKeyPress(object sender, KeyPressEventArgs e)
    {
      // A letter or digit typed while the list or the cancel image has focus is added to the
      // filter text, focus moves to the text box, and the caret is placed at the end so that later
      // keys keep adding to the search text.
      if( Char.IsLetterOrDigit(e.KeyChar) )
      {
        FilterTextBox.Text = FilterTextBox.Text + e.KeyChar;
        FilterTextBox.Focus();
        FilterTextBox.SelectionStart = FilterTextBox.Text.Length;
      }
    }

    protected override void OnClosed(EventArgs e)
    {
      // The browse module, browse layer and collection are disposed and cleared to null when the
      // page closes.
      if( m_browseMapModule != null )
      {
        m_browseMapModule.Dispose();
        m_browseMapModule = null;
      }
      if( m_browseFeatureLayer != null )
      {
        m_browseFeatureLayer.Dispose();
        m_browseFeatureLayer = null;
      }
      if( m_featureCollection != null )
      {
        m_featureCollection.Dispose();
        m_featureCollection = null;
      }
    }

    protected override void Dispose(bool disposing)
    {
      // Only the designer container is disposed here, and only on an explicit Dispose.
      if( disposing && components != null )
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer

    /// <summary>
    /// The RightSoftKey menu order and the event wiring for the controls and menu items are set
    /// here; ListViewSelectedIndexChanged is also subscribed in the constructor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FeatureListPage));
      this.ListView = new ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriListView();
      this.cancelFilterPictureBox = new ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriPictureBox();
      this.FilterTextBox = new ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriTextBox();
      this.panel1 = new System.Windows.Forms.Panel();
      this.FormNavigation = new ESRI.ArcGIS.Mobile.ApplicationLibrary.FormNavigation(this.components);
      this.BrowseOnMapMenuItem = new System.Windows.Forms.MenuItem();
      this.EditAttributesMenuItem = new System.Windows.Forms.MenuItem();
      this.RemoveFromListMenuItem = new System.Windows.Forms.MenuItem();
      this.ClearListMenuItem = new System.Windows.Forms.MenuItem();
      this.SortByMenuItem = new System.Windows.Forms.MenuItem();
      this.SortByNameMenuItem = new System.Windows.Forms.MenuItem();
      this.SortByFeatureTypeMenuItem = new System.Windows.Forms.MenuItem();
      this.SortByEditStateMenuItem = new System.Windows.Forms.MenuItem();
      this.SortByDistanceMenuItem = new System.Windows.Forms.MenuItem();
      this.menuItem1 = new System.Windows.Forms.MenuItem();
      this.AscendingMenuItem = new System.Windows.Forms.MenuItem();
      this.FilterMenuItem = new System.Windows.Forms.MenuItem();
      this.FilterByEditStateMenuItem = new System.Windows.Forms.MenuItem();
      this.FilterByLayerMenuItem = new System.Windows.Forms.MenuItem();
      this.ClearFilterMenuItem = new System.Windows.Forms.MenuItem();
      this.menuItem3 = new System.Windows.Forms.MenuItem();
      this.DeleteFeatureMenuItem = new System.Windows.Forms.MenuItem();
      this.ViewAttributesMenuItem = new System.Windows.Forms.MenuItem();
      this.menuItem7 = new System.Windows.Forms.MenuItem();
      this.NoFeaturesLabel = new ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriLabel();
      this.menuItem2 = new System.Windows.Forms.MenuItem();
      this.esriHLineControl1 = new ESRI.ArcGIS.Mobile.ApplicationLibrary.EsriHLineControl();
      this.InfoPanel = new ESRI.ArcGIS.Mobile.ApplicationLibrary.InfoPanel();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // RightSoftKey
      // 
      this.RightSoftKey.MenuItems.Add(this.BrowseOnMapMenuItem);
      this.RightSoftKey.MenuItems.Add(this.menuItem2);
      this.RightSoftKey.MenuItems.Add(this.ViewAttributesMenuItem);
      this.RightSoftKey.MenuItems.Add(this.EditAttributesMenuItem);
      this.RightSoftKey.MenuItems.Add(this.DeleteFeatureMenuItem);
      this.RightSoftKey.MenuItems.Add(this.menuItem3);
      this.RightSoftKey.MenuItems.Add(this.RemoveFromListMenuItem);
      this.RightSoftKey.MenuItems.Add(this.ClearListMenuItem);
      this.RightSoftKey.MenuItems.Add(this.menuItem7);
      this.RightSoftKey.MenuItems.Add(this.SortByMenuItem);
      this.RightSoftKey.MenuItems.Add(this.FilterMenuItem);
      resources.ApplyResources(this.RightSoftKey, "RightSoftKey");
      // 
      // TopPanel
      // 
      resources.ApplyResources(this.TitlePanel, "TopPanel");
      // 
      // ListView
      // 
      this.ListView.BackgroundImage = null;
      this.ListView.CheckTopLeftPixelOfImages = false;
      resources.ApplyResources(this.ListView, "ListView");
      this.ListView.Name = "ListView";
      this.ListView.VerticalSpace = 3;
      this.ListView.SelectedIndexChanged += new System.EventHandler(this.ListViewSelectedIndexChanged);
      this.ListView.ItemActivated += new System.EventHandler(this.ListView_ItemActivated);
      this.ListView.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ListViewPictureBoxKeyPress);
      // 
      // cancelFilterPictureBox
      // 
      resources.ApplyResources(this.cancelFilterPictureBox, "cancelFilterPictureBox");
      this.cancelFilterPictureBox.Name = "cancelFilterPictureBox";
      this.cancelFilterPictureBox.Click += new System.EventHandler(this.CancelFilterPictureBoxClick);
      this.cancelFilterPictureBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ListViewPictureBoxKeyPress);
      // 
      // FilterTextBox
      // 
      resources.ApplyResources(this.FilterTextBox, "FilterTextBox");
      this.FilterTextBox.Name = "FilterTextBox";
      this.FilterTextBox.TextChanged += new System.EventHandler(this.FilterNameTextBoxTextChanged);
      // 
      // panel1
      // 
      this.panel1.BackColor = System.Drawing.SystemColors.ControlLight;
      this.panel1.Controls.Add(this.FilterTextBox);
      this.panel1.Controls.Add(this.cancelFilterPictureBox);
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      // 
      // FormNavigation
      // 
      this.FormNavigation.Form = this;
      // 
      // BrowseOnMapMenuItem
      // 
      resources.ApplyResources(this.BrowseOnMapMenuItem, "BrowseOnMapMenuItem");
      this.BrowseOnMapMenuItem.Click += new System.EventHandler(this.BrowseOnMapMenuItem_Click);
      // 
      // EditAttributesMenuItem
      // 
      resources.ApplyResources(this.EditAttributesMenuItem, "EditAttributesMenuItem");
      this.EditAttributesMenuItem.Click += new System.EventHandler(this.EditAttributesMenuItem_Click);
      // 
      // RemoveFromListMenuItem
      // 
      resources.ApplyResources(this.RemoveFromListMenuItem, "RemoveFromListMenuItem");
      this.RemoveFromListMenuItem.Click += new System.EventHandler(this.RemoveFromListMenuItemClick);
      // 
      // ClearListMenuItem
      // 
      resources.ApplyResources(this.ClearListMenuItem, "ClearListMenuItem");
      this.ClearListMenuItem.Click += new System.EventHandler(this.ClearListMenuItemClick);
      // 
      // SortByMenuItem
      // 
      this.SortByMenuItem.MenuItems.Add(this.SortByNameMenuItem);
      this.SortByMenuItem.MenuItems.Add(this.SortByFeatureTypeMenuItem);
      this.SortByMenuItem.MenuItems.Add(this.SortByEditStateMenuItem);
      this.SortByMenuItem.MenuItems.Add(this.SortByDistanceMenuItem);
      this.SortByMenuItem.MenuItems.Add(this.menuItem1);
      this.SortByMenuItem.MenuItems.Add(this.AscendingMenuItem);
      resources.ApplyResources(this.SortByMenuItem, "SortByMenuItem");
      // 
      // SortByNameMenuItem
      // 
      resources.ApplyResources(this.SortByNameMenuItem, "SortByNameMenuItem");
      this.SortByNameMenuItem.Click += new System.EventHandler(this.SortByNameMenuItemClick);
      // 
      // SortByFeatureTypeMenuItem
      // 
      resources.ApplyResources(this.SortByFeatureTypeMenuItem, "SortByFeatureTypeMenuItem");
      this.SortByFeatureTypeMenuItem.Click += new System.EventHandler(this.SortByFeatureTypeMenuItemClick);
      // 
      // SortByEditStateMenuItem
      // 
      resources.ApplyResources(this.SortByEditStateMenuItem, "SortByEditStateMenuItem");
      this.SortByEditStateMenuItem.Click += new System.EventHandler(this.SortByEditStateMenuItem_Click);
      // 
      // SortByDistanceMenuItem
      // 
      this.SortByDistanceMenuItem.Checked = true;
      resources.ApplyResources(this.SortByDistanceMenuItem, "SortByDistanceMenuItem");
      this.SortByDistanceMenuItem.Click += new System.EventHandler(this.SortByDistanceMenuItemClick);
      // 
      // menuItem1
      // 
      resources.ApplyResources(this.menuItem1, "menuItem1");
      // 
      // AscendingMenuItem
      // 
      this.AscendingMenuItem.Checked = true;
      resources.ApplyResources(this.AscendingMenuItem, "AscendingMenuItem");
      this.AscendingMenuItem.Click += new System.EventHandler(this.AscendingMenuItemClick);
      // 
      // FilterMenuItem
      // 
      this.FilterMenuItem.MenuItems.Add(this.FilterByEditStateMenuItem);
      this.FilterMenuItem.MenuItems.Add(this.FilterByLayerMenuItem);
      this.FilterMenuItem.MenuItems.Add(this.ClearFilterMenuItem);
      resources.ApplyResources(this.FilterMenuItem, "FilterMenuItem");
      // 
      // FilterByEditStateMenuItem
      // 
      resources.ApplyResources(this.FilterByEditStateMenuItem, "FilterByEditStateMenuItem");
      this.FilterByEditStateMenuItem.Click += new System.EventHandler(this.FilterByEditStateMenuItemClick);
      // 
      // FilterByLayerMenuItem
      // 
      resources.ApplyResources(this.FilterByLayerMenuItem, "FilterByLayerMenuItem");
      this.FilterByLayerMenuItem.Click += new System.EventHandler(this.ChooseLayersMenuItemClick);
      // 
      // ClearFilterMenuItem
      // 
      resources.ApplyResources(this.ClearFilterMenuItem, "ClearFilterMenuItem");
      this.ClearFilterMenuItem.Click += new System.EventHandler(this.ClearFilterMenuItemClick);
      // 
      // menuItem3
      // 
      resources.ApplyResources(this.menuItem3, "menuItem3");
      // 
      // DeleteFeatureMenuItem
      // 
      resources.ApplyResources(this.DeleteFeatureMenuItem, "DeleteFeatureMenuItem");
      this.DeleteFeatureMenuItem.Click += new System.EventHandler(this.DeleteFeatureMenuItemClick);
      // 
      // ViewAttributesMenuItem
      // 
      resources.ApplyResources(this.ViewAttributesMenuItem, "ViewAttributesMenuItem");
      this.ViewAttributesMenuItem.Click += new System.EventHandler(this.ViewAttributesMenuItemClick);
      // 
      // menuItem7
      // 
      resources.ApplyResources(this.menuItem7, "menuItem7");
      // 
      // NoFeaturesLabel
      // 
      resources.ApplyResources(this.NoFeaturesLabel, "NoFeaturesLabel");
      this.NoFeaturesLabel.Name = "NoFeaturesLabel";
      // 
      // menuItem2
      // 
      resources.ApplyResources(this.menuItem2, "menuItem2");
      // 
      // esriHLineControl1
      // 
      resources.ApplyResources(this.esriHLineControl1, "esriHLineControl1");
      this.esriHLineControl1.Name = "esriHLineControl1";
      // 
      // InfoPanel
      // 
      this.InfoPanel.BackColor = System.Drawing.SystemColors.Control;
      resources.ApplyResources(this.InfoPanel, "InfoPanel");
      this.InfoPanel.Name = "InfoPanel";
      // 
      // FeatureListPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.BackColor = System.Drawing.SystemColors.Control;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.NoFeaturesLabel);
      this.Controls.Add(this.ListView);
      this.Controls.Add(this.esriHLineControl1);
      this.Controls.Add(this.InfoPanel);
      this.Controls.Add(this.panel1);
      this.Name = "FeatureListPage";
      this.Controls.SetChildIndex(this.TitlePanel, 0);
      this.Controls.SetChildIndex(this.panel1, 0);
      this.Controls.SetChildIndex(this.InfoPanel, 0);
      this.Controls.SetChildIndex(this.esriHLineControl1, 0);
      this.Controls.SetChildIndex(this.ListView, 0);
      this.Controls.SetChildIndex(this.NoFeaturesLabel, 0);
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
