/*
 * Lists the module's feature types in a tree view, lets the user narrow the list by typed name and
 * by chosen layers, and opens a collection map for the activated type. The name filter and the
 * layer filter are kept as separate expression strings. ApplyFilter joins them with AND into the
 * binding source's Filter, so changing one keeps the other. Letter and digit keys pressed in the
 * list or on the cancel image are routed into the filter box.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;

#endregion

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
  /// <summary>
  /// Page containing a list of layers to collect into and a filter.
  /// </summary>
  internal partial class CollectFeaturesPage : PageBase
  {
    #region Private

    private CollectFeaturesModule m_collectFeaturesModule;

    /// <summary>
    /// Holds a LIKE expression over Name, or empty when the filter box is blank after trimming.
    /// </summary>
    private string m_nameFilter = string.Empty;

    /// <summary>
    /// Expression returned by the layer page; stays empty until a layer choice is confirmed with
    /// OK.
    /// </summary>
    private string m_layerFilter = string.Empty;

    /// <summary>
    /// Created on the first use of the choose-layers menu and kept, so later openings start from
    /// the earlier choice.
    /// </summary>
    private ChooseLayersPage m_chooseLayersPage;
    #endregion

    #region Constructor

    public CollectFeaturesPage(CollectFeaturesModule collectFeaturesModule)
    {
      if (collectFeaturesModule == null)
      {
        throw new ArgumentNullException("collectFeaturesModule");
      }

      m_collectFeaturesModule = collectFeaturesModule;

      InitializeComponent();

      this.ListView.GotFocus += new EventHandler(ListView_GotFocus);

      this.FilterTextBox.TipText = ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties.Resources.EnterFeatureTypeEllipsis;
      this.cancelFilterPictureBox.Image = ApplicationManager.GetResourceIcon("Cancel", IconSize.Small);
    }

    private void ListView_GotFocus(object sender, EventArgs e)
    {
      // Gives keyboard activation a target when the list gains focus with nothing selected.
      if (this.ListView.SelectedNode == null)
      {
        this.ListView.SelectFirstNode();
      }
    }

    #endregion

    protected override void OnLoad(System.EventArgs e)
    {
      this.ListView.DisplayMember = "Name";
      this.ListView.BitmapDisplayMember = "Swatch";
      this.ListView.BackgroundImage = ApplicationManager.BackgroundImage;
      // Sort and Filter are set later on this wrapper's BindingSource, not on the module's list
      // itself.
      this.ListView.DataSource = new BindingListView<FeatureType>(m_collectFeaturesModule.FeatureTypes);
      this.ListView.BindingSource.Sort = "Name";
      this.ListView.SelectFirstNode();
      this.ListView.Focus();

      base.OnLoad(e);
    }

    private void CancelFilterPictureBoxClick(object sender, System.EventArgs e)
    {
      this.ClearFilterMenuItemClick(sender, e);
    }

    private void ListView_ItemActivated(object sender, EventArgs e)
    {
      try
      {
        Cursor.Current = Cursors.WaitCursor;

        DataNode node = ListView.SelectedNode as DataNode;
        // Returns without navigating unless the selection is a DataNode carrying a FeatureType;
        // the finally block still restores the cursor.
        if (node == null)
        {
          return;
        }

        FeatureType type = node.Data as FeatureType;
        if (type == null)
        {
          return;
        }
        CollectFeaturesMapModule map = new CollectFeaturesMapModule(type, m_collectFeaturesModule);

        Flow.GoForward(map, this);
      }
      finally
      {
        Cursor.Current = Cursors.Default;
      }
    }

    private void GroupByLayerMenuItemClick(object sender, System.EventArgs e)
    {
      GroupByLayerMenuItem.Checked = !GroupByLayerMenuItem.Checked;
      if (GroupByLayerMenuItem.Checked)
      {
        // Sorting by layer, then symbol index, keeps each layer's items together for grouping;
        // unchecking goes back to sorting by name.
        this.ListView.BindingSource.Sort = "FeatureLayer,SymbolIndex";
        this.ListView.ShowGroups = true;
      }
      else
      {
        this.ListView.ShowGroups = false;
        this.ListView.BindingSource.Sort = "Name";
      }      
    }

    private void ClearFilterMenuItemClick(object sender, System.EventArgs e)
    {
      this.FilterTextBox.Text = string.Empty;
      // The layer filter is cleared only once the layer page exists; before that it is already
      // empty.
      if (this.m_chooseLayersPage != null)
      {
        this.m_chooseLayersPage.ClearFilter();
        this.m_layerFilter = string.Empty;
      }
      this.ApplyFilter();
      this.ListView.SelectFirstNode();
      this.ListView.Focus();
    }

    private void FilterNameTextBoxTextChanged(object sender, System.EventArgs e)
    {
      if (string.IsNullOrEmpty(this.FilterTextBox.Text.Trim()))
      {
        this.m_nameFilter = string.Empty;
      }
      else
      {
        // The trimmed text is escaped so it matches literally, e.g. typing 50% gives Name LIKE
        // '*50[%]*'.
        this.m_nameFilter = "Name LIKE '*" + EscapeLikeValue(this.FilterTextBox.Text.Trim()) + "*'";
      }
      this.ApplyFilter();
    }

    /// <summary>
    /// Wraps [, ], * and % in brackets so the filter expression's LIKE treats them as plain
    /// characters. It doubles single quotes so the value cannot close the quoted string, e.g.
    /// O'Hare becomes O''Hare.
    /// </summary>
    private static string EscapeLikeValue(string value)
    {
      System.Text.StringBuilder sb = new System.Text.StringBuilder(value.Length);
      foreach (char c in value)
      {
        switch (c)
        {
          case '[':
          case ']':
          case '*':
          case '%':
            sb.Append('[').Append(c).Append(']');
            break;
          case '\'':
            sb.Append("''");
            break;
          default:
            sb.Append(c);
            break;
        }
      }
      return sb.ToString();
    }

    private void ChooseLayersMenuItemClick(object sender, System.EventArgs e)
    {
      if (this.m_chooseLayersPage == null)
      {
        m_chooseLayersPage = new ChooseLayersPage(ChooseLayersPage.LayerListMode.Editable, this);
        m_chooseLayersPage.PreviousModule = this;
      }
      // Only an OK result replaces the layer filter; any other result leaves the current filter in
      // place.
      if (m_chooseLayersPage.ActivateModuleDialog() == DialogResult.OK)
      {
        m_layerFilter = m_chooseLayersPage.ComputeFilter();
        this.ApplyFilter();
      }
    }

    private void ApplyFilter()
    {
      Cursor.Current = Cursors.WaitCursor;
      try
      {
        System.Text.StringBuilder filter = new System.Text.StringBuilder();
        if (!string.IsNullOrEmpty(m_layerFilter))
        {
          filter.Append(m_layerFilter);
        }
        if (!string.IsNullOrEmpty(m_nameFilter))
        {
          if (filter.Length > 0)
          {
            // With both set the result reads like "<layer filter> AND Name LIKE '*pipe*'"; an
            // empty result shows every item.
            filter.Append(" AND ");
          }
          filter.Append(m_nameFilter);
        }

        this.ListView.BindingSource.Filter = filter.ToString();
      }
      finally
      {
        Cursor.Current = Cursors.Default;
      }
    }

    public override System.Drawing.Bitmap SmallIcon
    {
      get { return m_collectFeaturesModule.SmallIcon; }
    }

    private void ListViewPictureBoxKeyPress(object sender, KeyPressEventArgs e)
    {
      if (char.IsLetterOrDigit(e.KeyChar))
      {
        // Appending changes the text and so runs FilterNameTextBoxTextChanged. Moving the caret to
        // the end lets further typing continue in the box.
        this.FilterTextBox.Text += e.KeyChar.ToString();
        this.FilterTextBox.Focus();
        this.FilterTextBox.SelectionStart = this.FilterTextBox.Text.Length;
      }
    }

    private void ViewCollectedFeaturesMenuItemClick(object sender, EventArgs e)
    {      
      CollectedListPage pge = new CollectedListPage();
      Flow.GoForward(pge);
    }
  }
}
