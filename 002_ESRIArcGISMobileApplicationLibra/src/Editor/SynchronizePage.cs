/*
 * Drives two-way synchronization between the project's feature layers and its mobile service.
 * Posting sends local adds, edits and deletes, and getting data downloads chosen layers for an
 * area. Each operation sets a busy flag, refreshes the menus and the status panel, and starts an
 * asynchronous request. The service's RequestCompleted event, hooked in OnLoad, matches the
 * request and records errors and times in the SynchronizationModuleState. It then clears the flag,
 * and on Pocket PC it raises a bubble when the page is hidden. Credential failures open web
 * service or token dialogs and retry on OK, while LoadState/SaveState persist the state in a
 * ".sync" file and ReadXml/WriteXml carry the settings in task XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using System.Net;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Threading;

using Microsoft.WindowsMobile.Status;
using Microsoft.WindowsCE.Forms;

using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Native;
using ESRI.ArcGIS.Mobile.MobileServices;
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
	/// <summary>
	/// A page that also acts as a task, so it can be listed by name and description and saved or
	/// loaded as XML along with its post and get-data settings.
	/// </summary>
	public class SynchronizePage : PageBase, ITask
	{
		#region UI

		#region Nested Types

		/// <summary>
		/// Chooses which error string, status section and notification text an operation affects.
		/// </summary>
		private enum SyncType
		{
			PostUpdates = 0,
			GetData     = 1
		}

		#endregion

		#region Constants

		/// <summary>
		/// Height in pixels of the activity panel while synchronizing; the panel is collapsed to 0
		/// when idle.
		/// </summary>
		private const int m_syncPanelHeight = 50;

		#endregion

		#region Fields

		private System.ComponentModel.IContainer components = null;
		private FormNavigation FormNavigation;
		private MenuItem SettingsMenuItem;
		private MenuItem NetworkStatusMenuItem;
		private DynamicPanel DynamicPanel;
		private MenuItem PostUpdatesMenuItem;
		private MenuItem GetDataMenuItem;
		private MenuItem CancelMenuItem;
		private MenuItem Separator1;
		private MenuItem PostSettingsMenuItem;
		private MenuItem WebServiceSettingsMenuItem;
		private Panel SyncPanel;
		private ActivityIndicator syncIndicator;
		private MenuItem ViewUpdatesMenuItem;
		private MenuItem TokenSecuritySettingsMenuItem;
		private EsriHLineControl esriHLineControl1;

		#endregion

		#region Designer

		/// <summary>
		/// Builds the soft-key menu in the order post, get data, view updates, cancel, separator,
		/// settings submenu (post, web service, token) and network status, and stacks the title,
		/// dynamic and sync panels through their child indexes.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SynchronizePage));
			this.FormNavigation = new FormNavigation(this.components);
			this.SettingsMenuItem = new System.Windows.Forms.MenuItem();
			this.PostSettingsMenuItem = new System.Windows.Forms.MenuItem();
			this.WebServiceSettingsMenuItem = new System.Windows.Forms.MenuItem();
			this.TokenSecuritySettingsMenuItem = new System.Windows.Forms.MenuItem();
			this.NetworkStatusMenuItem = new System.Windows.Forms.MenuItem();
			this.PostUpdatesMenuItem = new System.Windows.Forms.MenuItem();
			this.GetDataMenuItem = new System.Windows.Forms.MenuItem();
			this.DynamicPanel = new DynamicPanel();
			this.Separator1 = new System.Windows.Forms.MenuItem();
			this.CancelMenuItem = new System.Windows.Forms.MenuItem();
			this.SyncPanel = new System.Windows.Forms.Panel();
			this.esriHLineControl1 = new EsriHLineControl();
			this.syncIndicator = new ActivityIndicator();
			this.ViewUpdatesMenuItem = new System.Windows.Forms.MenuItem();
			this.SyncPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// RightSoftKey
			// 
			this.RightSoftKey.MenuItems.Add(this.PostUpdatesMenuItem);
			this.RightSoftKey.MenuItems.Add(this.GetDataMenuItem);
			this.RightSoftKey.MenuItems.Add(this.ViewUpdatesMenuItem);
			this.RightSoftKey.MenuItems.Add(this.CancelMenuItem);
			this.RightSoftKey.MenuItems.Add(this.Separator1);
			this.RightSoftKey.MenuItems.Add(this.SettingsMenuItem);
			this.RightSoftKey.MenuItems.Add(this.NetworkStatusMenuItem);
			resources.ApplyResources(this.RightSoftKey, "RightSoftKey");
			// 
			// TitlePanel
			// 
			resources.ApplyResources(this.TitlePanel, "TopPanel");
			// 
			// FormNavigation
			// 
			this.FormNavigation.Form = this;
			// 
			// SettingsMenuItem
			// 
			this.SettingsMenuItem.MenuItems.Add(this.PostSettingsMenuItem);
			this.SettingsMenuItem.MenuItems.Add(this.WebServiceSettingsMenuItem);
			this.SettingsMenuItem.MenuItems.Add(this.TokenSecuritySettingsMenuItem);
			resources.ApplyResources(this.SettingsMenuItem, "SettingsMenuItem");
			this.SettingsMenuItem.Click += new System.EventHandler(this.SettingsMenuItemClick);
			// 
			// PostSettingsMenuItem
			// 
			resources.ApplyResources(this.PostSettingsMenuItem, "PostSettingsMenuItem");
			this.PostSettingsMenuItem.Click += new System.EventHandler(this.PostSettingsMenuItemClick);
			// 
			// WebServiceSettingsMenuItem
			// 
			resources.ApplyResources(this.WebServiceSettingsMenuItem, "WebServiceSettingsMenuItem");
			this.WebServiceSettingsMenuItem.Click += new System.EventHandler(this.WebServiceSettingsMenuItemClick);
			// 
			// TokenSecuritySettingsMenuItem
			// 
			resources.ApplyResources(this.TokenSecuritySettingsMenuItem, "TokenSecuritySettingsMenuItem");
			this.TokenSecuritySettingsMenuItem.Click += new System.EventHandler(this.TokenSecuritySettingsMenuItem_Click);
			// 
			// NetworkStatusMenuItem
			// 
			resources.ApplyResources(this.NetworkStatusMenuItem, "NetworkStatusMenuItem");
			this.NetworkStatusMenuItem.Click += new System.EventHandler(this.NetworkStatusMenuItemClick);
			// 
			// PostUpdatesMenuItem
			// 
			resources.ApplyResources(this.PostUpdatesMenuItem, "PostUpdatesMenuItem");
			this.PostUpdatesMenuItem.Click += new System.EventHandler(this.PostUpdatesMenuItemClick);
			// 
			// GetDataMenuItem
			// 
			resources.ApplyResources(this.GetDataMenuItem, "GetDataMenuItem");
			this.GetDataMenuItem.Click += new System.EventHandler(this.GetDataMenuItemClick);
			// 
			// DynamicPanel
			// 
			resources.ApplyResources(this.DynamicPanel, "DynamicPanel");
			this.DynamicPanel.Name = "DynamicPanel";
			// 
			// Separator1
			// 
			resources.ApplyResources(this.Separator1, "Separator1");
			// 
			// CancelMenuItem
			// 
			resources.ApplyResources(this.CancelMenuItem, "CancelMenuItem");
			this.CancelMenuItem.Click += new System.EventHandler(this.CancelMenuItemClick);
			// 
			// SyncPanel
			// 
			this.SyncPanel.Controls.Add(this.esriHLineControl1);
			this.SyncPanel.Controls.Add(this.syncIndicator);
			resources.ApplyResources(this.SyncPanel, "SyncPanel");
			this.SyncPanel.Name = "SyncPanel";
			// 
			// esriHLineControl1
			// 
			resources.ApplyResources(this.esriHLineControl1, "esriHLineControl1");
			this.esriHLineControl1.Name = "esriHLineControl1";
			// 
			// syncIndicator
			// 
			resources.ApplyResources(this.syncIndicator, "syncIndicator");
			this.syncIndicator.Name = "syncIndicator";
			// 
			// ViewUpdatesMenuItem
			// 
			resources.ApplyResources(this.ViewUpdatesMenuItem, "ViewUpdatesMenuItem");
			this.ViewUpdatesMenuItem.Click += new System.EventHandler(this.ViewUpdatesMenuItemClick);
			// 
			// SynchronizePage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.DynamicPanel);
			this.Controls.Add(this.SyncPanel);
			this.Name = "SynchronizePage";
			this.Controls.SetChildIndex(this.SyncPanel, 0);
			this.Controls.SetChildIndex(this.TitlePanel, 0);
			this.Controls.SetChildIndex(this.DynamicPanel, 0);
			this.SyncPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		#region Constructor

		/// <summary>
		/// The two "view errors" link labels are created once here and re-added to the dynamic
		/// panel whenever the status is rebuilt.
		/// </summary>
		public SynchronizePage()
		{
			InitializeComponent();

			this.DynamicPanel.FormNavigation = FormNavigation;
			this.DynamicPanel.TabStop = false;

			// Placeholder state, used until LoadState replaces it with the saved or fresh one.
			this.m_state = new SynchronizationModuleState();

			this.m_postLinkLabel = new EsriLinkLabel(Properties.Resources.ViewErrors);
			this.m_postLinkLabel.TabStop = true;
			this.m_postLinkLabel.LinkActivated += new EventHandler(ViewPostUpdatesErrorsLinkLabelClick);

			this.m_getDataLinkLabel = new EsriLinkLabel(Properties.Resources.ViewErrors);
			this.m_getDataLinkLabel.TabStop = true;
			this.m_getDataLinkLabel.LinkActivated += new EventHandler(ViewGetDataErrorsLinkLabelClick);

			// The notification bubble exists only on Pocket PC; elsewhere the field stays null and
			// ShowNotification returns at once.
			if ( WindowsApi.IsPocketPC )
			{
				this.m_syncCompleteNotification = new Notification();
				this.m_syncCompleteNotification.ResponseSubmitted += new ResponseSubmittedEventHandler(SyncCompleteNotification_ResponseSubmitted);
			}
		}

		#endregion

		#region Methods

		protected override void OnLoad(EventArgs e)
		{
			if(!string.IsNullOrEmpty(this.TaskName))
			{
				this.TitlePanel.Text = this.TaskName;
			}
			// Completions of every mobile service request arrive here; Dispose removes this
			// handler.
			ProjectManager.Project.MobileService.RequestCompleted += new EventHandler<RequestCompletedEventArgs>(RequestCompleted);
			//remove layers from GetDataSettings if they don't currently exist
			//this allows them to be ignored for the current session
			if (this.m_getDataSettings != null)
			{
				// Walks the list backwards so RemoveAt never shifts an index not yet visited; with
				// three names where only the one at index 1 is missing, it is removed and index 0
				// is still checked correctly.
				int compCnt = m_getDataSettings.LayerNames.Count - 1;
				while (compCnt >= 0)
				{
					if(ProjectManager.Project.FindFeatureLayer(m_getDataSettings.LayerNames[compCnt]) == null)
					{
						m_getDataSettings.LayerNames.RemoveAt(compCnt);
					}
					compCnt--;
				}
			}
			base.OnLoad(e);
		}

		/// <summary>
		/// The user is now looking at the page, so any pending bubble is hidden and both the menus
		/// and the status panel are rebuilt before focus and the left soft-key label are set.
		/// </summary>
		public override void ActivateModule()
		{
			if ( null != m_syncCompleteNotification )
			{
				m_syncCompleteNotification.Visible = false;
			}

			this.UpdateStatusUI();
			this.UpdateSynchronizingUI();

			if ( m_postLinkLabel.Parent == this.DynamicPanel )
			{
				m_postLinkLabel.Focus();
			}
			else if ( m_getDataLinkLabel.Parent == DynamicPanel )
			{
				m_getDataLinkLabel.Focus();
			}

			// The left soft key is labelled after the page that opened this one, falling back to
			// Back for any other page.
			if ( this.PreviousModule == ProjectManager.Project.TasksPage )
			{
				this.LeftSoftKey.Text = Properties.Resources.Tasks;
			}
			else if ( this.PreviousModule == ProjectManager.Project.MapPage )
			{
				this.LeftSoftKey.Text = Properties.Resources.Map;
			}
			else
			{
				this.LeftSoftKey.Text = Properties.Resources.Back;
			}

			base.ActivateModule();
		}

		/// <summary>
		/// Stops the activity animation while the page is not shown; ActivateModule restarts it if
		/// a sync is still running.
		/// </summary>
		public override void DeactivateModule()
		{
			this.syncIndicator.Stop();

			base.DeactivateModule();
		}

		#endregion

		#region Synchronization

		#region Private Props and Methods

		private GetDataSettings m_getDataSettings = new GetDataSettings();
		private PostUpdatesSettings m_postUpdatesSettings = new PostUpdatesSettings();

		/// <summary>
		/// Sums added, updated and deleted feature counts over every feature layer; HasUpdates
		/// reads these totals, so this must run before it, as UpdateStatusUI does.
		/// </summary>
		private void QueryDeviceStatus()
		{
			this.m_created  = 0;
			this.m_modified = 0;
			this.m_deleted  = 0;

			foreach(FeatureLayer layer in ProjectManager.Project.EnumerateFeatureLayers())
			{
				this.m_created  += layer.GetFeatureCount(EditState.Added);
				this.m_modified += layer.GetFeatureCount(EditState.Updated);
				this.m_deleted  += layer.GetFeatureCount(EditState.Deleted);
			}
		}

		/// <summary>
		/// Built once from the project file information and then cached for LoadState and
		/// SaveState.
		/// </summary>
		private string FileName
		{
			get
			{
				if ( string.IsNullOrEmpty( this.m_fileName ) )
				{
					this.m_fileName = ProjectManager.Project.ProjectFileInfo.ConstructSettingsFileName(".sync");
				}

				return this.m_fileName;
			}
		}

		/// <summary>
		/// Any non-empty error text from the last post counts as a failed run.
		/// </summary>
		private bool LastPostUpdatesHadErrors
		{
			get
			{
				return ! string.IsNullOrEmpty(this.State.LastPostUpdatesErrors);
			}
		}

		private bool LastGetDataHadErrors
		{
			get
			{
				return ! string.IsNullOrEmpty(this.State.LastGetDataErrors);
			}
		}

		/// <summary>
		/// When called off the UI thread, for example from a request completion, it reposts itself
		/// with BeginInvoke and returns, so the controls are only touched on their own thread.
		/// </summary>
		private void UpdateSynchronizingUI()
		{
			if ( this.InvokeRequired )
			{
				this.BeginInvoke(new ThreadStart(delegate() { this.UpdateSynchronizingUI(); }));
				return;
			}

			// Starting operations and changing settings are disabled while busy; only Cancel is
			// enabled then.
			PostUpdatesMenuItem.Enabled = ! IsSynchronizing;
			GetDataMenuItem.Enabled     = ! IsSynchronizing;
			SettingsMenuItem.Enabled    = ! IsSynchronizing;
			CancelMenuItem.Enabled      = IsSynchronizing;

			if ( this.IsSynchronizing )
			{
				this.SyncPanel.Height = m_syncPanelHeight;
			}
			else
			{
				this.SyncPanel.Height = 0;
			}

			if ( this.IsSynchronizing )
			{
				this.syncIndicator.Start();
			}
			else
			{
				this.syncIndicator.Stop();
			}
		}

		/// <summary>
		/// Clears and rebuilds the whole status panel on each call, in three sections: counts of
		/// local edits, the post status and the get-data status.
		/// </summary>
		private void UpdateStatusUI()
		{
			if ( this.InvokeRequired )
			{
				this.BeginInvoke(new ThreadStart(delegate() { this.UpdateStatusUI(); }));
				return;
			}

			this.DynamicPanel.ClearDynamicControls();

			// Updates
			this.QueryDeviceStatus();

			this.DynamicPanel.AddGroupLabel(Properties.Resources.UpdatesOnDevice);

			if ( this.HasUpdates )
			{
				this.DynamicPanel.AddLabel( this.m_created.ToString(CultureInfo.CurrentUICulture.NumberFormat) + " " + Properties.Resources.Created );
				this.DynamicPanel.AddLabel( this.m_modified.ToString(CultureInfo.CurrentUICulture.NumberFormat) + " " + Properties.Resources.Modified );
				this.DynamicPanel.AddLabel( this.m_deleted.ToString(CultureInfo.CurrentUICulture.NumberFormat) + " " + Properties.Resources.Deleted );
			}
			else
			{
				this.DynamicPanel.AddLabel(Properties.Resources.NoneInBrackets);
			}

			// Post Updates Status
			if ( this.m_postingUpdates )
			{
				this.DynamicPanel.AddGroupLabel(Properties.Resources.PostingUpdatesEllipsis);
			}
			else if ( this.State.LastPostUpdatesTime.Ticks != 0 )
			{
				this.DynamicPanel.AddGroupLabel(Properties.Resources.LastPostUpdatesOperation);
				this.DynamicPanel.AddLabel( this.State.LastPostUpdatesTime.ToString(CultureInfo.CurrentUICulture.NumberFormat) );

				if ( this.LastPostUpdatesHadErrors )
				{
					this.DynamicPanel.AddControl(this.m_postLinkLabel, 5);
				}
				else
				{
					this.DynamicPanel.AddLabel(Properties.Resources.PostUpdatesSucceeded);
				}
			}

			// Get Data Status
			if ( this.m_gettingData )
			{
				this.DynamicPanel.AddGroupLabel(Properties.Resources.GettingDataEllipsis);
			}
			else if ( this.State.LastGetDataTime.Ticks != 0 )
			{
				this.DynamicPanel.AddGroupLabel(Properties.Resources.LastGetDataOperation);
				this.DynamicPanel.AddLabel( this.State.LastGetDataTime.ToString() );

				if ( this.LastGetDataHadErrors )
				{
					this.DynamicPanel.AddControl(this.m_getDataLinkLabel, 5);
				}
				else
				{
					this.DynamicPanel.AddLabel(Properties.Resources.GetDataSucceeded);
				}
			}

			// Focus goes to the post errors link first, then the get-data one, when either is
			// shown.
			if ( this.m_postLinkLabel.Parent == this.DynamicPanel )
			{
				m_postLinkLabel.Focus();
			}
			else if ( this.m_getDataLinkLabel.Parent == DynamicPanel )
			{
				m_getDataLinkLabel.Focus();
			}
		}

		/// <summary>
		/// Opens the error list page on the text gathered during the last post.
		/// </summary>
		private void ViewPostUpdatesErrorsLinkLabelClick(object sender, EventArgs e)
		{
			ViewErrorsPage errorsPage = new ViewErrorsPage(this.State.LastPostUpdatesErrors);
			Flow.GoForward(errorsPage);
		}

		private void ViewGetDataErrorsLinkLabelClick(object sender, EventArgs e)
		{
			ViewErrorsPage errorsPage = new ViewErrorsPage(this.State.LastGetDataErrors);
			Flow.GoForward(errorsPage);
		}

		/// <summary>
		/// Clears the previous errors before starting so the new run reports only its own, and
		/// keeps the returned request so RequestCompleted can recognise its completion.
		/// </summary>
		protected void PostUpdates()
		{
			this.m_postingUpdates = true;
			this.State.LastPostUpdatesErrors = null;

			UpdateSynchronizingUI();
			UpdateStatusUI();

			m_postFeaturesRequest = ProjectManager.Project.MobileService.PostFeaturesAsync(null);
		}

		/// <summary>
		/// Remembers the area so a credential retry can rerun the same request, then maps each
		/// configured layer name to the service layer of that name.
		/// </summary>
		internal protected void GetData(Envelope refreshArea)
		{
			m_lastGetDataArea = refreshArea;
			this.m_gettingData = true;
			this.State.LastGetDataErrors = null;

			UpdateSynchronizingUI();
			UpdateStatusUI();

			this.m_getDataRequests = null;
			if (this.GetDataSettings.LayerNames.Count > 0)
			{
				MobileServiceLayer[] layers = new MobileServiceLayer[GetDataSettings.LayerNames.Count];
				for (int i = 0; i < GetDataSettings.LayerNames.Count; i++)
				{
					layers[i] = (MobileServiceLayer)ProjectManager.Project.MobileService.Layers[GetDataSettings.LayerNames[i]];
				}

				this.m_getDataRequests = ProjectManager.Project.MobileService.GetDataAsync(refreshArea, 0, true, null, layers);
			}

			// With no layers configured, or no requests returned, nothing will complete later, so
			// the run is finished here: the time is stamped, the UI refreshed and the bubble
			// shown.
			if ( null == this.m_getDataRequests || this.m_getDataRequests.Count == 0 )
			{
				this.m_gettingData = false;
				this.State.LastGetDataTime = DateTime.Now;

				this.UpdateSynchronizingUI();
				this.UpdateStatusUI();

				this.ShowNotification(SyncType.GetData);
			}
		}

		/// <summary>
		/// Turns an exception into a readable message: WebException through
		/// Utility.GetErrorMessage, RequestException by its error code, OutOfMemoryException by a
		/// fixed text and anything else as unknown. A null exception adds nothing.
		/// </summary>
		private void AppendToErrorString(Exception ex, SyncType syncType)
		{
			if ( null == ex )
			{
				return;
			}

			WebException wEx                = null;
			RequestException rEx            = null;
			OutOfMemoryException memoryEx = null;

			if ((wEx = ex as WebException) != null)
			{
				AppendToErrorString(Utility.GetErrorMessage(wEx), syncType);
			}
			
			else if ((rEx = ex as RequestException) != null)
			{
				switch ( rEx.ErrorCode )
				{
					case RequestErrorCode.CannotStartEditingSession:
						AppendToErrorString(Properties.Resources.RequestErrorCode_CannotStartEditing, syncType);
						break;
					case RequestErrorCode.InvalidChildVersion:
						AppendToErrorString(Properties.Resources.RequestErrorCode_InvalidChildVersion, syncType);
						break;
					case RequestErrorCode.CannotCreateVersion:
						AppendToErrorString(Properties.Resources.RequestErrorCode_CannotCreateVersion, syncType);
						break;
					case RequestErrorCode.InvalidParentVersion:
						AppendToErrorString(Properties.Resources.RequestErrorCode_InvalidParentVersion, syncType);
						break;
					case RequestErrorCode.VersionAlreadyExists:
						AppendToErrorString(Properties.Resources.RequestErrorCode_VersionalreadyExists, syncType);
						break;
					case RequestErrorCode.NonVersionedWorkspace:
						AppendToErrorString(Properties.Resources.RequestErrorCode_NonVersionedWorkspace, syncType);
						break;
					case RequestErrorCode.InvalidWorkspace:
						AppendToErrorString(Properties.Resources.RequestErrorCode_InvalidWorkspace, syncType);
						break;
					case RequestErrorCode.InvalidLayer:
						AppendToErrorString(Properties.Resources.RequestErrorCode_InvalidLayer, syncType);
						break;
					case RequestErrorCode.FeatureChecksumError:
						AppendToErrorString(Properties.Resources.RequestErrorCode_ChecksumError, syncType);
						break;
					case RequestErrorCode.FatalServerError:
						AppendToErrorString(Properties.Resources.RequestErrorCode_FatalServerError, syncType);
						break;
					// Even the no-error code appends its resource text, so the run is still shown
					// with errors.
					case RequestErrorCode.NoError:
						AppendToErrorString(Properties.Resources.RequestErrorCode_NoError, syncType);
						break;
					default:
						AppendToErrorString(Properties.Resources.UnknownError, syncType);
						break;
				}
			}

			else if ((memoryEx = ex as OutOfMemoryException) != null)
			{
				AppendToErrorString(Properties.Resources.OutOfMemoryError, syncType);
			}
			else
			{
				AppendToErrorString(Properties.Resources.UnknownError, syncType);
			}
		}

		/// <summary>
		/// Formats per-layer, per-id errors as the layer name followed by "id: message" lines; a
		/// layer Roads with ids 12 and 15 gives "Roads\r\n12: a\r\n15: b", and a further layer
		/// starts on a new line. The result is always filed as a post error.
		/// </summary>
		private void AppendToErrorString(Dictionary<string,Dictionary<int,string>> errors)
		{
			if (errors == null || errors.Count == 0)
				return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, Dictionary<int, string>> layerPair in errors)
			{
				if (sb.Length > 0)
				{
					sb.Append("\r\n");
				}
				sb.Append(layerPair.Key);
				foreach (KeyValuePair<int, string> idPair in layerPair.Value)
				{
					sb.Append(String.Format(CultureInfo.CurrentUICulture.NumberFormat, "\r\n{0}: {1}", idPair.Key, idPair.Value));
				}
			}
			AppendToErrorString(sb.ToString(), SyncType.PostUpdates);
		}

		/// <summary>
		/// Concatenation with a null string yields just the new text, so the first error needs no
		/// seed; appending "B" to "A" gives "A\r\nB".
		/// </summary>
		private void AppendToErrorString(string error, SyncType syncType)
		{
			if ( SyncType.PostUpdates == syncType )
			{
				// Separate errors with new lines, unless it's the first error
				if ( ! string.IsNullOrEmpty( this.State.LastPostUpdatesErrors ) )
				{
					this.State.LastPostUpdatesErrors += "\r\n";
				}

				this.State.LastPostUpdatesErrors += error;
			}
			else if ( SyncType.GetData == syncType )
			{
				// Separate errors with new lines, unless it's the first error
				if ( ! string.IsNullOrEmpty( this.State.LastGetDataErrors ) )
				{
					this.State.LastGetDataErrors += "\r\n";
				}

				this.State.LastGetDataErrors += error;
			}
		}

		#region RequestCompleted

		private EsriLinkLabel m_postLinkLabel;
		private EsriLinkLabel m_getDataLinkLabel;

		/// <summary>
		/// Watches the cradled connection state; created once in LoadState.
		/// </summary>
		private Microsoft.WindowsMobile.Status.SystemState m_cradlePresent;

		private string m_fileName;

		/// <summary>
		/// Outstanding get-data requests; each is removed as it completes and the list is set to
		/// null when the run ends or is cancelled.
		/// </summary>
		private IList<Request> m_getDataRequests;
		/// <summary>
		/// The single outstanding post request, compared by reference in RequestCompleted.
		/// </summary>
		private PostFeaturesRequest m_postFeaturesRequest;

		/// <summary>
		/// Busy flags behind IsSynchronizing and the "in progress" status headings.
		/// </summary>
		private bool m_postingUpdates;
		private bool m_gettingData;

		/// <summary>
		/// Totals from the last QueryDeviceStatus call.
		/// </summary>
		private int m_created;
		private int m_modified;
		private int m_deleted;

		private Notification m_syncCompleteNotification;

		private SynchronizationModuleState m_state;

		/// <summary>
		/// Tracks the envelope for the area the user synchronized last
		/// </summary>
		private Envelope m_lastGetDataArea = null;

		/// <summary>
		/// CompareExchange with 1 and 1 only reads the unauthorized flag; any completion arriving
		/// while it is 1 is dropped. The flag is raised only while get-data requests are being
		/// cleared and cancelled after a credential failure.
		/// </summary>
		private void RequestCompleted(object sender, RequestCompletedEventArgs e)
		{
			if (Interlocked.CompareExchange(ref m_getDataUnauthorized, 1, 1) == 1)
			{
				return;
			}

			// A Post Updates completion finishes the post in a single step. When credentials are
			// needed, a prompt is queued and the request is resubmitted on OK. The code below
			// still records the errors, sets the time and clears the request at once, so the
			// dialog works on a local copy of the request and restores it on OK.
			if (e.Request == this.m_postFeaturesRequest)
			{
				WebException webEx = e.Error as WebException;
				// Kept in a local because the field is set to null below, before the queued dialog
				// runs.
				PostFeaturesRequest postRequest = this.m_postFeaturesRequest;
				// BeginInvoke only queues the dialog on the UI thread, so the bookkeeping below
				// runs first and the dialog later re-marks the post as in progress on OK.
				if (ProjectManager.CheckForWebServiceSecurity(webEx))
				{
					this.BeginInvoke(new ThreadStart(delegate()
					{
						WebServiceSettingsPage webServiceSettingsPage = new WebServiceSettingsPage(this, Properties.Resources.ConnectionFailedPleaseEnterCredentials);
						DialogResult dlgResult = webServiceSettingsPage.ActivateModuleDialog();
						if (dlgResult == DialogResult.OK)
						{
							this.m_postFeaturesRequest = postRequest;
							this.m_postingUpdates = true;
							this.State.LastPostUpdatesErrors = null;
							this.UpdateSynchronizingUI();
							this.UpdateStatusUI();
							postRequest.Resubmit();
						}
					}));
				}
				else if (ProjectManager.CheckForTokenSecurity(webEx))
				{
					this.BeginInvoke(new ThreadStart(delegate()
					{
						TokenSecuritySettingsPage tokenSettingsPage = new TokenSecuritySettingsPage(this, Properties.Resources.ConnectionFailedPleaseEnterCredentials);
						DialogResult dlgResult = tokenSettingsPage.ActivateModuleDialog();
						if (dlgResult == DialogResult.OK)
						{
							this.m_postFeaturesRequest = postRequest;
							this.m_postingUpdates = true;
							this.State.LastPostUpdatesErrors = null;
							this.UpdateSynchronizingUI();
							this.UpdateStatusUI();
							postRequest.Resubmit();
						}
					}));
				}
				// The request's per-layer errors are added first, then any transport or request
				// exception.
				this.AppendToErrorString(this.m_postFeaturesRequest.Errors);
				this.AppendToErrorString(e.Error, SyncType.PostUpdates);

				this.State.LastPostUpdatesTime = DateTime.Now;
				this.m_postingUpdates = false;
				this.m_postFeaturesRequest = null;

				this.UpdateSynchronizingUI();
				this.UpdateStatusUI();

				this.ShowNotification(SyncType.PostUpdates);
			}
			else if (this.m_getDataRequests != null && this.m_getDataRequests.Contains(e.Request))
			{
				if (e.Error != null)
				{
					MethodInvoker methodInvoker = null;
					WebException webEx = e.Error as WebException;
					bool needWebServiceCredentials = ProjectManager.CheckForWebServiceSecurity(webEx);
					bool needTokenSecurityCredentials = ProjectManager.CheckForTokenSecurity(webEx);
					// A credential failure aborts the whole run instead of being recorded as an
					// error.
					if (needWebServiceCredentials || needTokenSecurityCredentials)
					{
						if (Interlocked.CompareExchange(ref m_getDataUnauthorized, 1, 1) == 1)
						{
							return;
						}
						// The flag is held at 1 across Clear and CancelAsyncRequests so
						// completions raised during cancelling are dropped at the top of this
						// handler, then reset to 0.
						Interlocked.Exchange(ref m_getDataUnauthorized, 1);
						this.m_getDataRequests.Clear();
						ProjectManager.Project.MobileService.CancelAsyncRequests();
						Interlocked.Exchange(ref m_getDataUnauthorized, 0);
						if (methodInvoker == null)
						{
							methodInvoker = delegate()
								{
									DialogResult dlgResult = DialogResult.Cancel;
									if (needWebServiceCredentials)
									{
										WebServiceSettingsPage webServiceSettingsPage =
											new WebServiceSettingsPage(this, Properties.Resources.ConnectionFailedPleaseEnterCredentials);
										dlgResult = webServiceSettingsPage.ActivateModuleDialog();
									}
									else if (needTokenSecurityCredentials)
									{
										TokenSecuritySettingsPage tokenSettingsPage =
											new TokenSecuritySettingsPage(this, Properties.Resources.ConnectionFailedPleaseEnterCredentials);
										dlgResult = tokenSettingsPage.ActivateModuleDialog();
									}
									// OK reruns GetData over the remembered area, which builds a
									// fresh request list.
									if (dlgResult == DialogResult.OK)
									{
										this.GetData(this.m_lastGetDataArea);
										return;
									}
									// Cancel ends the run without stamping a time or adding
									// errors, so the status keeps showing the previous result.
									if (dlgResult == DialogResult.Cancel)
									{
										this.m_gettingData = false;
										this.m_getDataRequests = null;

										this.UpdateSynchronizingUI();
										this.UpdateStatusUI();
									}
							};
						}
						// Invoke is synchronous, so this handler waits until the dialog closes.
						this.Invoke(methodInvoker);
						return;
					}
					// Other errors are recorded, and the request still counts as finished below.
					this.AppendToErrorString(e.Error, SyncType.GetData);
				}

				this.m_getDataRequests.Remove(e.Request);

				// The last outstanding request closes the run.
				if (this.m_getDataRequests.Count == 0)
				{
					this.m_gettingData       = false;
					this.m_getDataRequests   = null;
					this.State.LastGetDataTime = DateTime.Now;

					this.UpdateSynchronizingUI();
					this.UpdateStatusUI();

					this.ShowNotification(SyncType.GetData);
				}
			}
		}
		#endregion

		/// <summary>
		/// Cancels whichever operations are running; no error text is written and the last times
		/// are left unchanged. The wait cursor is restored in finally even if cancelling throws.
		/// </summary>
		private void CancelMenuItemClick(object sender, EventArgs e)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;

				if ( this.m_getDataRequests != null && this.m_getDataRequests.Count > 0 )
				{
					this.m_getDataRequests.Clear();
					ProjectManager.Project.MobileService.CancelAsyncRequests();
					this.m_getDataRequests = null;

					this.m_gettingData = false;
				}

				if ( this.m_postFeaturesRequest != null)
				{
					// The field is cleared first so a completion for this request no longer
					// matches the post branch of RequestCompleted.
					this.m_postFeaturesRequest = null;
					ProjectManager.Project.MobileService.CancelAsyncRequests();

					this.m_postingUpdates = false;
				}

				this.UpdateSynchronizingUI();
				this.UpdateStatusUI();
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Shows a bubble only on Pocket PC and only while the page is hidden, since a visible page
		/// already shows the status. It is marked critical when the last run of that kind had
		/// errors.
		/// </summary>
		private void ShowNotification(SyncType syncType)
		{
			if ( null == this.m_syncCompleteNotification )
			{
				return;
			}

			if ( this.InvokeRequired )
			{
				this.BeginInvoke(new ThreadStart(delegate() { this.ShowNotification(syncType); }));
				return;
			}

			if ( this.Visible )
			{
				return;
			}

			string title       = string.Empty;
			bool criticalAlert = false;

			if( syncType == SyncType.PostUpdates )
			{
				if ( this.LastPostUpdatesHadErrors )
				{
					title         = Properties.Resources.ErrorsOccurredWhilePostingUpdates;
					criticalAlert = true;
				}
				else
				{
					title         = Properties.Resources.PostUpdatesSucceeded;
					criticalAlert = false;
				}
			}
			else if ( syncType == SyncType.GetData )
			{
				if ( this.LastGetDataHadErrors )
				{
					title         = Properties.Resources.ErrorsOccurredWhileGettingData;
					criticalAlert = true;
				}
				else
				{
					title         = Properties.Resources.GetDataSucceeded;
					criticalAlert = false;
				}
			}

			// The href values "viewStatus" and "dismiss" are the responses checked in
			// SyncCompleteNotification_ResponseSubmitted, so they must stay in step.
			StringBuilder htmlText = new StringBuilder();

			htmlText.Append("<html><body>");
			htmlText.Append("<b>" + title + "</b><br><br>");
			htmlText.Append("<a href=\"viewStatus\">" + Properties.Resources.ViewStatus + "</a><br>");
			htmlText.Append("<a href=\"dismiss\">Dismiss</a>");
			htmlText.Append("</body></html>");

			m_syncCompleteNotification.Text = htmlText.ToString();
			m_syncCompleteNotification.Critical = criticalAlert;
			m_syncCompleteNotification.Visible = true;
		}

		private void SyncCompleteNotification_ResponseSubmitted(object sender, ResponseSubmittedEventArgs e)
		{
			if ( "dismiss" == e.Response)
			{
				m_syncCompleteNotification.Visible = false;
			}
			else if ( "viewStatus" == e.Response )
			{
				// Navigates back to this page, where ActivateModule hides the bubble as well.
				Flow.GoForward(this);
				m_syncCompleteNotification.Visible = false;
			}
		}

		private void NetworkStatusMenuItemClick(object sender, EventArgs e)
		{
			Flow.GoForward( new Status.NetworkStatusPage() );
		}

		#endregion

		#region Public Props and Methods

		/// <summary>
		/// Reflects the counts from the last QueryDeviceStatus call, not the layers' current state.
		/// </summary>
		public bool HasUpdates
		{
			get
			{
				return this.m_created > 0 || this.m_modified > 0 || this.m_deleted > 0;
			}
		}
		/// <summary>
		/// True while either a post or a get-data run is in progress.
		/// </summary>
		public bool IsSynchronizing
		{
			get
			{
				return m_postingUpdates || m_gettingData;
			}
		}
		public SynchronizationModuleState State
		{
			get
			{
				return m_state;
			}
		}

		/// <summary>
		/// A missing file yields a fresh state, otherwise the saved one is deserialized. The cradle
		/// watcher is hooked only once, and the handler is then called directly so a device that is
		/// already cradled can post at once.
		/// </summary>
		public void LoadState()
		{
			FileStream fs = null;

			try
			{
				if ( ! File.Exists(FileName)) {
					m_state = new SynchronizationModuleState();
				} else {
					fs = new FileStream(FileName, FileMode.Open);
				
					XmlSerializer xs = new XmlSerializer(typeof(SynchronizationModuleState));
					m_state = (SynchronizationModuleState)xs.Deserialize(fs);
				}
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
				}
			}

			if ( null == m_cradlePresent )
			{
				m_cradlePresent = new Microsoft.WindowsMobile.Status.SystemState(Microsoft.WindowsMobile.Status.SystemProperty.ConnectionsCradled);
				m_cradlePresent.Changed += new Microsoft.WindowsMobile.Status.ChangeEventHandler(CradlePresentChanged);
			}

			// The handler ignores its arguments and reads the cradle state itself, so nulls are
			// enough here.
			CradlePresentChanged(null, null);
		}

		/// <summary>
		/// FileMode.Create replaces any earlier file with the current state.
		/// </summary>
		public void SaveState()
		{
			FileStream fs = null;

			try
			{
				fs = new FileStream(this.FileName, FileMode.Create);

				XmlSerializer xs = new XmlSerializer(typeof(SynchronizationModuleState));

				xs.Serialize(fs, this.m_state);
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
				}
			}
		}

		/// <summary>
		/// Runs only when auto-post is enabled; a post is started when the device is cradled and
		/// nothing is already synchronizing.
		/// </summary>
		private void CradlePresentChanged(object sender, Microsoft.WindowsMobile.Status.ChangeEventArgs args)
		{
			if ( ! this.PostUpdatesSettings.AutoPostWhenCradled )
			{
				return;
			}

			if ( Microsoft.WindowsMobile.Status.SystemState.CradlePresent && ! this.IsSynchronizing )
			{
				this.PostUpdates();
			}
		}

		/// <summary>
		/// Closing during a run shows a warning, then cancels the run before the base close
		/// proceeds.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			if (this.m_gettingData || this.m_postingUpdates)
			{
				MessageBox.Show(Properties.Resources.SyncInProgressWillBeCancelled, 
					Properties.Resources.Warning, MessageBoxButtons.OK, 
					MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				this.CancelMenuItemClick(null, EventArgs.Empty);
			}

			base.OnClosing(e);
		}

		#endregion

		#endregion

		#endregion

		#region ModuleBase Members

		public override System.Drawing.Bitmap SmallIcon
		{
			get
			{
				return ApplicationManager.GetResourceIcon("Synchronize", IconSize.Small);
			}
		}

		public override System.Drawing.Bitmap LargeIcon
		{
			get
			{
				return ApplicationManager.GetResourceIcon("Synchronize", IconSize.Large);
			}
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// The parent Settings item opens the refresh-area menu page.
		/// </summary>
		private void SettingsMenuItemClick(object sender, EventArgs e)
		{
			RefreshAreaMenuPage menu = new RefreshAreaMenuPage();
			Flow.GoForward(menu);
		}

		private void PostUpdatesMenuItemClick(object sender, EventArgs e)
		{
			PostUpdates();
		}
		/// <summary>
		/// Get Data does not start a download itself; it opens the layer selection page.
		/// </summary>
		private void GetDataMenuItemClick(object sender, EventArgs e)
		{
			GetDataLayersPage getDataPage = new GetDataLayersPage();
			Flow.GoForward(getDataPage);
		}
		
		#region tasking
		#region ISerializable Members

		public System.Xml.Schema.XmlSchema GetSchema()
		{
			// This is not called for anonymous XmlElement.
			return null;
		}

		/// <summary>
		/// Reads name and description from attributes, then loops over child elements. Known
		/// settings elements are deserialized, which advances the reader past them; the closing tag
		/// is consumed before returning; EOF returns; any other node is skipped. An empty element
		/// is consumed and leaves the defaults.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			if( reader == null )
				throw new ArgumentNullException("reader");
			else
			{
				TaskName = reader["name"];
				Description = reader["description"];
				
				if (reader.IsEmptyElement)
				{
					reader.Read();
					return;
				}

				//Advance to the first element
				reader.Read();
				while(true)
				{
					if (reader.Name == "PostUpdatesSettings")
					{
						XmlSerializer xs = new XmlSerializer(typeof(PostUpdatesSettings));
						m_postUpdatesSettings = (PostUpdatesSettings)xs.Deserialize(reader);
					}
					else if (reader.Name == "GetDataSettings")
					{
						XmlSerializer xs = new XmlSerializer(typeof(GetDataSettings));
						m_getDataSettings = (GetDataSettings)xs.Deserialize(reader);
					}
					else if (reader.NodeType == XmlNodeType.EndElement)
					{
						reader.Read();
						return;
					}
					else if (reader.EOF)
					{
						return;
					}
					else
					{
						reader.Skip();
					}
				}
			}
		}

		/// <summary>
		/// Writes the name and description attributes, then serializes both settings objects as
		/// child elements.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			if( writer == null )
				throw new ArgumentNullException("writer");
			else
			{
				writer.WriteAttributeString("name",        TaskName);
				writer.WriteAttributeString("description", Description);
				XmlSerializer xs = new XmlSerializer(typeof(PostUpdatesSettings));
				xs.Serialize(writer, m_postUpdatesSettings);
				xs = new XmlSerializer(typeof(GetDataSettings));
				xs.Serialize(writer, m_getDataSettings);
			}
		}
		#endregion

		#region ITask Members

		/// <summary>
		/// A null name becomes "Synchronize" and is stored; Description returns its default without
		/// storing it.
		/// </summary>
		public string TaskName
		{
			get
			{
				if (m_taskName == null)
					m_taskName = "Synchronize";
				return m_taskName;
			}
			protected set
			{
				m_taskName = value;
			}
		}

		public string Description
		{
			get
			{
				if (m_description == null)
					return "Synchronize with the server";
				return m_description;
			}
			protected set
			{
				m_description = value;
			}
		}
		#endregion
		#endregion
		/// <summary>
		/// The live settings object, edited by the settings pages and read by GetData, OnLoad and
		/// the cradle handler.
		/// </summary>
		public GetDataSettings GetDataSettings
		{
			get
			{
				return this.m_getDataSettings;
			}
		}
		public PostUpdatesSettings PostUpdatesSettings
		{
			get
			{
				return this.m_postUpdatesSettings;
			}
		}
		#endregion

		private void PostSettingsMenuItemClick(object sender, EventArgs e)
		{
			PostUpdatesSettingsPage postSettingsPage = new PostUpdatesSettingsPage();
			Flow.GoForward(postSettingsPage);
		}

		/// <summary>
		/// An empty message opens the dialog for plain editing, unlike the credential-failure
		/// prompt in RequestCompleted.
		/// </summary>
		private void WebServiceSettingsMenuItemClick(object sender, EventArgs e)
		{
			WebServiceSettingsPage webServiceSettingsPage = new WebServiceSettingsPage(this, string.Empty);
			webServiceSettingsPage.ActivateModuleDialog();
		}

		private void TokenSecuritySettingsMenuItem_Click(object sender, EventArgs e)
		{
			TokenSecuritySettingsPage tokenSettingsPage = new TokenSecuritySettingsPage(this, string.Empty);
			tokenSettingsPage.ActivateModuleDialog();
		}

		#region ITask Members

		private string m_taskName;
		private string m_description;

		#endregion

		/// <summary>
		/// The wait cursor covers the construction of the updates list page.
		/// </summary>
		private void ViewUpdatesMenuItemClick(object sender, EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			UpdatesListPage updatesListPage = new UpdatesListPage();
			Flow.GoForward(updatesListPage);
			Cursor.Current = Cursors.Default;
		}

		#region IDisposable Members

		/// <summary>
		/// Event handlers are detached on every call, whether or not disposing. When disposing, the
		/// cradle watcher, the link labels and the notification are also disposed and set to null.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if ( disposing && ( null != components ) )
			{
				components.Dispose();
			}
            if (null != this.m_cradlePresent)
			{
				this.m_cradlePresent.Changed -= new Microsoft.WindowsMobile.Status.ChangeEventHandler(CradlePresentChanged);
			}

            if (null != this.m_postLinkLabel)
			{
				this.m_postLinkLabel.Click -= new EventHandler(ViewPostUpdatesErrorsLinkLabelClick);
			}

            if (null != this.m_getDataLinkLabel)
			{
				this.m_getDataLinkLabel.Click -= new EventHandler(ViewGetDataErrorsLinkLabelClick);
			}

            // Detaches the completion handler added in OnLoad, so a disposed page receives no
            // further results.
            if ( null != ProjectManager.Project.MobileService )
			{
				ProjectManager.Project.MobileService.RequestCompleted -= new EventHandler<RequestCompletedEventArgs>(RequestCompleted);
			}

			if (null != this.m_syncCompleteNotification)
			{
				this.m_syncCompleteNotification.ResponseSubmitted -= new ResponseSubmittedEventHandler(SyncCompleteNotification_ResponseSubmitted);
			}


			if ( disposing )
			{
				if ( null != this.m_cradlePresent )
				{
					this.m_cradlePresent.Changed -= new Microsoft.WindowsMobile.Status.ChangeEventHandler(CradlePresentChanged);
					this.m_cradlePresent.Dispose();
					this.m_cradlePresent = null;
				}

				if ( null != this.m_postLinkLabel )
				{
					this.m_postLinkLabel.Click -= new EventHandler(ViewPostUpdatesErrorsLinkLabelClick);
					this.m_postLinkLabel.Dispose();
					this.m_postLinkLabel = null;
				}

				if ( null != this.m_getDataLinkLabel )
				{
					this.m_getDataLinkLabel.Click -= new EventHandler(ViewGetDataErrorsLinkLabelClick);
					this.m_getDataLinkLabel.Dispose();
					this.m_getDataLinkLabel = null;
				}

				if (null != this.m_syncCompleteNotification)
				{
					this.m_syncCompleteNotification.Visible = false;
					this.m_syncCompleteNotification.ResponseSubmitted -= new ResponseSubmittedEventHandler(SyncCompleteNotification_ResponseSubmitted);
					this.m_syncCompleteNotification.Dispose();
					this.m_syncCompleteNotification = null;
				}
			}

			base.Dispose(disposing);
		}

		#endregion
		/// <summary>
		/// Tracks whether or not this session has already had unauthorized exceptions
		/// </summary>
		int m_getDataUnauthorized = 0;
	}
}
