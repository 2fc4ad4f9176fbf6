/*
 * Drives the wizard step where the user picks map services and configures how they will appear in
 * the generated web application. Two lists of MapResourceItem are kept in step:
 * MapResourceManager1, the page control whose items feed the preview map Map2, and the model
 * manager returned by MapResourceManager, which is what the wizard saves. Changes look up the
 * control item by name, find its index there, and apply the same change to the model item at that
 * index, so both lists must keep the same order. SelectedMapServicesTree mirrors that order; its
 * top-level nodes carry a ResourceAndDataSourceInfo and its deeper nodes carry LayerDefinition
 * objects. Callback handlers return their UI updates as JavaScript CallbackResults for client
 * functions such as MapResourcesUIManager.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.ADF.ApplicationBuilder;
using ESRI.ArcGIS.ADF.Connection;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.Display;
using ESRI.ArcGIS.ADF.Web.Display.Graphics;
using ESRI.ArcGIS.ADF.Web.Geometry;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using WebConfigurator;
using System.Diagnostics;
using Resources;
using ESRI.ArcGIS.ADF.Web.Templates;
using System.Web.Script.Serialization;
using System.ComponentModel;

/// <summary>
/// Web page to build the layer configuration of the application being built.
/// </summary>
partial class Modules_Applications_Wizard_SelectLayersStep : ApplicationBuilderWizardStepBase, System.Web.SessionState.IRequiresSessionState
{
    #region Fields
    /// <summary>
    /// Created anew in CreateChildControls on every request and hosted in
    /// MapServicePropertiesEditor; OnPreRender reads its ClientID and RefreshMapServiceProperties
    /// fills it, so both depend on child controls having been created first.
    /// </summary>
    private PropertyPanel mapServicesProperties = null;
    #endregion

    #region Properties

    /// <summary>
    /// Typed view of the request's profile, cast from Context.Profile on each read.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    /// <summary>
    /// Typed view of the HTTP application instance, cast from Context.ApplicationInstance on each
    /// read.
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    #endregion

    #region Page Event Overrides
    /// <summary>
    /// Rebuilds the dynamic parts of the page on each request: the data source discovery handlers
    /// and the map service property panel, which must exist before callback events are dispatched
    /// to them.
    /// </summary>
    protected override void CreateChildControls()
    {
        base.CreateChildControls();

        // Subscribes the add, remove and service-picked handlers and limits discovery to map
        // resources; this runs once per request because event subscriptions are not kept between
        // requests.
        WireUpDataSourceEvents();

        // Adding and event handler for PropertyChange to the panel
        this.MapServicePropertiesEditor.Controls.Clear();
        // Any panel left from an earlier call was removed by the Clear above, so the editor holds
        // only this one panel.
        this.mapServicesProperties = new PropertyPanel();
        // A fixed ID keeps the panel's client ID the same on every request, which the client
        // script registered in OnPreRender relies on.
        this.mapServicesProperties.ID = "MapServicesPropertiesPanel";
        // Every edit of a service property made in the panel on the client arrives through this
        // handler.
        this.mapServicesProperties.PropertyChange +=
                    new PropertyPanel.PropertyChangeEventHandler(
                    this.mapServicesProperties_PropertyChange);
        this.MapServicePropertiesEditor.Controls.Add(this.mapServicesProperties);
    }

    /// <summary>
    /// Applies one edited service property to the selected service. The posted properties are
    /// converted to UI parameters and applied to the node's resource and data source info; the
    /// switch then handles display settings directly, while any other property rebuilds the
    /// resource definition through a data source definer. Finally the map resource is refreshed and
    /// Map2's callback results are copied into the panel's results for the client.
    /// </summary>
    private void mapServicesProperties_PropertyChange(object sender, PropertyChangeEventArgs args)
    {
        // The panel raising the event; all client scripts produced below are added to its
        // CallbackResults.
        PropertyPanel pp = sender as PropertyPanel;

        // Convert properties to UI Parameters
        Dictionary<string, UIParameter> paramsColl = this.ConvertPropertiesToUIParameters(args.Properties);

        TreeViewPlusNode mapResourceNode = this.SelectedMapServicesTree.SelectedNode;
        // Depth 1 is a service node; layer nodes and an empty selection are ignored, since only
        // service nodes carry a ResourceAndDataSourceInfo.
        if (mapResourceNode != null && mapResourceNode.Depth == 1)
        {
            // The control is guaranteed to contain a map resource item having the name 
            // contained in the selected node, since the node refers to the resource that is in the model
            MapResourceItem mapRsItem = this.FindMapResourceItemByName(mapResourceNode.Value);
            if (mapRsItem != null)
            {
                // Retrieving the resource and datasource info stored in the tag of the selected node in the tree
                ResourceAndDataSourceInfo resourceAndDataSourceInfo = mapResourceNode.Data as ResourceAndDataSourceInfo;
                // The node's Data is cast without a check, so a depth-1 node is expected to always
                // hold a ResourceAndDataSourceInfo, as AddMapResourceItemToSelectedMapServicesTree
                // sets it.
                ResourceInfo ri = resourceAndDataSourceInfo.ResourceInfo;
                DataSourceInfo dsInfo = resourceAndDataSourceInfo.DataSourceInfo;

                // Configuring the resource configuration
                DataSourceDiscovery.ApplyResourceConfiguration(dsInfo, ri, paramsColl,
                    DataSourceDiscoveryTarget.None.ToString());

                // Saving the resource and datasource info on the tag of the selected node
                resourceAndDataSourceInfo.DataSourceInfo = dsInfo;
                // Both infos are written back to the node's Data so the applied configuration is
                // kept with the node for later edits and for RefreshMapServiceProperties.
                resourceAndDataSourceInfo.ResourceInfo = ri;

                // Starts as the node's Value, which is the name of the item in
                // MapResourceManager1; only a non-empty rename replaces it with the new name.
                string newMRIName = mapResourceNode.Value;
                // Stays true only for properties not listed in the switch, which are the data
                // source configuration parameters that require the resource definition to be
                // rebuilt.
                bool updateLayerDefinitions = true;

                // PropertyID values match the IDs given in RefreshMapServiceProperties;
                // configuration parameters use their own keys and fall to the default case.
                switch (args.PropertyID)
                {
                    case "Name":
                        // Despite its name, this holds the previous name. The model item is looked
                        // up by the node value, so the rename has to happen before anything else
                        // uses the new name.
                        string isNewNameRelevant = args.OldValue;
                        string newName = args.NewValue;
                        // An empty name is refused: the branch below restores the old name in the
                        // panel instead of renaming.
                        if (!string.IsNullOrEmpty(newName))
                        {
                            newMRIName = args.NewValue;

                            // Changes only the tree node's Text; its Value keeps the old name, so
                            // later lookups in MapResourceManager1 by Value still find the control
                            // item while lookups in the model use the Text.
                            pp.CallbackResults.CopyFrom(this.RefreshMapResourceItemName(mapResourceNode, args.NewValue));

                            // MapResourceManager1's item name is not changed here. This call only
                            // finds the index by the node value in MapResourceManager1 and renames
                            // the model item at that same index.
                            ApplyMapResourceItemNameChange(mapResourceNode.Value, newName);

                            // Serializing through ToJavaScriptString quotes and escapes the name
                            // so it becomes a valid JavaScript string literal in the script.
                            pp.CallbackResults.Add(CallbackResult.CreateJavaScript("g_selectedLayerName = " + ToJavaScriptString(newName) + ";"));

                            // Call RenameMapResource to update map and layer definition panel
                            string script = string.Format("RenameMapResource({0}, {1});\r\n\t\t\t\t\t\t\t\t\t\t\t", ToJavaScriptString(isNewNameRelevant), ToJavaScriptString(newName));
                            pp.CallbackResults.Add(CallbackResult.CreateJavaScript(script));
                        }
                        else
                        {
                            // Takes the posted properties as the panel's list so the client is
                            // sent back everything it showed, with only the Name entry changed.
                            pp.Properties = args.Properties;

                            // Change the name in the properties list to the old name                                
                            foreach (var p in pp.Properties)
                            {
                                if (string.Compare(p.PropertyID, "Name") == 0)
                                {
                                    p.TextBoxValue = isNewNameRelevant;
                                    break;
                                }
                            }
                            // The panel is sent to the client again through
                            // DisplayPropertiesForMapService, so the name field shows the old
                            // value rather than the empty one typed by the user.
                            string propertiesAsJSON = pp.GetPropertiesAsJSON();
                            string script = string.Format("MapResourcesUIManager.DisplayPropertiesForMapService({0});", propertiesAsJSON);
                            pp.CallbackResults.Add(CallbackResult.CreateJavaScript(script));
                        }
                        // A rename changes no data source configuration, so the definition rebuild
                        // below is skipped.
                        updateLayerDefinitions = false;
                        break;
                    case "Transparency":
                        // The text is parsed as a float by ApplyMapResourceTransparencyChange;
                        // text that does not parse leaves both items unchanged.
                        this.ApplyMapResourceTransparencyChange(newMRIName, args.NewValue);
                        updateLayerDefinitions = false;
                        break;
                    case "ImageFormat":
                        // The value comes from the dropdown built from
                        // Enum.GetNames(typeof(WebImageFormat)), so it is one of those names; any
                        // other text makes Enum.Parse throw.
                        WebImageFormat webImageFormat = (WebImageFormat)Enum.Parse(typeof(WebImageFormat), args.NewValue);
                        this.ApplyMapResourceImageFormatChange(newMRIName, webImageFormat);
                        updateLayerDefinitions = false;
                        break;
                    case "Visibility":
                        // bool.TryParse always assigns its out value, so text that does not parse
                        // yields false, not the initial true.
                        bool visible = true;
                        bool.TryParse(args.NewValue, out visible);
                        this.ApplyMapResourceVisibilityChange(newMRIName, visible);
                        updateLayerDefinitions = false;
                        break;
                    case "DynamicTiling":
                        // As with visibility, text that does not parse turns dynamic tiling off.
                        bool enableDynamicTiling = false;
                        bool.TryParse(args.NewValue, out enableDynamicTiling);
                        updateLayerDefinitions = false;

                        // Apply these changes to the selected layer in the tree and in the model and in the map
                        this.ApplyDynamicTilingChange(newMRIName, enableDynamicTiling);
                        break;
                    // Configuration parameters land here, so updateLayerDefinitions stays true and
                    // the resource definition is rebuilt below.
                    default:
                        break;
                }

                // If there is no service specific change and it is only a configuration change
                if (updateLayerDefinitions)
                {
                    string datasourceIDToCreate = string.Empty;
                    // The definer is created for the data source type of the node's info; the ID
                    // it returns through the out argument is not used here.
                    IDataSourceDefiner dsDefiner = DataSourceDiscovery.CreateDataSourceDefiner(dsInfo.DataSourceType,
                                        DataSourceDiscoveryTarget.None.ToString(), out datasourceIDToCreate);
                    // Builds a new item from the info updated by ApplyResourceConfiguration; only
                    // its Definition is used, and it is applied to the existing items in both
                    // lists.
                    MapResourceItem refreshedItem = DataSourceDiscovery.ToResourceItem(dsDefiner, dsInfo, ri, newMRIName as string) as MapResourceItem;
                    ApplyMapResourceDefinitionChange(newMRIName, refreshedItem.Definition);
                }

                // Runs for every handled property, so the preview map shows the change at once;
                // after a rename this uses the new name.
                this.Map2.RefreshResource(newMRIName);

                // Copies the map's pending results, such as the redrawn image, into the panel's
                // callback response.
                pp.CallbackResults.CopyFrom(this.Map2.CallbackResults);
            }
        }
    }

    /// <summary>
    /// Sets dynamic tiling on the control item and on its live map resource, then on the model item
    /// at the same index and its resource. The index comes from MapResourceManager1, so the result
    /// is correct only while both lists keep the same order; if the name is not found, nothing
    /// changes.
    /// </summary>
    private void ApplyDynamicTilingChange(string mapResourceName, bool enable)
    {
        // The control is guaranteed to contain a map resource item having the name 
        // contained in the control reference
        MapResourceItem mapRsItem = this.FindMapResourceItemByName(mapResourceName);
        // Gives -1 when no control item has this name, which skips the model update below.
        int foundindex = this.FindIndexOfMapResourceByName(mapResourceName);

        if (mapRsItem != null)
        {
            mapRsItem.DisplaySettings.EnableDynamicTiling = enable;
            IMapResource mapRsInMRI = mapRsItem.Resource as IMapResource;
            if (mapRsInMRI != null)
            {
                mapRsInMRI.DisplaySettings.EnableDynamicTiling = enable;
            }
        }

        // The upper bound guards against the model list being shorter than the control list.
        if (foundindex > -1 && foundindex < this.MapResourceManager.ResourceItems.Count)
        {
            MapResourceItem mapRsItemm = this.MapResourceManager.ResourceItems[foundindex];
            mapRsItemm.DisplaySettings.EnableDynamicTiling = enable;
            IMapResource mapRsInMRI2 = mapRsItemm.Resource as IMapResource;
            if (mapRsInMRI2 != null)
            {
                mapRsInMRI2.DisplaySettings.EnableDynamicTiling = enable;
            }
        }
    }

    /// <summary>
    /// Maps the resource's ImageFormat to the WebImageFormat shown in the property dropdown; any
    /// value not listed falls back to PNG24.
    /// </summary>
    private WebImageFormat convertFromImageFormat(ImageFormat img)
    {
        WebImageFormat imgFormat = WebImageFormat.PNG24;
        switch (img)
        {
            case ImageFormat.PNG8:
                imgFormat = WebImageFormat.PNG8;
                break;
            case ImageFormat.JPG:
                imgFormat = WebImageFormat.JPG;
                break;
            case ImageFormat.GIF:
                imgFormat = WebImageFormat.GIF;
                break;
            case ImageFormat.PNG24:
                imgFormat = WebImageFormat.PNG24;
                break;
            case ImageFormat.PNG32:
                imgFormat = WebImageFormat.PNG32;
                break;
            case ImageFormat.BMP:
                imgFormat = WebImageFormat.BMP;
                break;
        }
        return imgFormat;
    }

    /// <summary>
    /// The reverse of convertFromImageFormat, used when the dropdown changes; any value not listed
    /// falls back to PNG24.
    /// </summary>
    private ImageFormat convertToImageFormat(WebImageFormat img)
    {
        ImageFormat imgFormat = ImageFormat.PNG24;
        switch (img)
        {
            case WebImageFormat.PNG8:
                imgFormat = ImageFormat.PNG8;
                break;
            case WebImageFormat.GIF:
                imgFormat = ImageFormat.GIF;
                break;
            case WebImageFormat.JPG:
                imgFormat = ImageFormat.JPG;
                break;
            case WebImageFormat.PNG24:
                imgFormat = ImageFormat.PNG24;
                break;
            case WebImageFormat.PNG32:
                imgFormat = ImageFormat.PNG32;
                break;
            case WebImageFormat.BMP:
                imgFormat = ImageFormat.BMP;
                break;
        }
        return imgFormat;
    }

    /// <summary>
    /// On a full page load, sends the client its localized strings and control client IDs and
    /// attaches client-side handlers to the step's buttons and fields.
    /// </summary>
    protected override void OnPreRender(EventArgs e)
    {
        base.OnPreRender(e);

        // Callbacks and partial postbacks skip this, since the script and attributes are already
        // on the client from the full load.
        if (!this.IsCallback && !this.ScriptManager1.IsInAsyncPostBack)
        {
            // Each value is placed inside single quotes, so resource strings are made
            // JavaScript safe first.
            string clientIDString = String.Format(@"            
                                MapResourcesUIManager.MapServiceRequiredMessage = '{0}';
                                MapResourcesUIManager.DefaultTextString = '{1}';
                                MapResourcesUIManager.ConfirmDeleteHost = '{2}';                                                                
                                MapResourcesUIManager.MapServicePropertiesEditorClientID = '{3}';
                                MapResourcesUIManager.LayerDefinitionEditorClientID = '{4}';
                                MapResourcesUIManager.SetInitialExtentHeader = '{5}';
                                MapResourcesUIManager.MapPreviewHeader = '{6}';                                
                                MapResourcesUIManager.CancelButtonText = '{7}';
                                MapResourcesUIManager.CloseButtonText = '{8}';
                                ",
                Utility.MakeStringJavascriptSafe(ManagerResources.MapServiceRequired), Utility.MakeStringJavascriptSafe(ManagerResources.DefaultItem), Utility.MakeStringJavascriptSafe(ManagerResources.ConfirmRemoveHost),
                this.mapServicesProperties.ClientID, this.LayerFormatEditor.ClientID, Utility.MakeStringJavascriptSafe(ManagerResources.SetInitialExtent),
                Utility.MakeStringJavascriptSafe(ManagerResources.MapPreview), Utility.MakeStringJavascriptSafe(ManagerResources.Cancel), Utility.MakeStringJavascriptSafe(ManagerResources.Close));
            // The fixed key "ClientIDs" means the script is registered only once per page
            // response.
            ScriptManager.RegisterStartupScript(this, GetType(), "ClientIDs", clientIDString, true);

            // The visible up and down buttons run the client script of the hidden callback buttons
            // and then return false, so no postback happens and MoveLayerNodeUp or
            // MoveLayerNodeDown runs by callback.
            this.btnUp.OnClientClick = this.btnUpCallback.Attributes["onclick"] + ";return false;";
            this.btnDown.OnClientClick = this.btnDownCallback.Attributes["onclick"] + ";return false;";

            // Finish first saves the layer format editor by callback
            // (SaveLayerFormatBeforeFinish), which then tells the client to finish the wizard.
            this.btnFinish.Attributes["onclick"] = "SaveLayerFormatEditorContentsBeforeFinish();return false;";
            // Uses the cancel script supplied by the wizard step base class.
            this.btnCancel.Attributes["onclick"] = base.CancelButtonJavascript;

            // Changing the primary resource list triggers a client function, which calls
            // SetPrimaryMapResourceLayer with a "primarymapresource" argument.
            this.lstPrimaryMapResources.Attributes["onchange"] = "SetPrimaryMapResource(this);";

            // The two radio buttons switch between a custom initial extent and the default one on
            // the client.
            this.rdoUseCustomExtent.Attributes["onclick"] = "OnCustomExtentClick();";
            this.rdoUseDefaultExtent.Attributes["onclick"] = "OnDefaultExtentClick();";
            this.btnInitialExtentMapLaunch.Attributes["onclick"] = "ShowMapPreviewPanel('initial');return false;";

            // The zoom slider end images zoom the preview map in and out on the client.
            this.imgZoomSliderTop.Attributes["onclick"] = "ZoomIn();";
            this.imgZoomSliderBottom.Attributes["onclick"] = "ZoomOut();";
        }
    }
    #endregion

    #region Page Control Event handlers

    /// <summary>
    /// Adds a service identified by resource info and datasource info details, to the list of selected services.
    /// </summary>
    /// <param name="rsInfo"></param>
    /// <param name="dsInfo"></param>
    protected bool AddServiceToSelectedList(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, ResourceInfo rsInfo, string resourceName, DataSourceInfo dsInfo)
    {
        // Adds a picked service unless a node with the same resource and data source definitions
        // already exists. The item is first built and added to MapResourceManager1; on success a
        // clone goes to the model, a node is added to the tree and the client is refreshed. On any
        // failure the new item is taken out of MapResourceManager1 again and an error script is
        // queued. Returns true only when the service was added in full.
        bool addSucceeded = false;
        if (dsInfo != null)
        {
            string datasourceIDToCreate = string.Empty;
            // Matches on definition strings, not names, so the same service can't be added twice
            // even under another name.
            if (!AlreadyAddedMapResource(dsInfo, rsInfo))
            {
                bool addResult = false;
                MapResourceItem mri = null;
                try
                {
                    IDataSourceDefiner dsDefiner = DataSourceDiscovery.CreateDataSourceDefiner(dsInfo.DataSourceType,
                                        DataSourceDiscoveryTarget.None.ToString(), out datasourceIDToCreate);
                    mri = DataSourceDiscovery.ToResourceItem(dsDefiner, dsInfo, rsInfo, resourceName as string) as MapResourceItem;
                    // Adding to the control manager is what initializes the resource against the
                    // map, so a spatial reference or rotation exception raised here leaves mri
                    // set.
                    this.MapResourceManager1.ResourceItems.Add(mri);
                    addResult = true;
                }
                catch (RotationNotSupportedException)
                {
                    // With no primary resource chosen yet, a rotation mismatch is accepted; once
                    // one is set, the user is told instead and the add fails.
                    if (String.IsNullOrEmpty(WebSiteModel.WebPage.PrimaryMapResource))
                    {
                        addResult = true;
                    }
                    else
                    {
                        sender.CallbackResults.Add(new CallbackResult(null, null, "invoke", new object[] { "alert",Resources.ManagerResources.RotationNotSupportedForPrimaryResource }));
                    }
                }
                catch (Exception ex)
                {
                    // A spatial reference conflict can be resolved only when no primary resource
                    // is set; handleSpatialReferenceConflictOnAdd rebuilds the control list with
                    // the new item at its end.
                    if (ex is SpatialReferenceNotSupportedException || ex is UnsupportedSpatialReferenceException)
                    {
                        // Returns false when mri is null, which is the case when the exception
                        // came from building the item rather than adding it.
                        if (handleSpatialReferenceConflictOnAdd(mri))
                        {
                            addResult = true;
                        }
                        else
                        {
                            // Throw JavaScript Message saying that spatial reference not supported
                            string errorString = string.Format(Resources.ManagerResources.ResourceInitFailed, ex.Message);
                            errorString = Utility.MakeStringJavascriptSafe(errorString);
                            sender.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("showServiceAddFailedMessage('{0}');", errorString)));
                        }
                    }
                    else
                    {
                        // Throw JavaScript Message saying that service has failed to add 
                        // and display the extended message that will be shown when clicking more
                        try
                        {
                            // Logging errors are swallowed by the empty catch, so a failure to
                            // write the log can't hide the message sent to the user below.
                            Console.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
                            EventLog.WriteEntry("ArcGIS Server Manager", ex.Message + "\r\n" + ex.StackTrace);
                        }
                        catch { }
                        string errorString = string.Format(Resources.ManagerResources.ResourceInitFailed, ex.Message);
                        errorString = Utility.MakeStringJavascriptSafe(errorString);
                        sender.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("showServiceAddFailedMessage('{0}');", errorString)));
                    }
                }

                if (addResult)
                {
                    // An item can be added without an exception yet still fail to initialize; that
                    // case is reported and treated as a failed add.
                    if (mri.FailedToInitialize)
                    {
                        string errorString = string.Format(Resources.ManagerResources.ResourceInitFailed, mri.InitializationFailure.Message);
                        errorString = Utility.MakeStringJavascriptSafe(errorString);
                        sender.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("showServiceAddFailedMessage('{0}');", errorString)));
                        addResult = false;
                    }
                    else
                    {
                        // Clearing Map2's primary resource while none is chosen in the model lets
                        // the map pick its primary afresh now that the set of resources has
                        // changed.
                        if (String.IsNullOrEmpty(WebSiteModel.WebPage.PrimaryMapResource))
                        {
                            this.Map2.PrimaryMapResource = null;
                        }
                        // The model receives a clone rather than the control's instance, so later
                        // changes must be applied to both lists, as the Apply methods do.
                        MapResourceItem mriClone = mri.Clone() as MapResourceItem;
                        this.MapResourceManager.ResourceItems.Add(mriClone);
                        // The node is added last in the tree, matching the position of the new
                        // item at the end of both lists.
                        AddMapResourceItemToSelectedMapServicesTree(mri.Name, rsInfo, dsInfo);
                        // Refreshes the tree and map and recomputes transparent backgrounds, as
                        // the item that was last until now stops being the last.
                        sender.CallbackResults.CopyFrom(RefreshSelectedMapResources());

                        // Tells the client the name of the new resource and hides the no-layers
                        // message.
                        sender.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("onMapResourceAdded({0});showHideNoLayersSelectedMessage(true);", ToJavaScriptString(mri.Name))));
                        addSucceeded = true;
                    }
                }
                if (!addResult)
                {
                    // If there is a failure, remove the new resource item from the MapResourceManager1
                    // so that there is no second resource item associated with the same name
                    if (mri != null)
                    {
                        // Keeps MapResourceManager1 from holding an item that neither the model
                        // nor the tree knows about.
                        MapResourceManager1.ResourceItems.Remove(mri);
                    }
                }
            }
        }
        return addSucceeded;
    }

    /// <summary>
    /// Called only for spatial reference conflicts and only when no primary resource is set. It
    /// empties MapResourceManager1, puts the new item in first, then inserts a clone of each model
    /// item before it, so the list ends up as the model items in order followed by the new item.
    /// For example, with model items A and B and new item M, the list goes from [M] to [A, M] to
    /// [A, B, M]. Returns true on success.
    /// </summary>
    private bool handleSpatialReferenceConflictOnAdd(MapResourceItem mri)
    {
        bool isAddedToManager = false;
        if (mri != null)
        {
            // Remove all map resource items from Map and MapResourceManager in View Panel 
            if (String.IsNullOrEmpty(WebSiteModel.WebPage.PrimaryMapResource))
            {
                try
                {
                    int mapResourceItemsCount = MapResourceManager1.ResourceItems.Count;
                    // Removes from the end so the indexes still to be removed are not shifted.
                    for (int i = mapResourceItemsCount - 1; i >= 0; i--)
                    {
                        MapResourceManager1.ResourceItems.RemoveAt(i);
                    }

                    MapResourceManager1.ResourceItems.Add(mri);

                    // Inserting at Count - 1 each time places every clone just before the new
                    // item, keeping model order for the others.
                    foreach (MapResourceItem existingMRI in MapResourceManager.ResourceItems)
                    {
                        MapResourceItem mriClone = existingMRI.Clone() as MapResourceItem;
                        MapResourceManager1.ResourceItems.Insert(MapResourceManager1.ResourceItems.Count - 1, mriClone);
                    }
                    isAddedToManager = true;
                }
                catch
                {
                    // On failure the control list is rebuilt from the model alone, without the new
                    // item, and false is returned so the caller reports the error.
                    int mapResourceItemsCount = MapResourceManager1.ResourceItems.Count;
                    for (int i = mapResourceItemsCount - 1; i >= 0; i--)
                    {
                        MapResourceManager1.ResourceItems.RemoveAt(i);
                    }

                    foreach (MapResourceItem existingMRI in MapResourceManager.ResourceItems)
                    {
                        MapResourceItem mriClone = existingMRI.Clone() as MapResourceItem;
                        MapResourceManager1.ResourceItems.Add(mriClone);
                    }
                }
            }
        }
        return isAddedToManager;
    }

    /// <summary>
    /// Removes the selected node of the tree. The node represents a service to be removed from the application.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void RemoveSelectedServiceNode(object sender, EventArgs e)
    {
        // Removes the selected service from the tree, both managers, the primary resource setting
        // and the dependent tasks, then refreshes the client. The sender is cast without a check
        // and is expected to be a CallbackButton.
        CallbackButton btn = sender as CallbackButton;
        TreeViewPlusNode node = SelectedMapServicesTree.SelectedNode;


        string value = "";
        string mapResourceName = "";

        if (node != null)
        {
            // Find the selected node and remove it from the tree
            value = node.Text;
            // Strips the failed-to-initialize suffix, if any, so the text matches the model item's
            // name.
            value = value.Replace(" " + ManagerResources.FailedToInit, "");
            // The node's Value is the name used in MapResourceManager1; the cleaned Text is used
            // for the model, since a rename changes only the Text.
            mapResourceName = node.Value;

            // Remove it from the SelectedMapServicesTree and MapResourceManager
            this.SelectedMapServicesTree.Nodes.Remove(node);

            // Both lookups run before anything is removed from the managers, while the items are
            // still in their lists.
            MapResourceItem itemInModel = FindMapResourceItemByNameInModel(value);
            MapResourceItem item = FindMapResourceItemByName(mapResourceName);

            // With no services left, a stored initial extent has nothing to apply to, so it is
            // cleared.
            if (this.SelectedMapServicesTree.Nodes.Count == 0)
            {
                        // Remove the initial extent
                        WebSiteModel.WebPage.MapInitialExtent = null;
            }

            // Dispose off the resource and remove it from the MapResourceManager
            if (item != null)
            {
                // Releases the live resource before the item is dropped from the control manager.
                item.DisposeResource();
                this.MapResourceManager1.ResourceItems.Remove(item);

                // The primary resource is cleared on both the preview map and the model when it
                // names the removed item.
                if (this.Map2.PrimaryMapResource == item.Name)
                {
                    this.Map2.PrimaryMapResource = null;
                }

                // The comparison uses the control item's name; the model's primary is set from the
                // dropdown value, which is the model name.
                if (WebSiteModel.WebPage.PrimaryMapResource == item.Name)
                {
                    WebSiteModel.WebPage.PrimaryMapResource = null;
                }
            }

            // Remove the mapResourceItem from the MapResourceManager in the model
            if (itemInModel != null)
            {
                // Removing from both lists keeps the index alignment that the Apply methods rely
                // on.
                this.MapResourceManager.ResourceItems.Remove(itemInModel);
            }

            // Remove All Dependents on this map resource, for example remove tasks referring to this map resource
            RemoveAllTasksDependentOnMapResource(value);

            // Refreshing also recomputes transparent backgrounds, since the removed item may have
            // been the last one.
            btn.CallbackResults.CopyFrom(RefreshSelectedMapResources());

            // These scripts run only if the model held the item; they tell the client its name and
            // clear the selection globals.
            if (itemInModel != null)
            {
                btn.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("onMapResourceRemoved({0});", ToJavaScriptString(itemInModel.Name))));
                btn.CallbackResults.Add(CallbackResult.CreateJavaScript("g_selectedLayerName = \"\";g_isLayerSelected = false;")); 
            }

            // An empty tree shows the no-layers message on the client.
            if (this.SelectedMapServicesTree.Nodes.Count == 0)
            {
                btn.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("showHideNoLayersSelectedMessage(false);")));
                btn.CallbackResults.Add(CallbackResult.CreateJavaScript("g_selectedLayerName = \"\";g_isLayerSelected = false;"));
            }
        }
    }

    /// <summary>
    /// Refreshes the properties pane to display the properties of the resource item represented by the selectedNode.
    /// </summary>
    /// <param name="selectedNode"></param>
    private CallbackResultCollection RefreshMapServiceProperties(TreeViewPlusNode selectedNode)
    {
        // Builds the property list for a service node and returns a script that shows it in the
        // property panel. Entries come in this order: Name, Visibility, read-only data source
        // properties, Transparency, ImageFormat, DynamicTiling, then the data source's
        // configuration parameters. Returns an empty collection when the node has no data or no
        // model item carries the node's text as its name.
        CallbackResultCollection results = new CallbackResultCollection();

        if (selectedNode != null && selectedNode.Data != null)
        {
            // The model is searched by the node's Text, which follows renames, not by its Value.
            MapResourceItem mapRsItem = FindMapResourceItemByNameInModel(selectedNode.Text);

            if (mapRsItem != null)
            {
                ResourceAndDataSourceInfo resourceAndDataSourceInfo = selectedNode.Data as ResourceAndDataSourceInfo;
                ResourceInfo ri = resourceAndDataSourceInfo.ResourceInfo;
                DataSourceInfo dsInfo = resourceAndDataSourceInfo.DataSourceInfo;

                List<Property> propertiesList = new List<Property>();

                #region Name and Visibility Properties
                // The PropertyID strings set here are the ones the switch in
                // mapServicesProperties_PropertyChange handles.
                propertiesList.Add(new Property("Name", ManagerResources.NamePrompt,
                    mapRsItem.Name,
                    ""));
                propertiesList.Add(new BooleanProperty("Visibility", ManagerResources.VisibilityPrompt, 
                    "",mapRsItem.DisplaySettings.Visible));
                #endregion

                #region Read only configuration properties
                // Read-only entries use the property name as both ID and label, so they can be
                // shown but not edited; a null result adds none.
                Dictionary<string, string> readOnlyProperties = DataSourceDiscovery.GetResourceProperties(dsInfo, ri, DataSourceDiscoveryTarget.None.ToString());
                if (readOnlyProperties != null)
                {
                    foreach (string property in readOnlyProperties.Keys)
                    {
                        propertiesList.Add(new ReadOnlyProperty(property, property, string.Empty, readOnlyProperties[property]));
                    }
                }
                #endregion

                #region Map Resource Properties
                // Transparency is sent as text and parsed again as a float by
                // ApplyMapResourceTransparencyChange.
                propertiesList.Add( new Property("Transparency", ManagerResources.TransparencyPrompt, 
                    System.Convert.ToString(mapRsItem.DisplaySettings.Transparency), ManagerResources.TransparencyHelpText));

                // The stored ImageFormat is mapped to a WebImageFormat name so it matches one of
                // the dropdown options; the options list every WebImageFormat name.
                string selected = Enum.GetName(typeof(WebImageFormat), this.convertFromImageFormat(mapRsItem.DisplaySettings.ImageDescriptor.ImageFormat));
                DropDownProperty ddprop = new DropDownProperty("ImageFormat", ManagerResources.LayerImageFormat,
                    Enum.GetNames(typeof(WebImageFormat)), selected, "", "150", -1);
                propertiesList.Add(ddprop);

                bool? enableDynamicTiling = mapRsItem.DisplaySettings.EnableDynamicTiling;
                // An unset dynamic tiling value shows as off.
                bool enable = enableDynamicTiling.HasValue ? enableDynamicTiling.Value : false;
                propertiesList.Add(new BooleanProperty("DynamicTiling", ManagerResources.SeamlessPanning, string.Empty, enable));
                #endregion

                #region Map Service Properties
                // The parameters are copied into a new dictionary before conversion; a null result
                // gives no configuration properties.
                Dictionary<string, UIParameter> paramsColl = new Dictionary<string, UIParameter>();
                // Get the configuration parameters from the resource configuration
                Dictionary<string, UIParameter> properties = DataSourceDiscovery.GetResourceConfigParameters(dsInfo, ri, DataSourceDiscoveryTarget.None.ToString());
                if (properties != null)
                {
                    foreach (string propertyKey in properties.Keys)
                    {
                        UIParameter param = properties[propertyKey];
                        paramsColl.Add(propertyKey, param);
                    }
                }

                // Convert the UI parameterized collection into Property Objects
                propertiesList.AddRange(this.ConvertUIParametersToProperties(paramsColl));
                #endregion

                // These properties are to be applied when the map is refreshed
                this.mapServicesProperties.Properties = propertiesList;
                // The list was set on the panel above, so the JSON reflects exactly this list.
                string propertiesAsJSON = this.mapServicesProperties.GetPropertiesAsJSON();
                string script = string.Format("MapResourcesUIManager.DisplayPropertiesForMapService({0});", propertiesAsJSON);
                results.Add(CallbackResult.CreateJavaScript(script));
            }
        }
        return results;
    }

    /// <summary>
    /// Converts a collection of UI Parameters into a collection of Properties, that will be displayed in the 
    /// property pane, for the user to change configuration properties of the map service.
    /// </summary>
    /// <param name="paramsColl"></param>
    /// <returns></returns>
    private List<Property> ConvertUIParametersToProperties(Dictionary<string, UIParameter> paramsColl)
    {
        // Turns each configuration parameter into a panel property. A parameter without choices
        // becomes a plain text property; one whose choices are all plain strings becomes a
        // dropdown; one with any UIParameterChoice becomes a MultipleChoiceProperty with one
        // PropertyGroup per choice. IDs are built from the key and positions separated by
        // semicolons, for example key "Auth" gives groups "Auth;0" and "Auth;1", and the third
        // sub-parameter of the second choice gets "Auth;1;2". ConvertPropertiesToUIParameters
        // reads these back.
        List<Property> propertiesList = new List<Property>();

        if (paramsColl != null)
        {
            // For each parameter in the dictionary, generate a Property object
            foreach (string pScriptName in paramsColl.Keys)
            {
                UIParameter p = paramsColl[pScriptName];

                string fieldName = pScriptName;

                // Create the corresponding properties
                Property pr = null;
                // Only parameters with at least one choice take this path; null or empty choices
                // give a plain property below.
                if (p.Choices != null && p.Choices.Length > 0)
                {
                    // Created first because it becomes the result when any choice is a
                    // UIParameterChoice; otherwise it is replaced by a dropdown.
                    pr = new MultipleChoiceProperty(fieldName, p.Label, p.Help, p.ChoiceSelectedIndex);

                    int index = 0;

                    List<Choice> choices = new List<Choice>();
                    bool dropdown = true;
                    // Check to see if the choices are NOT UIParameters, if it is dropdown is set to false and the else
                    // part is executed to add the sub groups to the multiple choice property
                    foreach (string choice in p.Choices)
                    {
                        // Each choice string is parsed once here and kept for the group-building
                        // loop below.
                        Choice c = Choice.Parse(choice);

                        if (c is UIParameterChoice)
                            dropdown = false;

                        choices.Add(c);
                    }

                    if (dropdown)
                    {
                        // All choices are plain, so the options are the raw choice strings with
                        // the parameter's default selected.
                        pr = new DropDownProperty(fieldName, p.Label, p.Choices, p.DefaultValue, p.Help, p.Width, -1);
                    }
                    else
                    {

                        // For each of the choices, generate sub-grous of properties
                        foreach (Choice c in choices)
                        {
                            // The group ID carries the choice position, which ties a group back to
                            // its choice.
                            PropertyGroup pg = new PropertyGroup(fieldName + ";" + index.ToString(), "");

                            Property prop = null;

                            if (c is UIParameterChoice)
                            {
                                UIParameterChoice uip = c as UIParameterChoice;
                                UIParameter uipc = uip.ChoiceParameter;

                                // The continue also skips index++, so the next choice's group
                                // takes this same index.
                                if (uipc == null)
                                {
                                    continue;
                                }

                                // The group is labelled with the choice parameter's label rather
                                // than its ID.
                                pg.Label = uipc.Label;

                                // If choices are not null or if they are not empty the generate subproperties
                                if (uipc.Choices != null && uipc.Choices.Length > 0)
                                {
                                    // Uses the same ID as its group, since the group holds only
                                    // this dropdown.
                                    prop = new DropDownProperty(fieldName + ";" + index, uipc.Label, uipc.Choices, uipc.DefaultValue, uipc.Help, uipc.Width, -1);
                                    pg.AddProperty(prop);
                                }
                                else
                                {
                                    // Else check for the sub-parameters and then recursively generate the properties if they are not null
                                    if (uipc.SubParameters != null && uipc.SubParameters.Length > 0)
                                    {
                                        // Create a new property group to hold the subproperties
                                        PropertyGroup pg1 = new PropertyGroup(fieldName + ";" + index, uipc.Label);
                                        // The nested group holds one property per sub-parameter,
                                        // numbered by subindex.
                                        pg.AddPropertyGroup(pg1);

                                        int subindex = 0;

                                        // For each of the choices, generate property for it

                                        foreach (UIParameter subp in uipc.SubParameters)
                                        {
                                            if (subp.Choices != null && subp.Choices.Length > 0)
                                            {
                                                // Sub-parameters with choices become dropdowns that
                                                // keep their own selected index.
                                                prop = new DropDownProperty(fieldName + ";" + index + ";" + subindex, subp.Label, subp.Choices, subp.DefaultValue, subp.Help, subp.Width, subp.ChoiceSelectedIndex);
                                            }
                                            else
                                            {
                                                prop = new Property(fieldName + ";" + index + ";" + subindex, subp.Label, subp.DefaultValue, subp.Help);
                                            }
                                            pg1.AddProperty(prop);

                                            subindex++;
                                        }
                                    }
                                    else // Else add a property with the choice's label and default value
                                    {
                                        // A choice with neither options nor sub-parameters holds a
                                        // single text property with its default value.
                                        prop = new Property(fieldName + ";" + index, uipc.Label, uipc.DefaultValue, uipc.Help);
                                        pg.Properties = new List<Property>();
                                        pg.Properties.Add(prop);
                                    }
                                }
                            }
                            else // Else add normal string choices to the list
                            {
                                // A plain string choice inside a mixed list becomes a property
                                // labelled with its text and an empty value; any other choice type
                                // leaves the group empty.
                                if (c is StringChoice)
                                {
                                    StringChoice sc = c as StringChoice;
                                    prop = new Property(fieldName + ";" + index, sc.Text, "", "");
                                    pg.AddProperty(prop);
                                }
                            }

                            // Add the new property group to the list of property groups in the multiple choice property
                            ((MultipleChoiceProperty)pr).PropertyGroups.Add(pg);
                            // Counts only choices that produced a group or reached this point; see
                            // the continue above.
                            index++;
                        }
                    }
                }
                else
                {
                    // A parameter with no choices is edited as plain text with its default value.
                    pr = new Property(fieldName, p.Label, p.DefaultValue, p.Help);
                }
                
                propertiesList.Add(pr);
            }
        }
        return propertiesList;
    }

    /// <summary>
    /// Converts a collection of Properties into a dictionary of UI Parameters.
    /// </summary>
    /// <param name="props"></param>
    /// <returns></returns>
    private Dictionary<string, UIParameter> ConvertPropertiesToUIParameters(List<Property> props)
    {
        // Rebuilds UI parameters from the posted panel properties, keyed by PropertyID. Dropdowns
        // give their selected option as the value; multiple-choice properties give one
        // UIParameterChoice per group, serialized with ToString into the parameter's Choices. When
        // two properties share an ID, only the first is kept. Null input gives an empty
        // dictionary.
        Dictionary<string, UIParameter> uiParams = new Dictionary<string, UIParameter>();
        if (props != null)
        {
            foreach (Property prop in props)
            {
                string pScriptName = prop.PropertyID;

                // Create the UI Parameter
                string propertyValue = prop.TextBoxValue;
                // A dropdown's value is its selected option rather than the text box value.
                if (prop is DropDownProperty)
                    propertyValue = ((DropDownProperty)prop).SelectedOption;

                // Every parameter is built with true as its first argument, whatever the property
                // was.
                UIParameter p = new UIParameter(true, prop.LabelText, prop.HelpText, propertyValue);

                // The property can contain choices, check if ther are and configure it accordingly
                if (prop is MultipleChoiceProperty)
                {
                    // The selected index marks which choice the user picked.
                    MultipleChoiceProperty multiPC = prop as MultipleChoiceProperty;
                    p.ChoiceSelectedIndex = multiPC.SelectedIndex;
                    List<string> choices = new List<string>();

                    // For each of the property groups in the multiple choice property generate
                    // the choices
                    foreach (PropertyGroup pg in multiPC.PropertyGroups)
                    {
                        // One choice per group, so choice positions match the group order produced
                        // by ConvertUIParametersToProperties.
                        UIParameterChoice choice = new UIParameterChoice();

                        if (pg.Properties != null)
                        {
                            foreach (Property pr in pg.Properties)
                            {
                                UIParameter pm = new UIParameter(true, pr.LabelText, pr.HelpText, pr.TextBoxValue);
                                if (pr is DropDownProperty)
                                {
                                    pm.Choices = (pr as DropDownProperty).DropDownOptions;
                                    pm.DefaultValue = (pr as DropDownProperty).SelectedOption;
                                    pm.ChoiceSelectedIndex = (pr as DropDownProperty).SelectedIndex;
                                }

                                // Assigned inside the loop, so with several properties in a group
                                // only the last becomes the choice's parameter.
                                choice.ChoiceParameter = pm;
                            }
                        }

                        if (pg.SubProperties != null)
                        {
                            // A group with nested groups gets a parameter labelled with the group
                            // label, whose SubParameters hold the nested properties.
                            choice.ChoiceParameter = new UIParameter(true, pg.Label, "", "");
                            foreach (PropertyGroup subPG in pg.SubProperties)
                            {
                                // No nested groups here so just store a list of properties
                                List<UIParameter> subParams = new List<UIParameter>();
                                if (subPG.Properties != null)
                                {
                                    foreach (Property pr in subPG.Properties)
                                    {
                                        UIParameter pm = new UIParameter(true, pr.LabelText, pr.HelpText, pr.TextBoxValue);
                                        if (pr is DropDownProperty)
                                        {
                                            pm.Choices = (pr as DropDownProperty).DropDownOptions;
                                            pm.DefaultValue = (pr as DropDownProperty).SelectedOption;
                                            pm.ChoiceSelectedIndex = (pr as DropDownProperty).SelectedIndex;
                                        }
                                        subParams.Add(pm);
                                    }
                                    // Replaced for each nested group that has properties, so the
                                    // last such group's list is the one kept.
                                    choice.ChoiceParameter.SubParameters = subParams.ToArray();
                                }
                            }
                        }

                        // The choice is stored as its string form, which Choice.Parse reads back
                        // when the properties are built again.
                        choices.Add(choice.ToString());
                    }
                    if (choices.Count > 0)
                    {
                        p.Choices = choices.ToArray();
                    }
                }

                // The first property with a given ID wins; later ones with the same ID are
                // dropped.
                if (!uiParams.ContainsKey(pScriptName))
                {
                    uiParams.Add(pScriptName, p);
                }
            }
        }
        return uiParams;
    }

    /// <summary>
    /// Selects a map service from the tree of selected services and displays its properties. If it is a
    /// top-level node of the tree(map service) (depth=1) then it displays map service properties(extent, image settings, and dynamic tiling).
    /// If it is not a top-level node of the map service(layer), then it displays the layer format of the layer.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    protected void MapServiceSelected(object sender, TreeViewPlusNodeEventArgs args)
    {
        // Shows service properties for a depth-1 node and the layer format editor for deeper
        // nodes, and sets the client selection globals to match.
        TreeViewPlusNode selectedNode = this.SelectedMapServicesTree.SelectedNode;
        if (selectedNode != null)
        {
            // Depth 1 is a service node added by AddMapResourceItemToSelectedMapServicesTree; its
            // children are layers.
            if (selectedNode.Depth == 1) // Service top level
            {
                this.SelectedMapServicesTree.CallbackResults.CopyFrom(RefreshMapServiceProperties(selectedNode));
                this.SelectedMapServicesTree.CallbackResults.Add(CallbackResult.CreateJavaScript("g_selectedLayerName = " + ToJavaScriptString(selectedNode.Text) + ";g_isLayerSelected = true;g_isSubLayerSelected = false;"));
            }
            else // Service sub-layer level
            {
                this.SelectedMapServicesTree.CallbackResults.CopyFrom(DisplayPropertiesForLayer(selectedNode));
                this.SelectedMapServicesTree.CallbackResults.Add(CallbackResult.CreateJavaScript("g_selectedLayerName = \"\";g_isLayerSelected = false;g_isSubLayerSelected = true;"));
            }
        }
        else
        {
            // With no selection, all client selection flags are cleared.
            this.SelectedMapServicesTree.CallbackResults.Add(CallbackResult.CreateJavaScript("g_selectedLayerName = \"\";g_isLayerSelected = false;g_isSubLayerSelected = false;"));
        }
    }

    /// <summary>
    /// Displays the layer format editor for the selected layer node. If the node has no layer definition,
    /// displays a script that shows the panel stating that the layer has no properties.
    /// </summary>
    /// <param name="layerNode"></param>
    private CallbackResultCollection DisplayPropertiesForLayer(TreeViewPlusNode layerNode)
    {
        CallbackResultCollection results = new CallbackResultCollection();
        if (layerNode != null)
        {
            // Nodes without a LayerDefinition, such as the retrieving or no-layers placeholders,
            // get the no-properties panel.
            LayerDefinition layerDef = layerNode.Data as LayerDefinition;
            if (layerDef != null)
            {
                // The layer's format is sent as JSON to the client editor.
                string layerDefAsJson = layerDef.LayerFormat.ToJson();
                string script = string.Format(@"MapResourcesUIManager.DisplayLayerFormatEditor({0});", layerDefAsJson);
                results.Add(CallbackResult.CreateJavaScript(script));
            }
            else
                results.Add(CallbackResult.CreateJavaScript(@"MapResourcesUIManager.DisplayNoPropertiesForLayerPanel()"));
        }
        return results;
    }

    /// <summary>
    /// Raised by the LayerFormatEditor the Apply button is clicked on the client. When this event
    /// occurs the layerFormat object is set as the Data of the selected node.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="layerFormat"></param>
    protected void LayerDefinitionApplyChanges(object sender, LayerFormat layerFormat)
    {
        // The editor's apply event and the save-before-finish callback both go through the same
        // update.
        SetLayerDefinitionOnSelectedMapServicesTreeNode(layerFormat);
    }

    /// <summary>
    /// Retrieves the layer format and sets it on the Data property of the layer node being edited in the tree.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void SaveLayerFormatBeforeFinish(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;
        // The client sends the editor's current format as JSON in the "layerFormatAsJSON"
        // argument.
        string layerFormatAsJSON = btn.CallbackArguments["layerFormatAsJSON"];
        if (!string.IsNullOrEmpty(layerFormatAsJSON))
        {
            // Ampersands arrive encoded as the "__amp__" token and are restored before parsing.
            layerFormatAsJSON = layerFormatAsJSON.Replace("__amp__", "&");

            LayerFormat layerFormat = new LayerFormat();
            var js = new JavaScriptSerializer();
            // The JSON is read into a dictionary, from which LayerFormat.FromJson fills its
            // members.
            Dictionary<string, object> formatAsDictionary = js.DeserializeObject(layerFormatAsJSON) as Dictionary<string, object>;

            layerFormat.FromJson(formatAsDictionary);
            SetLayerDefinitionOnSelectedMapServicesTreeNode(layerFormat);
        }

        // Queued even when no format was sent, so the client always goes on to finish the wizard.
        btn.CallbackResults.Add(CallbackResult.CreateJavaScript("FinishWizardAfterLayerFormatSave();"));
    }

    /// <summary>
    /// Stores a layer format on the selected layer node, then copies it into the service's layer
    /// definitions and applies those to both managers. When the node has no LayerDefinition yet,
    /// one is created for it.
    /// </summary>
    private void SetLayerDefinitionOnSelectedMapServicesTreeNode(LayerFormat layerFormat)
    {
        TreeViewPlusNode selectedNode = this.SelectedMapServicesTree.SelectedNode;
        if (selectedNode != null)
        {
            LayerDefinition layerDef = selectedNode.Data as LayerDefinition;
            if (layerDef == null)
                layerDef = new LayerDefinition();

            layerDef.LayerFormat = layerFormat;
            
            selectedNode.Data = layerDef;

            // The parent is the top-level service node; null is returned when the selected node is
            // itself top-level, and then nothing else is updated.
            TreeViewPlusNode parentMapResourceNode = this.FindParentMapResourceNodeForLayerNode(selectedNode);
            if (parentMapResourceNode != null)
            {
                MapResourceItem mapRsItem = FindMapResourceItemByName(parentMapResourceNode.Value);
                if (mapRsItem != null)
                {
                    // Refreshes the item's layer definitions before they are read, so the tree
                    // walk below finds current layers.
                    mapRsItem.UpdateLayerDefinitions();

                    // Get all the layer definitions
                    LayerDefinitionCollection ldc = mapRsItem.LayerDefinitions;

                    // A format whose contents equal the default contents is stored with null
                    // contents instead.
                    if (layerDef != null && layerDef.LayerFormat.Contents == layerDef.LayerFormat.Fields.GetDefaultContents(true))
                    {
                        layerDef.LayerFormat.Contents = null;
                    }

                    // Set this layer format in the tree
                    SetLayerFormatInLayerDefinitionSubTree(ldc, parentMapResourceNode, selectedNode, layerDef);

                    // Now apply the layer definition on the MapResourceManager1 and the model
                    ApplyLayerDefinitionChange(parentMapResourceNode.Value, ldc);
                }
            }
        }
    }

    /// <summary>
    /// Walks the layer definition tree along the selected node's ValuePath, copying each tree
    /// node's LayerDefinition into the matching layer definition node, and sets layerDef on the
    /// final one. For ValuePath "Svc/Roads/Highways" it matches "Roads" at the top, then "Highways"
    /// below it. Segments are matched against node Text in both trees, so a layer is found only
    /// when its node's value equals its text. The path must have at least two segments, the service
    /// and a layer.
    /// </summary>
    private void SetLayerFormatInLayerDefinitionSubTree(LayerDefinitionCollection layerDefinitions, TreeViewPlusNode mapServiceNode,
        TreeViewPlusNode layerNode, LayerDefinition layerDef)
    {
        // The first segment is the service node's value and is skipped; the layer names start at
        // the second.
        string layerNodePath = layerNode.ValuePath;
        TreeNode<LayerDefinition> layerToFind = null;
        TreeViewPlusNode layerViewNode = null;
        string[] pathToLayer = layerNodePath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        if (pathToLayer != null)
        {
            // Indexing [1] needs the node to be below the service; a service node itself would
            // throw here.
            string layerName = pathToLayer[1];
            layerToFind = layerDefinitions.FindNode(layerName);
            layerViewNode = FindChildTreeViewPlusNodeByText(mapServiceNode, layerName);
            if (layerToFind != null && layerViewNode != null)
            {
                layerToFind.Data = layerViewNode.Data as LayerDefinition;
            }

            int pathCount = pathToLayer.Length;
            int count = 2;

            // The walk stops as soon as a segment has no match in the layer definitions.
            while (count < pathCount && layerToFind != null)
            {
                string childNodeName = pathToLayer[count];
                layerToFind = FindChildNodeByText(layerToFind, childNodeName);
                layerViewNode = FindChildTreeViewPlusNodeByText(layerViewNode, childNodeName);
                if (layerToFind != null && layerViewNode != null)
                {
                    layerToFind.Data = layerViewNode.Data as LayerDefinition;
                }
                count++;
            }

            // The last node found gets the new definition, overwriting the copy taken from the
            // tree view.
            if (layerToFind != null)
                layerToFind.Data = layerDef;
        }
    }

    /// <summary>
    /// Returns the first direct child whose Text equals the given text, case-sensitively, or null;
    /// a null parent gives null.
    /// </summary>
    private TreeViewPlusNode FindChildTreeViewPlusNodeByText(TreeViewPlusNode parentNode, string text)
    {
        TreeViewPlusNode requiredNode = null;
        if (parentNode != null)
        {
            foreach (TreeViewPlusNode childNode in parentNode.Nodes)
            {
                if (string.Compare(childNode.Text, text) == 0)
                {
                    requiredNode = childNode;
                    break;
                }
            }
        }
        return requiredNode;
    }

    /// <summary>
    /// Same search as FindChildTreeViewPlusNodeByText, over the layer definition tree.
    /// </summary>
    private TreeNode<LayerDefinition> FindChildNodeByText(TreeNode<LayerDefinition> parentNode, string text)
    {
        TreeNode<LayerDefinition> requiredNode = null;
        if (parentNode != null)
        {
            foreach (TreeNode<LayerDefinition> childNode in parentNode.Nodes)
            {
                if (string.Compare(childNode.Text, text) == 0)
                {
                    requiredNode = childNode;
                    break;
                }
            }
        }
        return requiredNode;
    }

    /// <summary>
    /// Climbs parents until reaching a node whose own parent is not a TreeViewPlusNode, which is
    /// the top-level service node. For Highways under Roads under Svc, it returns Svc. A top-level
    /// node passed in gives null, since its parent is not a TreeViewPlusNode.
    /// </summary>
    private TreeViewPlusNode FindParentMapResourceNodeForLayerNode(TreeViewPlusNode layerNode)
    {
        TreeViewPlusNode parentMapResourceNode = layerNode.Parent as TreeViewPlusNode;
        while (parentMapResourceNode != null && ((parentMapResourceNode.Parent as TreeViewPlusNode) != null))
        {
            parentMapResourceNode = parentMapResourceNode.Parent as TreeViewPlusNode; ;
        }
        return parentMapResourceNode;
    }

    /// <summary>
    /// We populate the node when its Nodes collection has only the 'loading' node, or when one of its child nodes has no data.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    protected void MapServiceExpanded(object sender, TreeViewPlusNodeEventArgs args)
    {
        // Fills a service node's layer children on expansion. Layer nodes at deeper depths are
        // ignored. Errors are turned into an alert and the whole tree is refreshed; the expanded
        // node is refreshed in every case.
        TreeViewPlusNode node = args.Node;

        try
        {
            // the map service has been expanded
            if (node.Depth == 1)
            {
                // if the node has one child and it's the loading child, proceed to get the data
                bool needsPopulating = node.Nodes.Count == 1 && string.Compare(node.Nodes[0].Text, ManagerResources.RetrievingLayersMessage) == 0;
                // Besides the placeholder case, the node is refilled when any child lacks Data;
                // the no-layers node has no Data, so a service without layers is refilled on each
                // expansion.
                if (!needsPopulating)
                {
                    // otherwise proceed if any child node has no data
                    bool allNodesHaveData = true;
                    if (node.Nodes.Count > 0)
                    {
                        foreach (TreeViewPlusNode childNode in node.Nodes)
                        {
                            if (childNode.Data == null)
                            {
                                allNodesHaveData = false;
                                break;
                            }
                        }
                    }
                    // A node with no children counts as having data on all of them and is not
                    // filled.
                    needsPopulating = !allNodesHaveData;
                }

                if (needsPopulating)
                {
                    // remove the loading node and add real data subnodes
                    node.Nodes.Clear();
                    // The node's Value is the name of the item in MapResourceManager1; when it is
                    // not found, the node is left with no children.
                    MapResourceItem mri = FindMapResourceItemByName(node.Value);
                    if (mri != null)
                    {
                        // Layer definitions are read from the live resource before they are turned
                        // into tree nodes.
                        mri.UpdateLayerDefinitions();
                        LayerDefinitionCollection ldc = mri.LayerDefinitions;
                        //*** Reset the updated flag for the LayerDefinitions, so we capture user initiated changes.
                        mri.LayerDefinitions.Updated = false;

                        // if no layers, add a node stating that there are no layers
                        if (ldc == null || ldc.Nodes.Count == 0)
                        {
                            // The placeholder node has no checkbox and shows the properties panel
                            // on click, which then says the layer has no properties.
                            TreeViewPlusNode noLayersNode = new TreeViewPlusNode();
                            noLayersNode.ShowCheckBox = noLayersNode.ShowClearButton = false;
                            noLayersNode.ClickBehavior = TreeViewPlusNodeClickBehavior.DisplayPropertiesPanel;
                            noLayersNode.Text = ManagerResources.NoLayersForService;
                            node.Nodes.Add(noLayersNode);
                        }
                        // add the child nodes
                        else if (ldc.Nodes.Count > 0)
                        {
                            // Adds the whole layer hierarchy recursively, including nested groups.
                            addNodes(node, ldc.Nodes);
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // The message is made JavaScript safe because it is placed inside single quotes in the
            // alert.
            string msg = Utility.MakeStringJavascriptSafe(ex.Message);
            string errorString = string.Format(Resources.ManagerResources.RetrieveLayersFailed, msg);

            string script = string.Format("alert('{0}');", errorString);
            TreeViewPlus sendingControl = sender as TreeViewPlus;
            sendingControl.CallbackResults.Add(CallbackResult.CreateJavaScript(script));
            sendingControl.Refresh();
        }

        // Runs after both success and failure so the client redraws the node either way.
        node.Refresh();
    }

    /// <summary>
    /// Finds the map resource item in the map resource item collection in the manager that has the specified name.
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    private MapResourceItem FindMapResourceItemByName(string name)
    {
        // Searches MapResourceManager1, the page's control manager, by exact case-sensitive name;
        // returns the first match or null.
        MapResourceItem requiredMapResourceItem = null;
        foreach (MapResourceItem mRI in this.MapResourceManager1.ResourceItems)
        {
            if (string.Compare(mRI.Name, name) == 0)
            {
                requiredMapResourceItem = mRI;
                break;
            }
        }
        return requiredMapResourceItem;
    }

    /// <summary>
    /// Finds the map resource item in the map resource item collection in the model that has the specified name.
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    private MapResourceItem FindMapResourceItemByNameInModel(string name)
    {
        // Searches the model manager the same way as FindMapResourceItemByName.
        MapResourceItem requiredMapResourceItem = null;
        foreach (MapResourceItem mRI in this.MapResourceManager.ResourceItems)
        {
            if (string.Compare(mRI.Name, name) == 0)
            {
                requiredMapResourceItem = mRI;
                break;
            }
        }
        return requiredMapResourceItem;
    }

    private int FindIndexOfMapResourceByName(string name)
    {
        // Returns the position of the first control item with this name, or -1. The Apply methods
        // use this position to reach the model item, since a model item's name can differ after a
        // rename.
        int found = -1;

        int index = 0;
        foreach (MapResourceItem mRI in this.MapResourceManager1.ResourceItems)
        {
            if (string.Compare(mRI.Name, name) == 0)
            {
                found = index;
                break;
            }
            index++;
        }
        return found;
    }

    /// <summary>
    /// Converts each layer definition node into a tree node, recursing into children. Nodes with
    /// children can expand and show a checkbox; leaves only show a checkbox.
    /// </summary>
    private void addNodes(TreeViewPlusNode node, List<TreeNode<LayerDefinition>> nodes)
    {
        foreach (TreeNode<LayerDefinition> layerNode in nodes)
        {
            TreeViewPlusNode newNode = createLayerNode(layerNode.Text, layerNode.Data);

            if (layerNode.Nodes.Count > 0)
            {
                newNode.ClickBehavior = TreeViewPlusNodeClickBehavior.CheckBoxAndExpandable;
                addNodes(newNode, layerNode.Nodes);
            }
            else
            {
                newNode.ClickBehavior = TreeViewPlusNodeClickBehavior.CheckBox;
            }

            node.Nodes.Add(newNode);
        }
    }

    /// <summary>
    /// Every layer node carries its LayerDefinition as Data, which DisplayPropertiesForLayer and
    /// MapServiceExpanded read; checkbox and clear button are hidden.
    /// </summary>
    private TreeViewPlusNode createLayerNode(string text, LayerDefinition data)
    {
        TreeViewPlusNode mapServiceLayerNode = new TreeViewPlusNode(text);
        mapServiceLayerNode.ShowClearButton = mapServiceLayerNode.ShowCheckBox = false;
        mapServiceLayerNode.Data = data;
        mapServiceLayerNode.LegendCollapsedImage = mapServiceLayerNode.LegendExpandedImage = "./images/Layer.gif";
        return mapServiceLayerNode;
    }

    /// <summary>
    /// Prepares the preview map and then tells the client to show it.
    /// </summary>
    protected void DisplayPreviewMap(object sender, EventArgs args)
    {
        CallbackButton btn = sender as CallbackButton;
        // Without a chosen primary resource the map is reset so it picks its defaults again.
        if (String.IsNullOrEmpty(WebSiteModel.WebPage.PrimaryMapResource))
        {
            this.Map2.Reset();
        }

        if (WebSiteModel.WebPage.MapInitialExtent != null)
        {
            // A clone is used so changes made while previewing don't alter the stored initial
            // extent.
            this.Map2.Extent = (Envelope)WebSiteModel.WebPage.MapInitialExtent.Clone();
        }

        // Trigger re-rendering of the image
        btn.CallbackResults.CopyFrom(Map2.CallbackResults);
        btn.CallbackResults.Add(CallbackResult.CreateJavaScript("DisplayPreviewMap();"));
    }

    /// <summary>
    /// Makes the chosen service the primary resource of the preview map and, only if the map
    /// accepts it, of the model. On a spatial reference or rotation error the map is returned to
    /// the model's current primary and the error is shown. The resource name comes from the
    /// "primarymapresource" callback argument.
    /// </summary>
    protected void SetPrimaryMapResourceLayer(object sender, EventArgs args)
    {
        CallbackButton button = sender as CallbackButton;
        string mapResourceName = button.CallbackArguments["primarymapresource"];
        this.Map2.Reset();
        try
        {
            // The map is tried first; the model is updated only after both initialize calls
            // succeed.
            this.Map2.PrimaryMapResource = mapResourceName;
            this.Map2.InitializeFunctionalities();
            this.Map2.InitializeTileFunctionalities();

            // Saved only after the map accepted the resource, so a failure leaves the model
            // unchanged.
            WebSiteModel.WebPage.PrimaryMapResource = mapResourceName;
            if (WebSiteModel.WebPage.MapInitialExtent != null)
            {
                // An existing custom extent may be in the old coordinate system, so the user is
                // warned.
                button.CallbackResults.Add(CallbackResult.CreateJavaScript("ShowCoOrdinateSystemChangedWarningMessage();"));
            }
            button.CallbackResults.CopyFrom(this.Map2.CallbackResults);
        }
        catch (UnsupportedSpatialReferenceException ex)
        {
            //Handle exception
            Server.ClearError();
            button.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("alert({0});", ToJavaScriptString(ex.Message))));

            // The model still holds the previous primary, so this restores the map to it.
            this.Map2.PrimaryMapResource = WebSiteModel.WebPage.PrimaryMapResource;
        }
        catch (SpatialReferenceNotSupportedException ex)
        {
            //Handle exception
            Server.ClearError();
            button.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("alert({0});", ToJavaScriptString(ex.Message))));

            this.Map2.PrimaryMapResource = WebSiteModel.WebPage.PrimaryMapResource;
        }
        catch (RotationNotSupportedException ex)
        {
            //Handle exception                
            string errorString = string.Format("{0}  {1} {2}", ex.Message, Resources.ManagerResources.PrimaryMapResourcePrompt, ex.ResourceName);
            // The message names the resource that does not support rotation, after the primary
            // resource prompt.
            Server.ClearError();
            button.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("alert({0});", ToJavaScriptString(errorString))));

            this.Map2.PrimaryMapResource = WebSiteModel.WebPage.PrimaryMapResource;
        }
    }
    #endregion

    #region DataSourceDiscovery Event Handlers

    /// <summary>
    /// Any data source change only tells the client wizard to refresh; nothing changes on the
    /// server.
    /// </summary>
    void dataSourceDiscovery_DataSourceAdd(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, DataSourceInfo dsi)
    {
        sender.CallbackResults.Add(CallbackResult.CreateJavaScript("NotifyWizardOfDataSourceChange();"));
    }

    void dataSourceDiscovery_DataSourceRemove(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, DataSourceInfo dsi)
    {
        sender.CallbackResults.Add(CallbackResult.CreateJavaScript("NotifyWizardOfDataSourceChange();"));
    }

    /// <summary>
    /// Called when the user picks a service in the discovery dialog; a success message follows only
    /// when the add succeeded.
    /// </summary>
    void dataSourceDiscovery_ServicePicked(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, ResourceInfo rInfo, string resourceName, DataSourceInfo dsInfo)
    {
        if (this.AddServiceToSelectedList(sender, rInfo, resourceName, dsInfo))
        {
            sender.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("showServiceAddedMessage('{0}');", Resources.ManagerResources.LayerAdded)));
            // The application setting decides whether the dialog closes after a successful pick.
            if (AppSettings.AutoCloseBrowserOnDoubleClick)
            {
                sender.CallbackResults.Add(CallbackResult.CreateJavaScript("hideDataSourceDiscoveryModalDialog();"));
            }
        }
    }

    #endregion

    #region Layer Display Ordering Logic

    /// <summary>
    /// Moves the selected top-level service one place up in both managers and in the tree. A layer
    /// node is not in the tree's top-level list, so IndexOf gives -1 and the request is ignored
    /// like one for the first node.
    /// </summary>
    protected void MoveLayerNodeUp(object sender, EventArgs e)
    {
        TreeViewPlusNode nodeUp = this.SelectedMapServicesTree.SelectedNode;

        if (nodeUp != null)
        {
            CallbackButton btn = sender as CallbackButton;

            // For example, index 2 of three services is moved to index 1 in both lists, then
            // removed from position 2 of the tree and inserted again at position 1.
            int selectedNodeIndex = this.SelectedMapServicesTree.Nodes.IndexOf(nodeUp);

            // The selected node is the first element in the list of map resource nodes in the tree
            // hence ignore the request
            if (selectedNodeIndex > 0)
            {
                // Reconstruct the maps in order given below

                // 1. SWAP the map resources in the order
                // 2. SWAP the map resource items in the order they are to appear in the tree
                SwapMapResources(selectedNodeIndex, selectedNodeIndex - 1);
                SwapMapResourceItemsInSelectedMapServices(selectedNodeIndex, selectedNodeIndex - 1, nodeUp);
                btn.CallbackResults.CopyFrom(RefreshSelectedMapResources());
            }
        }
    }

    /// <summary>
    /// Applies the same Move to the model and the control lists so their orders stay identical,
    /// which the index lookups in the Apply methods depend on.
    /// </summary>
    private void SwapMapResources(int pos, int pos2)
    {
        // Swap positions of this map resource item in the model
        this.MapResourceManager.ResourceItems.Move(pos, pos2);

        // Swap positions of this map resource item in the control
        this.MapResourceManager1.ResourceItems.Move(pos, pos2);
    }

    /// <summary>
    /// Moves the selected top-level service one place down, the same way as MoveLayerNodeUp.
    /// </summary>
    protected void MoveLayerNodeDown(object sender, EventArgs e)
    {
        TreeViewPlusNode nodeDown = this.SelectedMapServicesTree.SelectedNode;

        if (nodeDown != null)
        {
            CallbackButton btn = sender as CallbackButton;

            int selectedNodeIndex = this.SelectedMapServicesTree.Nodes.IndexOf(nodeDown);
            // The last position is taken from the model count, which matches the tree while the
            // lists stay aligned.
            int nodeCount = this.MapResourceManager.ResourceItems.Count;

            // The selected node is the last element in the list of map resource nodes in the tree
            // hence ignore the request
            if (selectedNodeIndex > -1 && selectedNodeIndex != nodeCount - 1)
            {
                // Reconstruct the maps in order given below

                // 1. SWAP the map resources in the order
                // 2. SWAP the map resource items in the order they are to appear in the tree
                SwapMapResources(selectedNodeIndex, selectedNodeIndex + 1);
                SwapMapResourceItemsInSelectedMapServices(selectedNodeIndex, selectedNodeIndex + 1, nodeDown);
                btn.CallbackResults.CopyFrom(RefreshSelectedMapResources());
            }
        }
    }

    /// <summary>
    /// Removing before inserting means insertFrom is read against the shortened list; for a
    /// one-step move this places the node in the neighbour's old position.
    /// </summary>
    private void SwapMapResourceItemsInSelectedMapServices(int removePos, int insertFrom, TreeViewPlusNode node)
    {
        this.SelectedMapServicesTree.Nodes.RemoveAt(removePos);
        this.SelectedMapServicesTree.Nodes.Insert(insertFrom, node);
    }

    #endregion

    #region Add Tree Nodes for Selected Map Service
    /// <summary>
    /// Adds a node to the tree, whose value is the name of the service obtained, data is the resource and datasource info and is 
    /// set to expandable, so that layers within it can be displayed.
    /// </summary>
    private void AddMapResourceItemToSelectedMapServicesTree(string resourceName, ResourceInfo rsInfo, DataSourceInfo dsInfo)
    {
        // Adds a top-level service node whose Value and Text are both the resource name, with the
        // service's ResourceAndDataSourceInfo as Data.
        TreeViewPlusNode mapServiceNode = new TreeViewPlusNode();
        mapServiceNode.Value = resourceName;
        mapServiceNode.Text = resourceName;

        // This Data is what duplicate checks, property display and property changes read back from
        // the node.
        mapServiceNode.Data = new ResourceAndDataSourceInfo(rsInfo, dsInfo);
        mapServiceNode.ClickBehavior = TreeViewPlusNodeClickBehavior.CheckBox;
        mapServiceNode.ShowClearButton = mapServiceNode.ShowCheckBox = false;
        mapServiceNode.LegendExpandedImage = mapServiceNode.LegendCollapsedImage = "./images/LayerGroup.gif";
        // The placeholder child makes the node expandable; MapServiceExpanded replaces it with the
        // real layers.
        mapServiceNode.Nodes.Add(this.AddRetrievingLayersNode());
        this.SelectedMapServicesTree.Nodes.Add(mapServiceNode);
    }

    /// <summary>
    /// Builds the placeholder shown until a service's layers are loaded; MapServiceExpanded
    /// recognizes it by comparing its Text with the retrieving-layers message.
    /// </summary>
    private TreeViewPlusNode AddRetrievingLayersNode()
    {
        TreeViewPlusNode retrieveLayersNode = new TreeViewPlusNode(string.Empty, Resources.ManagerResources.RetrievingLayersMessage);
        retrieveLayersNode.ClickBehavior = TreeViewPlusNodeClickBehavior.DisplayPropertiesPanel;
        retrieveLayersNode.ShowClearButton = retrieveLayersNode.ShowCheckBox = false;
        retrieveLayersNode.LegendExpandedImage = retrieveLayersNode.LegendCollapsedImage = "./images/callbackActivityIndicator.gif";
        return retrieveLayersNode;
    }
    #endregion

    #region Refresh Properties Code

    /// <summary>
    /// Changes only the node's Text and collects the tree's results for the client; an empty name
    /// returns an empty collection and leaves the node as it was.
    /// </summary>
    private CallbackResultCollection RefreshMapResourceItemName(TreeViewPlusNode selectedNode, string newName)
    {
        CallbackResultCollection results = new CallbackResultCollection();
        if (!string.IsNullOrEmpty(newName))
        {
            selectedNode.Text = newName;
            selectedNode.Refresh();
            results.CopyFrom(this.SelectedMapServicesTree.CallbackResults);
        }
        return results;
    }

    /// <summary>
    /// Applies a new transparency to the control item, its live resource, and the model item at the
    /// same index with its resource. Nothing changes when the text is not a float, for example
    /// "abc".
    /// </summary>
    private void ApplyMapResourceTransparencyChange(string mapResourceName, string transparency)
    {
        float curTransparency = 0;
        // The parsed value is stored as given; no range is enforced here.
        if (float.TryParse(transparency, out curTransparency))
        {
            // The control is guaranteed to contain a map resource item having the name 
            // contained in the control reference
            MapResourceItem mapRsItem = this.FindMapResourceItemByName(mapResourceName);
            int foundindex = this.FindIndexOfMapResourceByName(mapResourceName);
            if (mapRsItem != null)
            {
                mapRsItem.DisplaySettings.Transparency = curTransparency;
                IMapResource mapRs = mapRsItem.Resource as IMapResource;
                if (mapRs != null)
                {
                    mapRs.DisplaySettings.Transparency = curTransparency;
                }
            }
            // Runs only when the name was found in MapResourceManager1 and the model has an item
            // at that index.
            if (foundindex > -1 && foundindex < this.MapResourceManager.ResourceItems.Count)
            {
                MapResourceItem item = this.MapResourceManager.ResourceItems[foundindex];
                item.DisplaySettings.Transparency = curTransparency;
                IMapResource mapResourceInModel = item.Resource as IMapResource;
                if (mapResourceInModel != null)
                {
                    mapResourceInModel.DisplaySettings.Transparency = curTransparency;
                }
            }
        }
    }

    /// <summary>
    /// Sets visibility on the control item, its live resource, and the model item at the same index
    /// with its resource.
    /// </summary>
    private void ApplyMapResourceVisibilityChange(string mapResourceName, bool visible)
    {
        // The control is guaranteed to contain a map resource item having the name 
        // contained in the control reference
        MapResourceItem mapRsItem = this.FindMapResourceItemByName(mapResourceName);
        int foundindex = this.FindIndexOfMapResourceByName(mapResourceName);
        if (mapRsItem != null)
        {
            mapRsItem.DisplaySettings.Visible = visible;
            IMapResource mapRs = mapRsItem.Resource as IMapResource;
            if (mapRs != null)
            {
                mapRs.DisplaySettings.Visible = visible;
            }
        }
        if (foundindex > -1 && foundindex < this.MapResourceManager.ResourceItems.Count)
        {
            MapResourceItem item = this.MapResourceManager.ResourceItems[foundindex];
            item.DisplaySettings.Visible = visible;
            IMapResource mapResourceInModel = item.Resource as IMapResource;
            if (mapResourceInModel != null)
            {
                mapResourceInModel.DisplaySettings.Visible = visible;
            }
        }
    }

    /// <summary>
    /// Sets the image format on the control item, its live resource, and the model item at the same
    /// index with its resource.
    /// </summary>
    private void ApplyMapResourceImageFormatChange(string mapResourceName, WebImageFormat webImageFormat)
    {
        // The control is guaranteed to contain a map resource item having the name 
        // contained in the control reference
        MapResourceItem mapRsItem = this.FindMapResourceItemByName(mapResourceName);
        int foundindex = this.FindIndexOfMapResourceByName(mapResourceName);
        // The index comes from the same list as mapRsItem, so the model is reached only when the
        // item was found and the converted format was assigned.
        ImageFormat imageFormat = ImageFormat.PNG24;
        if (mapRsItem != null)
        {
            imageFormat = this.convertToImageFormat(webImageFormat);
            mapRsItem.DisplaySettings.ImageDescriptor.ImageFormat = imageFormat;
            IMapResource mapRs = mapRsItem.Resource as IMapResource;
            if (mapRs != null)
            {
                mapRs.DisplaySettings.ImageDescriptor.ImageFormat = imageFormat;
            }
        }
        if (foundindex > -1 && foundindex < this.MapResourceManager.ResourceItems.Count)
        {
            MapResourceItem item = this.MapResourceManager.ResourceItems[foundindex];
            item.DisplaySettings.ImageDescriptor.ImageFormat = imageFormat;
            IMapResource mapResourceInModel = item.Resource as IMapResource;
            if (mapResourceInModel != null)
            {
                mapResourceInModel.DisplaySettings.ImageDescriptor.ImageFormat = imageFormat;
            }
        }
    }

    /// <summary>
    /// Renames only the model item and its resource; the control item keeps the old name, which the
    /// tree node's Value still holds.
    /// </summary>
    private void ApplyMapResourceItemNameChange(string oldName, string newName)
    {
        // The old name must still be the control item's name for the index to be found; otherwise
        // nothing is renamed.
        int foundindex = this.FindIndexOfMapResourceByName(oldName);
        if (foundindex > -1 && foundindex < this.MapResourceManager.ResourceItems.Count)
        {
            MapResourceItem item = this.MapResourceManager.ResourceItems[foundindex];
            item.Name = newName;
            IMapResource mapResourceInModel = item.Resource as IMapResource;
            if (mapResourceInModel != null)
            {
                ((IGISResource)mapResourceInModel).Name = newName;
            }
        }
    }

    /// <summary>
    /// Gives the same layer definition collection to the control item and to the model item at the
    /// same index.
    /// </summary>
    private void ApplyLayerDefinitionChange(string name, LayerDefinitionCollection layerDefColl)
    {
        // The control is guaranteed to contain a map resource item having the name 
        // contained in the selected node
        MapResourceItem mapRsItem = this.FindMapResourceItemByName(name);
        int foundindex = this.FindIndexOfMapResourceByName(name);
        if (mapRsItem != null)
        {
            mapRsItem.LayerDefinitions = layerDefColl;
        }
        if (foundindex > -1 && foundindex < this.MapResourceManager.ResourceItems.Count)
        {
            MapResourceItem item = this.MapResourceManager.ResourceItems[foundindex];
            item.LayerDefinitions = layerDefColl;
        }
    }

    /// <summary>
    /// Sets the rebuilt definition on the control item and the model item at the same index; only
    /// the model's resource also gets the new data source definition.
    /// </summary>
    private void ApplyMapResourceDefinitionChange(string mapResourceName, GISResourceItemDefinition definition)
    {
        // The control is guaranteed to contain a map resource item having the name 
        // contained in the control reference
        MapResourceItem mapRsItem = this.FindMapResourceItemByName(mapResourceName);
        int foundindex = this.FindIndexOfMapResourceByName(mapResourceName);
        if (mapRsItem != null)
        {
            mapRsItem.Definition = definition;
        }
        if (foundindex > -1 && foundindex < this.MapResourceManager.ResourceItems.Count)
        {
            MapResourceItem item = this.MapResourceManager.ResourceItems[foundindex];
            item.Definition = definition;

            // Also update the data source definition of the resource embedded in 
            // the map resource item
            IMapResource mapResourceInModel = item.Resource as IMapResource;
            if (mapResourceInModel != null)
            {
                // Keeps the model resource's data source in line with the item's definition so the
                // saved model is consistent.
                mapResourceInModel.DataSource.DataSourceDefinition = definition.DataSourceDefinition;
            }
        }
    }

    #endregion

    #region Private Utility Methods

    /// <summary>
    /// Returns a quoted, escaped JavaScript string literal; null becomes an empty string literal.
    /// </summary>
    private static string ToJavaScriptString(string value)
    {
        return new JavaScriptSerializer().Serialize(value ?? string.Empty);
    }

    /// <summary>
    /// Returns true when any top-level node already holds the same resource definition and data
    /// source definition. Nodes without full info, such as unavailable services, are skipped.
    /// </summary>
    private bool AlreadyAddedMapResource(DataSourceInfo dsInfo, ResourceInfo resourceInfo)
    {
        foreach (TreeViewPlusNode existingMapServiceNode in this.SelectedMapServicesTree.Nodes)
        {
            ResourceAndDataSourceInfo resAndDSInfo = existingMapServiceNode.Data as ResourceAndDataSourceInfo;
            if (resAndDSInfo != null && resAndDSInfo.DataSourceInfo != null
                && resAndDSInfo.ResourceInfo != null)
            {
                // Both comparisons are case-sensitive and must match for a node to count as the
                // same service.
                if (string.Compare(resourceInfo.ResourceDefinition, resAndDSInfo.ResourceInfo.ResourceDefinition) == 0 &&
                    string.Compare(dsInfo.DataSourceDefinition, resAndDSInfo.DataSourceInfo.DataSourceDefinition) == 0)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Gets the data source info by getting data from its parent data source info 
    /// stored as the data of its parent tree view node.
    /// </summary>
    /// <param name="resourceNode"></param>
    /// <returns></returns>
    private DataSourceInfo getDataSourceInfo(TreeViewPlusNode resourceNode)
    {
        TreeViewPlusNode dataSourceInfoNode = resourceNode.Parent as TreeViewPlusNode;

        if (dataSourceInfoNode != null && dataSourceInfoNode.Data is DataSourceInfo)
            return dataSourceInfoNode.Data as DataSourceInfo;
        else
            return getDataSourceInfo(dataSourceInfoNode);
    }

    /// <summary>
    /// Redraws the tree and map on the client and clears the required-service error. The order
    /// matters: transparency is set on every resource before Map2's results are collected, so the
    /// redrawn images use the new settings.
    /// </summary>
    private CallbackResultCollection RefreshSelectedMapResources()
    {
        // Refresh the SelectedServices Tree and the map
        CallbackResultCollection results = new CallbackResultCollection();

        this.SelectedMapServicesTree.Refresh();
        results.CopyFrom(this.SelectedMapServicesTree.CallbackResults);

        // Also queues a refresh of each resource on Map2, which fills the map's CallbackResults
        // copied next.
        AdjustTransparentBackgroundOnMapResources();

        results.CopyFrom(this.Map2.CallbackResults);

        // Once the list changes, the client hides the error that asks for at least one service.
        results.Add(CallbackResult.CreateJavaScript("MapResourcesUIManager.ClearMapResourcesRequiredError(document);"));
        return results;
    }

    /// <summary>
    /// Adjusts the transparent background property on all the map resources. Sets the last resource in the list with transparent background false.
    /// </summary>
    private void AdjustTransparentBackgroundOnMapResources()
    {
        // Makes every item transparent except the last, in both lists. With three items, the first
        // two get a transparent background with the fixed transparent color and the third stays
        // opaque. Empty lists are left as they are.
        int index = 0;
        int count = this.MapResourceManager1.ResourceItems.Count;

        foreach (MapResourceItem mapRsItem in this.MapResourceManager1.ResourceItems)
        {
            // The last item in the list is the only one with an opaque background.
            if (index == count - 1)
            {
                mapRsItem.DisplaySettings.ImageDescriptor.TransparentBackground = false;
            }
            else
            {
                mapRsItem.DisplaySettings.ImageDescriptor.TransparentBackground = true;
                mapRsItem.DisplaySettings.ImageDescriptor.TransparentColor = System.Drawing.Color.FromArgb(1, 3, 7);
            }
            this.Map2.RefreshResource(mapRsItem.Name);
            ++index;
        }

        // The model list gets the same settings so the saved application matches the preview, but
        // its resources are not refreshed on the map.
        index = 0;
        count = this.MapResourceManager.ResourceItems.Count;

        foreach (MapResourceItem mapRsItem in this.MapResourceManager.ResourceItems)
        {
            if (index == count - 1)
            {
                mapRsItem.DisplaySettings.ImageDescriptor.TransparentBackground = false;
            }
            else
            {
                mapRsItem.DisplaySettings.ImageDescriptor.TransparentBackground = true;
                mapRsItem.DisplaySettings.ImageDescriptor.TransparentColor = System.Drawing.Color.FromArgb(1, 3, 7);
            }
            ++index;
        }
    }

    #endregion

    #region Wire up delegation of Worker controls events
    /// <summary>
    /// Handlers are added on every request in CreateChildControls.
    /// </summary>
    private void WireUpDataSourceEvents()
    {
        this.dataSourceDiscovery.DataSourceAdd += new Manager_Framework_DataSourceDiscovery.DataSource_OnAdd(dataSourceDiscovery_DataSourceAdd);
        this.dataSourceDiscovery.DataSourceRemove += new Manager_Framework_DataSourceDiscovery.DataSource_OnRemove(dataSourceDiscovery_DataSourceRemove);
        this.dataSourceDiscovery.ServicePicked += new Manager_Framework_DataSourceDiscovery.DataSource_OnServicePicked(dataSourceDiscovery_ServicePicked);
        // Only map resources can be picked in the discovery control on this step.
        this.dataSourceDiscovery.ResourceTypes = new ResourceType[] { ResourceType.MapResource};
    }
    #endregion

    #region Remove All Tasks Dependent on the Map Resource
    /// <summary>
    /// Clears the Tag of each tagged task in the model whose dependencies include a
    /// MapResourceManager item with this name. Tasks without a Tag are skipped. The TaskInfo itself
    /// stays in the model's list.
    /// </summary>
    private void RemoveAllTasksDependentOnMapResource(string mapResourceName)
    {
        foreach (TaskInfo ti in WizardState.Current.ApplicationModel.WebPage.TaskInfos)
        {
            // Tasks that have no tags are not helpers, dont dispose them
            if (string.IsNullOrEmpty(ti.Tag)) continue;

            // Get task control to get it's dependencies
            ITask task = ti.CreateTaskControl();
            // A task control is created for each tagged task only to read its resource item
            // dependencies.
            List<GISResourceItemDependency> dependencies = task.GetGISResourceItemDependencies();
            bool taskIsDependentOnMapResource = false;
            foreach (GISResourceItemDependency dependency in dependencies)
            {
                if (dependency.ManagerType.Equals(typeof(MapResourceManager)) && mapResourceName.Equals(dependency.ItemName))
                {
                    taskIsDependentOnMapResource = true;
                    break;
                }
            }

            // This task is dependent on the map resource name passed in the arguments
            // Therefore, dispose it off
            if (taskIsDependentOnMapResource)
            {
                // Clearing the Tag is the only change made to a dependent task.
                ti.Tag = null;
            }
        }
    }
    #endregion

    /// <summary>
    /// The model's first map resource manager; it is read from the current wizard state on each
    /// access, and the model must have at least one manager.
    /// </summary>
    private MapResourceManager MapResourceManager
    {
        get
        {
            MapResourceManager mgr = WebSiteModel.WebPage.MapResourceManagers[0];
            return mgr;
        }
    }

    /// <summary>
    /// The application model held by the current wizard state, read on each access.
    /// </summary>
    private ADFWebApplication WebSiteModel
    {
        get
        {
            ADFWebApplication app = WizardState.Current.ApplicationModel;
            return app;
        }
    }

    #region Methods to Load and Save from Model
    /// <summary>
    /// Fixed ID by which the wizard identifies this step.
    /// </summary>
    public override string WizardStepID
    {
        get
        {
            return "SelectLayersStep";
        }
    }

    /// <summary>
    /// Rebuilds the page from the model: clears the control manager and its session state, the tree
    /// and the primary list, then initializes each model item. Items that initialize get a tree
    /// node and a primary list entry; the others get an unavailable node with no data. Finally it
    /// sets the primary resource and the initial extent controls from the model.
    /// </summary>
    public override void LoadFromModel(ADFWebApplication model)
    {
        // Clear MapResourceManager1 state, the SelectedMapServices Tree and
        // MapResourceManager1
        MapResourceManager1.StateManager.RemoveAllSessionState(true);
        // Session state is removed first so no resources from an earlier visit remain in the
        // control manager.
        MapResourceManager1.ResourceItems.Clear();
        SelectedMapServicesTree.Nodes.Clear();

        // The first entry has an empty value and stands for no primary resource.
        lstPrimaryMapResources.Items.Clear();
        lstPrimaryMapResources.Items.Add(new System.Web.UI.WebControls.ListItem(Resources.ManagerResources.DefaultItem, string.Empty));

        // Sent to showHideNoLayersSelectedMessage; it becomes "false" when the model has no
        // services.
        string enableParam = "true";

        // Update the UI for this Page from the Model
        if (MapResourceManager.ResourceItems.Count == 0)
        {
            enableParam = "false";
        }
        else
        {
            // Update the UI for this page from the Model
            foreach (MapResourceItem item in MapResourceManager.ResourceItems)
            {
                string mapResourceName = item.Name;

                // Add the resource to the MapResourceManager1 and initialize it. If it 
                // fails to initialize, show it as unavailable
                bool same = false;
                try
                {
                    // The model's own item object is added to the control manager, not a clone, so
                    // after loading both lists share item instances.
                    MapResourceManager1.ResourceItems.Add(item);
                    MapResourceManager1.CreateResource(item);
                    item.InitializeResource();
                    // Stays false when initialization throws, so the item is shown as unavailable.
                    same = !item.FailedToInitialize;
                }
                catch (Exception ex)
                {
                    // The failure is logged as a warning in the Windows event log; the step goes
                    // on with the next item.
                    EventLog.WriteEntry("ArcGIS Server Manager", "Failed to init resource" + ex.Message + "\r\n" + ex.StackTrace, EventLogEntryType.Warning);
                }

                if (same)
                {
                    // A DataSourceInfo is first built from the live resource and is then replaced
                    // by FromResourceItem through its out argument.
                    IGISDataSource resourceDS = item.Resource.DataSource;
                    ESRI.ArcGIS.ADF.Identity id = ESRI.ArcGIS.ADF.Identity.FromString(resourceDS.Identity);
                    DataSourceInfo dsInfo = new DataSourceInfo(resourceDS.DataSourceDefinition, id, item.Definition.DataSourceType);

                    // First create an IDataSourceDefiner so that we can perform operations on the Definition
                    string datasourceIDToCreate = string.Empty;
                    IDataSourceDefiner dsDefiner = DataSourceDiscovery.CreateDataSourceDefiner(dsInfo.DataSourceType,
                                        DataSourceDiscoveryTarget.None.ToString(), out datasourceIDToCreate);

                    ResourceInfo riFromRI = null;
                    // Initialize it from new resource item 
                    DataSourceDiscovery.FromResourceItem(item, dsDefiner, DataSourceDiscoveryTarget.None.ToString(),
                                    out dsInfo, out riFromRI);

                    // The node is named after the model item, so its Value matches both managers
                    // when loading.
                    this.AddMapResourceItemToSelectedMapServicesTree(mapResourceName, riFromRI, dsInfo);

                    string refedName;
                    // Names over 35 characters are cut to their first 34 for display; a
                    // 40-character name shows 34, while the item's value keeps the full name.
                    if (mapResourceName.Length <= 35)
                    {
                        refedName = mapResourceName;
                    }
                    else
                    {
                        refedName = mapResourceName.Substring(0,34);
                    }

                    lstPrimaryMapResources.Items.Add(new System.Web.UI.WebControls.ListItem(refedName, mapResourceName));
                }
                else
                {
                                    // The unavailable node has no Value and no Data, so property
                                    // display and duplicate checks skip it.
                                    TreeViewPlusNode node = new TreeViewPlusNode(string.Format("{0} ({1})", mapResourceName, Resources.ManagerResources.LayerUnavailable));
                node.ClickBehavior = TreeViewPlusNodeClickBehavior.CheckBox;
                node.ShowClearButton = node.ShowCheckBox = false;
                SelectedMapServicesTree.Nodes.Add(node);
            }
        }
        }

        // Registered on every load with the key "layersMsg" to show or hide the no-layers message.
        Page.ClientScript.RegisterStartupScript(this.GetType(),"layersMsg",string.Format("showHideNoLayersSelectedMessage({0});",enableParam),true);

        // The primary resource is read from the model passed in, which is the one being loaded.
        string primaryMapResource = model.WebPage.PrimaryMapResource;
        if (string.IsNullOrEmpty(primaryMapResource))
        {
            this.lstPrimaryMapResources.SelectedIndex = 0;
        }
        else
        {            
            // The dropdown selects the matching value, and Map2 gets it only if a model item has
            // that name.
            Utility.SelectDropDownListItemByValue(this.lstPrimaryMapResources, primaryMapResource);
            this.SetPrimaryMapResourceOnMapOnLoad(primaryMapResource);
        }

        // A stored extent selects the custom option, enables the preview button and fills the four
        // coordinate boxes.
        if (WebSiteModel.WebPage.MapInitialExtent != null)
        {
            this.rdoUseCustomExtent.Checked = true;
            this.btnInitialExtentMapLaunch.Enabled = true;
            Envelope env = WebSiteModel.WebPage.MapInitialExtent;
            this.Map2.Extent = env;
            this.SetExtentValues(env);
        }
        else
        {
            this.rdoUseDefaultExtent.Checked = true;
            this.btnInitialExtentMapLaunch.Enabled = false;
        }
    }
    
    /// <summary>
    /// Sets Map2's primary resource only when the model contains an item with that exact name;
    /// otherwise the map is left as it is.
    /// </summary>
    private void SetPrimaryMapResourceOnMapOnLoad(string primaryMapResource)
    {
        foreach (MapResourceItem mapRsItem in this.MapResourceManager.ResourceItems)
        {
            if (string.Compare(mapRsItem.Name, primaryMapResource) == 0)
            {
                this.Map2.PrimaryMapResource = primaryMapResource;
                break;
            }
        }
    }

    /// <summary>
    /// Shows the envelope's corners in the four extent text boxes, using current culture
    /// formatting.
    /// </summary>
    private void SetExtentValues(Envelope env)
    {
        this.txtLeftX.Text = System.Convert.ToString(env.XMin);
        this.txtLeftY.Text = System.Convert.ToString(env.YMin);
        this.txtRightX.Text = System.Convert.ToString(env.XMax);
        this.txtRightY.Text = System.Convert.ToString(env.YMax);
    }

    /// <summary>
    /// Reads the four extent values from the callback arguments, builds an envelope from them,
    /// stores it in the model and on Map2, and tells the client it succeeded.
    /// </summary>
    protected void SetMapCustomExtent(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;
        string minXString = btn.CallbackArguments["minXString"];
        string minYString = btn.CallbackArguments["minYString"];
        string maxXString = btn.CallbackArguments["maxXString"];
        string maxYString = btn.CallbackArguments["maxYString"];

        // First retrieve all of them as Double values from the String values given
        double minX = Double.NaN;
        Double.TryParse(minXString, out minX);

        double minY = Double.NaN;
        Double.TryParse(minYString, out minY);

        double maxX = Double.NaN;
        Double.TryParse(maxXString, out maxX);

        double maxY = Double.NaN;
        Double.TryParse(maxYString, out maxY);

        // Verify they are valid values
        bool isValid = false;
        if (!Double.IsNaN(minX) && !Double.IsNaN(minY) && !Double.IsNaN(maxX) && !Double.IsNaN(maxY))
        {
            isValid = true;
        }

        // If they are not valid return
        if (!isValid) return;

        // Create and set an envelope with these values on the control
        Envelope env = new Envelope(minX, minY, maxX, maxY);
        // The model keeps the same envelope instance that the map receives.
        WebSiteModel.WebPage.MapInitialExtent = env;
        this.Map2.Extent = env;
        btn.CallbackResults.Add(CallbackResult.CreateJavaScript("OnSetMapExtentSuccess();"));
    }

    /// <summary>
    /// Clears only the model's initial extent; the preview map keeps its current extent.
    /// </summary>
    protected void ClearMapExtent(object sender, EventArgs e)
    {
        WebSiteModel.WebPage.MapInitialExtent = null;
    }

    /// <summary>
    /// Puts the preview map back to the primary resource's default extent without changing the
    /// model's stored extent; nothing happens when there is no primary resource or no map
    /// information.
    /// </summary>
    protected void ResetMapExtent(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;

        // Get DefaultExtent and Set this on the map
        if(Map2.PrimaryMapResourceInstance!=null && Map2.PrimaryMapResourceInstance.MapInformation!=null)
        {
            Envelope env = Map2.PrimaryMapResourceInstance.MapInformation.DefaultExtent;
            Map2.Extent = env;
            btn.CallbackResults.CopyFrom(Map2.CallbackResults);
        }
    }

    /// <summary>
    /// Page method the client can call to check whether the model's first map resource manager
    /// holds at least one service.
    /// </summary>
    [System.Web.Services.WebMethod]
    public static bool HasAtleastOneLayer(string randomNumber)
    {
        // Verify if there are atleast>0 Map services to publish
        bool res = WizardState.Current.ApplicationModel.WebPage.MapResourceManagers[0].ResourceItems.Count > 0;

        return res;
    }
    #endregion
}
