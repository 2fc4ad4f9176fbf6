using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Mobile;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.MapActions;
using System.ComponentModel;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
  /// <summary>
  /// Provides a map action which can be used to browse features. Note that status codes
  /// may be raised by this action.
  /// </summary>
  class BrowseMapAction : MapAction
  {
    #region Status Code Constants

    /// <summary>
    /// Raised when a new location on the map is selected.
    /// </summary>
    public const int NewLocationSelected = 1100;

    /// <summary>
    /// Raised when the current locaiton on the map is activated.
    /// </summary>
    public const int LocationActivated = 1101;

    /// <summary>
    /// Raised when the application tries to browse the layer when there are no features to browse.
    /// </summary>
    public const int NoFeaturesToBrowse = 1102;

    /// <summary>
    /// Raised when browse mode is initialy launched to show a page help tip.
    /// </summary>
    public const int ShowHelpTip = 1103;

    #endregion

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="BrowseMapAction"/> class.
    /// </summary>
    /// <param name="browseLayer">An instance of the browse layer to browse.</param>
    public BrowseMapAction( BrowseLayer browseLayer )
      : base( true )
    {
      // A null layer is rejected because every later step reads m_browseLayer without checking it.
      if ( browseLayer == null )
      {
        throw new ArgumentNullException( "browseLayer" );
      }

      m_browseLayer = browseLayer;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="BrowseMapAction"/> class.
    /// </summary>
    /// <param name="container">The container.</param>
    public BrowseMapAction( System.ComponentModel.IContainer container )
      : base( true )
    {
      if ( container == null )
      {
        throw new ArgumentNullException( "container" );
      }

      // Adding the action to the container lets the container dispose it together with its owner.
      container.Add( this );
    }

    #endregion

    /// <summary>
    /// Determines if a help tip was shown this application
    /// </summary>
    private static bool m_helpTextWasShown = false;

    // instance variables
    /// <summary>
    /// Determines if the help tip is being shown when this map action is made active.
    /// </summary>
    private bool m_showingHelpTextOnActivation = false;

    /// <summary>
    /// Determines if the key was pressed on the map.
    /// </summary>
    private bool m_onMapKeyDown = false;

    /// <summary>
    /// Reads a limited number of spatial features.
    /// </summary>
    private BrowseLayer m_browseLayer = null;

    #region Properties
    /// <summary>
    /// Gets the browse layer used when browsing.
    /// </summary>
    public BrowseLayer BrowseLayer
    {
      get { return m_browseLayer; }
    }

    /// <summary>
    /// Gets the currently selected location on the map.
    /// </summary>
    public ILocation SelectedLocation
    {
      get { return m_browseLayer.SelectedLocation; }
    }
    #endregion

    #region Overridden Methods
    protected override void OnMapKeyDown( System.Windows.Forms.KeyEventArgs e )
    {
      // Key-up is only acted on after a key-down seen by this action, so a key-up left over from a
      // key pressed before the action became active is ignored.
      this.m_onMapKeyDown = true;
      base.OnMapKeyDown( e );
    }

    /// <summary>
    /// Raises the <see cref="E:MapKeyUp"/> event.
    /// </summary>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    protected override void OnMapKeyUp( KeyEventArgs e )
    {
      if ( !this.m_onMapKeyDown )
      {
        return;
      }

      try
      {
        switch ( e.KeyCode )
        {
          case Keys.Right:
          case Keys.Down:
            // select the next location
            SelectNextLocation();
            break;
          case Keys.Left:
          case Keys.Up:
            // select the previous location.
            SelectPreviousLocation();
            break;
          case Keys.Return:
            if ( this.SelectedLocation != null )
            {
              // a location was activated.
              this.OnStatusChanged( LocationActivated );
            }
            break;
        }
      }
      finally
      {
        // The flag is reset in finally so a status handler that throws cannot leave the next
        // key-up armed.
        this.m_onMapKeyDown = false;
        base.OnMapKeyUp( e );
      }
    }

    /// <summary>
    /// Raises the <see cref="E:ActiveChanging"/> event.
    /// </summary>
    /// <param name="active">true means acive is changing to true; false means active is changing to false.</param>
    protected override void OnActiveChanging( bool active )
    {
      try
      {
        if ( active )
        {
          // make sure the layer was added to the map and its visible property is true
          if ( !ProjectManager.Project.MapPage.Map.MapGraphicLayers.Contains( m_browseLayer ) )
          {
            ProjectManager.Project.MapPage.Map.MapGraphicLayers.Add( m_browseLayer );
          }
          m_browseLayer.Visible = true;
          // make sure the selected locaiton is visible on the map 
          // if the visibility range is set to don't display.
          m_browseLayer.EnsureSelectedItemVisibility();
        }
        else if ( !active )
        {
          m_browseLayer.Visible = false;

          // remove it from the map.
          if ( ProjectManager.Project.MapPage.Map.MapGraphicLayers.Contains( m_browseLayer ) )
          {
            ProjectManager.Project.MapPage.Map.MapGraphicLayers.Remove( m_browseLayer );
          }
        }
      }
      finally
      {
        base.OnActiveChanging( active );
      }

      // Status codes are raised after base.OnActiveChanging so that handlers see the action
      // already active.
      if ( active )
      {
        // Only one status code is raised on activation. An empty layer takes priority, then the
        // first-run help tip, then selecting or reporting the selection.
        if ( m_browseLayer.Count == 0 )
        {
          // no features to browse.
          this.OnStatusChanged( NoFeaturesToBrowse );
        }
        else if ( !m_helpTextWasShown )
        {
          // show the help text.
          m_helpTextWasShown = true;
          // Marks that the help tip was shown on activation, so the first arrow key afterwards can
          // report the existing selection instead of moving it.
          m_showingHelpTextOnActivation = true;
          this.OnStatusChanged( ShowHelpTip );
        }
        else
        {
          if ( this.m_browseLayer.SelectedIndex == -1 )
          {
            // if no feature on the layer was selected, select the first one.
            SelectNextLocation();
          }
          else
          {
            // send a status code when the map action is activated notifying
            // the application that the selected location has changed.
            this.OnStatusChanged( NewLocationSelected );
          }
        }
      }
    }
    #endregion

    #region Helper Methods
    /// <summary>
    /// Determines the next location, changes the selection on the browse layer to this
    /// location (at the specified index), and sends a status code which the application
    /// might handle.
    /// </summary>
    private void SelectNextLocation()
    {
      // The first arrow key after the help tip reports the current selection without moving; with
      // no selection it falls through and selects the first or last feature.
      if ( this.m_showingHelpTextOnActivation == true )
      {
        this.m_showingHelpTextOnActivation = false;

        if ( m_browseLayer.SelectedIndex >= 0 )
        {
          this.OnStatusChanged( NewLocationSelected );
          return;
        }
      }

      // Count can drop to zero while the action is active; the selection is reset to -1 so it does
      // not point past the end.
      if ( m_browseLayer.Count == 0 )
      {
        m_browseLayer.SelectedIndex = -1;
        this.OnStatusChanged( NoFeaturesToBrowse );
        return;
      }

      int newSelectedIndex = m_browseLayer.SelectedIndex;

      // Wraps around; with Count 3, indexes go 0, 1, 2, 0. From -1, no selection, it starts at 0.
      if ( newSelectedIndex == ( this.m_browseLayer.Count - 1 ) )
      {
        // wrap at the end point back at the front.
        newSelectedIndex = 0;
      }
      else if ( newSelectedIndex == -1 )
      {
        // this occurs at the initial selection
        newSelectedIndex = 0;
      }
      else
      {
        newSelectedIndex++;
      }

      // perform the selection.
      this.m_browseLayer.SelectedIndex = newSelectedIndex;

      // send a status code when the map action is activated.
      this.OnStatusChanged( NewLocationSelected );
    }

    /// <summary>
    /// Determines the previous location, changes the selection on the browse layer to this
    /// location (at the specified index), and sends a status code which the application
    /// might handle.
    /// </summary>
    private void SelectPreviousLocation()
    {
      if ( this.m_showingHelpTextOnActivation == true )
      {
        this.m_showingHelpTextOnActivation = false;

        if ( m_browseLayer.SelectedIndex >= 0 )
        {
          this.OnStatusChanged( NewLocationSelected );
          return;
        }
      }

      if ( m_browseLayer.Count == 0 )
      {
        m_browseLayer.SelectedIndex = -1;
        this.OnStatusChanged( NoFeaturesToBrowse );
        return;
      }

      int newSelectedIndex = m_browseLayer.SelectedIndex;

      // Wraps backwards; with Count 3, indexes go 2, 1, 0, 2. From -1, no selection, it starts at
      // the last feature, 2.
      if ( newSelectedIndex == 0 )
      {
        // wrap at the front point back at the end.
        newSelectedIndex = m_browseLayer.Count - 1;
      }
      else if ( newSelectedIndex == -1 )
      {
        // this occurs at the initial selection
        newSelectedIndex = m_browseLayer.Count - 1;
      }
      else
      {
        newSelectedIndex--;
      }

      m_browseLayer.SelectedIndex = newSelectedIndex;
      // send a status code when the map action is activated.
      this.OnStatusChanged( NewLocationSelected );
    }
    #endregion

    protected override void Dispose( bool disposing )
    {
      // base.Dispose runs in finally so it is called on both the disposing and the finalizer path.
      try
      {
        if ( !disposing )
        {
          return;
        }
      }
      finally
      {
        base.Dispose( disposing );
      }
    }
  }
}
