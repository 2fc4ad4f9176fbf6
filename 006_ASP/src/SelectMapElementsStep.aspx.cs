using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.Geometry;
using ESRI.ArcGIS.ADF.Connection.Local;
using ESRI.ArcGIS.ADF.Web.DataSources.Local;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF.Web.DataSources.Raster;
using System.Data.OleDb;
using ESRI.ArcGIS.Geodatabase;
using System.Collections.Generic;
using ESRI.ArcGIS.ADF.ApplicationBuilder;
using ESRI.ArcGIS.ADF.Web.DataSources.Graphics;
using Manager_Framework;
using System.Web.Services;
using System.Web.Script.Serialization;
using ESRI.ArcGIS.ADF.Web.DataSources.ImageServices;
using ESRI.ArcGIS.ADF.Web.DataSources.GeometryServices;

public partial class Modules_Applications_Wizard_SelectMapElementsStep : ApplicationBuilderWizardStepBase
    {
        /// <summary>
        /// References to the seven configurator controls built in CreateChildControls; they are
        /// kept so their ClientID can be used in callback scripts and so each can be given its
        /// model object.
        /// </summary>
        private TocConfigurator toccfg = null;
        private ScaleBarConfigurator sbcfg = null;
        private OverviewMapConfigurator ovcfg = null;
        private NavigationConfigurator navcfg = null;
        private ToolbarConfigurator tbcfg = null;
        private ZoomLevelConfigurator zcfg = null;
        private MapCopyrightTextConfigurator mcfg = null;

        /// <summary>
        /// Builds the configurators, adds each to pageElementsConfigurator before giving it an ID,
        /// hooks its change events to the handlers below, and finally gives each one the page
        /// element it edits.
        /// </summary>
        protected override void CreateChildControls()
        {
            // The base step is built first; the data source discovery and the configurator
            // container are used right after this call.
            base.CreateChildControls();

            // Subscribes to the discovery control's add, remove and service-picked events and
            // limits it to map services.
            WireUpDataSourceEvents();

            //Toc
            toccfg = new TocConfigurator();
            // Each configurator is added to the container before its ID is set. The Toolbar and
            // ZoomLevel configurators get no event handlers and no model object in this method.
            pageElementsConfigurator.Controls.Add(toccfg);
            toccfg.ID = "TocConfigurator";
            toccfg.TocTypeChanged += new TocConfigurator.OnTocTypeChanged(TocTypeChanged);
            toccfg.ShowLayerCheckboxesChanged += new TocConfigurator.OnShowLayerCheckboxesChanged(ShowLayerCheckboxesChanged);

            //ScaleBar
            sbcfg = new ScaleBarConfigurator();
            pageElementsConfigurator.Controls.Add(sbcfg);
            sbcfg.ID = "ScaleBarConfigurator";
            sbcfg.ScaleBarStyleChanged += new ScaleBarConfigurator.OnScaleBarStyleChanged(ScaleBarStyleChanged);
            sbcfg.SignificantDigitsChanged += new ScaleBarConfigurator.OnSignificantDigitsChanged(SignificantDigitsChanged);
            sbcfg.LabelTextChanged += new ScaleBarConfigurator.OnLabelTextChanged(ScaleBarLabelTextChanged);
            sbcfg.ScaleBarUnitConversionGroupChanged += new ScaleBarConfigurator.OnScaleBarUnitConversionGroupChanged(ScaleBarUnitConversionGroupChanged);
            sbcfg.BarColorChanged += new ScaleBarConfigurator.OnBarColorChanged(BarColorChanged);
            sbcfg.ForeColorChanged += new ScaleBarConfigurator.OnForeColorChanged(ForeColorChanged);

            //OverviewMap
            ovcfg = new OverviewMapConfigurator();
            pageElementsConfigurator.Controls.Add(ovcfg);
            ovcfg.ID = "OverviewMapConfigurator";
            ovcfg.OverviewMapResourceChanged += new OverviewMapConfigurator.OnOverviewMapResourceChanged(OverviewMapResourceChanged);
            ovcfg.OverviewMapResourcesLoad += new OverviewMapConfigurator.OnOverviewMapResourcesLoad(OverviewMapResourcesLoad);
            ovcfg.MapResourceImageTypeChanged += new OverviewMapConfigurator.OnMapResourceImageTypeChanged(OverviewMapResourceImageTypeChanged);
            ovcfg.OverviewMapModeChanged += new OverviewMapConfigurator.OnOverviewMapModeChanged(OverviewMapModeChanged);

            //Navigation
            navcfg = new NavigationConfigurator();
            pageElementsConfigurator.Controls.Add(navcfg);
            navcfg.ID = "NavigationConfigurator";
            navcfg.DisplayCharacterChanged += new NavigationConfigurator.OnDisplayCharacterChanged(DisplayCharacterChanged);
            navcfg.DisplayImageChanged += new NavigationConfigurator.OnDisplayImageChanged(DisplayImageChanged);
            navcfg.NavigationDisplayTypeChanged += new NavigationConfigurator.OnNavigationDisplayTypeChanged(NavigationDisplayTypeChanged);

            //Toolbar
            tbcfg = new ToolbarConfigurator();
            pageElementsConfigurator.Controls.Add(tbcfg);
            tbcfg.ID = "ToolbarConfigurator";

            //ZoomLevel
            zcfg = new ZoomLevelConfigurator();
            pageElementsConfigurator.Controls.Add(zcfg);
            zcfg.ID = "ZoomLevelConfigurator";

            //MapCopyrightText
            mcfg = new MapCopyrightTextConfigurator();
            pageElementsConfigurator.Controls.Add(mcfg);
            mcfg.ID = "MapCopyrightTextConfigurator";
            mcfg.LabelTextChanged += new MapCopyrightTextConfigurator.OnLabelTextChanged(LabelTextChanged);
            mcfg.DescriptionTextChanged += new MapCopyrightTextConfigurator.OnDescriptionTextChanged(DescriptionTextChanged);

            // The model objects may be null at this point; the handlers create them on demand
            // through the Ensure methods or on first change.
            toccfg.Toc = CurrentWebPage.Toc;
            sbcfg.Scalebar = CurrentWebPage.ScaleBar;
            ovcfg.OverviewMap = CurrentWebPage.OverviewMap;
            navcfg.Navigation = CurrentWebPage.Navigation;
            mcfg.MapCopyrightText = CurrentWebPage.MapCopyrightText;
            // The navigation configurator gets the site's physical path and the images subfolder
            // so it can locate the north-arrow images on disk.
            navcfg.NavigationImagesDirectoryPath = WizardState.Current.ApplicationModel.WebsitePhysicalPath;
            navcfg.ImagesFolderName = WizardState.Current.ApplicationModel.ImagesSubFolder;
        }
        /// <summary>
        /// Any data source addition is passed on to the browser by queuing a client script call on
        /// the sender's callback results; the data source info itself is not used.
        /// </summary>
        private void dataSourceDiscovery_DataSourceAdd(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, DataSourceInfo dsi)
        {
            sender.CallbackResults.Add(CallbackResult.CreateJavaScript("NotifyWizardOfDataSourceChange();"));
        }
        private void dataSourceDiscovery_DataSourceRemove(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, DataSourceInfo dsi)
        {
            sender.CallbackResults.Add(CallbackResult.CreateJavaScript("NotifyWizardOfDataSourceChange();"));
        }
        // Summary:
        //   Executes when a service (MapService / ImageService / GeocodeService) is selected in the services browser portion of the Data Source Discovery control.
        //
        // Parameters:
        //   sender:
        //     The current state of the instance of the DataSourceDiscovery control.
        //
        //   rInfo:
        //     The ResourceInfo object representing the resource selected from a service in the services browser portion of the Data Source Discovery control.
        //
        //   resourceName:
        //     A string representng the name of the resource selected from a service in the services browser portion of the Data Source Discovery control.
        //
        //   dsInfo:
        //     The DataSourceInfo object representing the chosen service (MapService / ImageService / GeocodeService) 
        private void dataSourceDiscovery_ServicePicked(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, ESRI.ArcGIS.ADF.Web.DataSources.ResourceInfo rInfo, string resourceName, ESRI.ArcGIS.ADF.Web.DataSources.DataSourceInfo dsInfo)
        {
            // The picked service is first added and initialized as a separate overview map
            // resource; the overview map is pointed at it only if that step reports success.
            bool resourceAdded = AddResourceForOverviewMap(sender, rInfo, resourceName, dsInfo);
            if (resourceAdded)
            {
                // Passing false makes the overview map use a manager other than the first, so the
                // picked resource is kept apart from the main map's resources.
                ChangeMapResourceForOverviewMap(false, resourceName);
                //notify the Overview Map of the newly available map resource
                sender.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$find('{0}')._onSeperateMapResourcePicked('{1}');", ovcfg.ClientID, resourceName)));
            }

            // The services browser dialog is closed on every pick, whether or not the resource was
            // added.
            sender.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$find('{0}')._closeServicesBrowserDialog();", ovcfg.ClientID)));
        }
        /// <summary>
        /// Returns true only when a new resource was created, initialized without failure and its
        /// clone placed in the overview map's manager. Returns false when dsInfo is null, when a
        /// resource with the same name already sits in the first manager, or when initialization
        /// fails; failures are shown to the user through a queued alert script.
        /// </summary>
        private bool AddResourceForOverviewMap(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, ESRI.ArcGIS.ADF.Web.DataSources.ResourceInfo rsInfo, string resourceName, ESRI.ArcGIS.ADF.Web.DataSources.DataSourceInfo dsInfo)
        {
            bool success = false;
            if (dsInfo != null)
            {
                String newMapItemNormalizedName = string.Empty;
                // A definer is built for the data source type with the composite discovery target,
                // and the selected service is turned into a map resource item through it.
                IDataSourceDefiner definer = DataSourceDiscovery.CreateDataSourceDefiner(dsInfo.DataSourceType, DataSourceDiscoveryTarget.Composite.ToString(), out newMapItemNormalizedName);
                MapResourceItem mapItem = DataSourceDiscovery.ToResourceItem(definer, dsInfo, rsInfo, resourceName) as MapResourceItem;

                bool isResourcePresent = false;

                bool managerFound = true;
                // The out value is true when the overview map's manager is the first one in the
                // list or when no manager matches its stored ID, and false when it matches a later
                // manager.
                MapResourceManager manager = FindMapResourceManagerForOverviewMap(out managerFound);

                //make sure the item is not present in the manager
                if (managerFound)
                {
                    // Exact, case-sensitive name comparison; for example "World" and "world" are
                    // treated as different resources here.
                    foreach (MapResourceItem mri in manager.ResourceItems)
                    {
                        if (string.Compare(mri.Name, resourceName) == 0)
                        {
                            isResourcePresent = true;
                            break;
                        }
                    }
                }

                //add the item to the manager - If resource has invalid extent, this should bubble up an error here.
                if (isResourcePresent == false)
                {
                    // Any exception thrown while creating or initializing the resource is caught
                    // below, logged and reported to the user as an alert, leaving success false.
                    try
                    {
                        // MapResourceManager1 is used as a working manager: it is cleared so the
                        // new item is its only resource, then the resource is created and
                        // initialized through it.
                        MapResourceManager1.ResourceItems.Clear();
                        MapResourceManager1.ResourceItems.Add(mapItem);

                        // Creating and then initializing the resource makes connection or setup
                        // failures appear now, inside the try block, rather than later when the
                        // page runs.
                        MapResourceManager1.CreateResource(mapItem);

                        mapItem.InitializeResource();

                        // Initialization can fail without throwing; in that case the failure
                        // message is reported and nothing is added to the overview map's manager.
                        if (mapItem.FailedToInitialize)
                        {
                            string errorMsg = string.Format(Resources.ManagerResources.ResourceInitFailed, mapItem.InitializationFailure.Message);
                            // The message is placed inside a single-quoted JavaScript alert call,
                            // so it has to be made safe for that string first.
                            errorMsg = Utility.MakeStringJavascriptSafe(errorMsg);
                            sender.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("alert('{0}');", errorMsg)));
                        }
                        else
                        {
                            //KEY: Make a clone of this resource, because when cloned, the resource also get's its properties (in this case, the IDCoordinateSystem property)
                            MapResourceItem mapItemClone = (mapItem.Clone() as MapResourceItem);
                            // When the overview map still uses the first manager, it is switched
                            // to a separate manager first and then looked up again, so the clone
                            // is never added to the main map's manager.
                            if (managerFound)
                            {
                                // ChangeMapResourceForOverviewMap with false picks the last
                                // manager or creates a new one and also stores resourceName as the
                                // overview map resource.
                                ChangeMapResourceForOverviewMap(false, resourceName);
                                manager = FindMapResourceManagerForOverviewMap(out managerFound);
                            }
                            // Clearing before adding leaves the clone as the only resource in the
                            // overview map's manager.
                            manager.ResourceItems.Clear();
                            manager.ResourceItems.Add(mapItemClone);
                            success = true;
                        }
                    }
                    catch (Exception exc)
                    {
                        // The error is written to both the console and the Windows event log
                        // before the user sees the alert.
                        Console.WriteLine(exc.Message + "\r\n" + exc.StackTrace);
                        System.Diagnostics.EventLog.WriteEntry("ArcGIS Server Manager", exc.Message + "\r\n" + exc.StackTrace);

                        string errorMsg = string.Format(Resources.ManagerResources.ResourceInitFailed, exc.Message);
                        errorMsg = Utility.MakeStringJavascriptSafe(errorMsg);
                        sender.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("alert('{0}');", errorMsg)));            
                    }
                }
            }
            return success;
        }
        /// <summary>
        /// Switches the navigation control between image and character display and hands back,
        /// through the out parameters, what the configurator needs to show the current choice. For
        /// an image, fileName comes from the current image URL or from the default north arrow; for
        /// a character, displayCharacter is the model's character and fileName stays empty.
        /// </summary>
        private void NavigationDisplayTypeChanged(object sender, bool useDisplayImage, out string displayImageDirectoyPhysicalPath, out string displayImagesFolder, out string fileName, out ESRI.ArcGIS.ADF.Web.UI.WebControls.DisplayCharacter displayCharacter)
        {
            // The navigation control is created with defaults if needed, because the branches
            // below read and write CurrentWebPage.Navigation directly.
            EnsureNavigationControl();


            displayCharacter = null;
            fileName = string.Empty;
            // These two paths are returned in both branches so the configurator can always find
            // the image folder.
            displayImageDirectoyPhysicalPath = WizardState.Current.ApplicationModel.WebsitePhysicalPath;
            displayImagesFolder = WizardState.Current.ApplicationModel.ImagesSubFolder;

            // For an image, the out parameter displayCharacter stays null.
            if (useDisplayImage)
            {
                string imgUrl = CurrentWebPage.Navigation.DisplayImageUrl;
                if (!string.IsNullOrEmpty(imgUrl))
                {
                    // The file name is the last non-empty segment of the URL. Example:
                    // "~/images/north.png" splits on '/' into "~", "images" and "north.png",
                    // giving "north.png".
                    string[] subStrs = imgUrl.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    if (subStrs.Length > 0)
                    {
                        fileName = subStrs[subStrs.Length - 1];
                    }
                }
                else
                {
                    // With no image set yet, the default north-arrow file is used and the URL is
                    // built under the application's images subfolder, e.g. "~/{subfolder}/{file}".
                    fileName = AppSettings.DefaultNorthArrowFileName;
                    CurrentWebPage.Navigation.DisplayImageUrl = string.Format("~/{0}/{1}", WizardState.Current.ApplicationModel.ImagesSubFolder, fileName);
                }
            }
            else
            {
                // A new DisplayCharacter is created when none is set, so a non-null character is
                // always returned.
                if (CurrentWebPage.Navigation.DisplayCharacter == null)
                {
                    CurrentWebPage.Navigation.DisplayCharacter = new DisplayCharacter();
                }
                // Clearing the image URL makes the character the active display, and recording the
                // property makes the empty value part of the set properties.
                CurrentWebPage.Navigation.DisplayImageUrl = string.Empty;
                // Recording the property name in SetProperties.
                CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Navigation), 0, "DisplayImageUrl");
                displayCharacter = CurrentWebPage.Navigation.DisplayCharacter;
            }
        }
        /// <summary>
        /// Stores the image URL chosen in the configurator on the navigation control and records
        /// the property.
        /// </summary>
        private void DisplayImageChanged(object sender, string displayImageUrl)
        {
            EnsureNavigationControl();

            CurrentWebPage.Navigation.DisplayImageUrl = displayImageUrl;
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Navigation), 0, "DisplayImageUrl");
        }
        /// <summary>
        /// Stores the chosen character on the navigation control and records the property, creating
        /// the control first if needed.
        /// </summary>
        private void DisplayCharacterChanged(object sender, ESRI.ArcGIS.ADF.Web.UI.WebControls.DisplayCharacter displayCharacter)
        {
            EnsureNavigationControl();

            CurrentWebPage.Navigation.DisplayCharacter = displayCharacter;
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Navigation), 0, "DisplayCharacter");
        }
        /// <summary>
        /// Creates the navigation control with default settings only when the page has none; an
        /// existing control is left untouched.
        /// </summary>
        private void EnsureNavigationControl()
        {
            if (CurrentWebPage.Navigation == null)
            {
                CurrentWebPage.Navigation = new Navigation();
                // The control is tied to the page's map by ID, falling back to "Map1" when the map
                // has no ID.
                CurrentWebPage.Navigation.Map = !string.IsNullOrEmpty(CurrentWebPage.Map.ID) ? CurrentWebPage.Map.ID : "Map1";
                CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Navigation), 0, "Map");

                // New navigation controls start with a size of 44, and that property is recorded
                // too.
                CurrentWebPage.Navigation.Size = 44;

                CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Navigation), 0, "Size");

            }
        }
        /// <summary>
        /// Supplies the overview map configurator with the names of the main map's resources, the
        /// currently selected overview resource, whether it comes from the main map, and that
        /// resource's image format. Png32 is returned as the format when no matching resource is
        /// found.
        /// </summary>
        private void OverviewMapResourcesLoad(object sender, out List<string> mapResourceNames, out string selectedOvMapResource, out bool usingResourceFromMap, out ImageFormat resourceImageFormat)
        {
            selectedOvMapResource = string.Empty;
            // Defaults used when the overview map has no resource yet or none can be matched.
            resourceImageFormat = ImageFormat.Png32;
            if (CurrentWebPage.OverviewMap != null && CurrentWebPage.OverviewMap.OverviewMapResource != null)
            {
                selectedOvMapResource = CurrentWebPage.OverviewMap.OverviewMapResource;
            }
            // The list always holds the names of the items in the first manager, the one the main
            // map uses.
            mapResourceNames = new List<string>();

            foreach (MapResourceItem item in CurrentWebPage.MapResourceManagers[0].ResourceItems)
            {
                mapResourceNames.Add(item.Name);
            }

            // With no overview map, the method reports that the main map's resources are in use
            // and stops before looking up any manager.
            usingResourceFromMap = true;
            if (CurrentWebPage.OverviewMap == null)
            {                
                return;
            }

            // Finds the overview map's manager; when its stored ID matches none, the first manager
            // is returned.
            MapResourceManager selectedManager = FindMapResourceManagerForOverviewMap(out usingResourceFromMap);

            // The found manager's ID is written back, so a fallback to the first manager becomes
            // the stored setting.
            CurrentWebPage.OverviewMap.MapResourceManager = selectedManager.ID;
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(OverviewMap), 0, "MapResourceManager");

            // With no resource chosen yet, the first item in the manager becomes the selection and
            // supplies the image format; an empty manager leaves the selection empty and the
            // format Png32.
            if (string.IsNullOrEmpty(selectedOvMapResource))
            {
                if (selectedManager.ResourceItems.Count > 0)
                {
                    selectedOvMapResource = selectedManager.ResourceItems[0].Name;
                    resourceImageFormat = selectedManager.ResourceItems[0].DisplaySettings.ImageDescriptor.ImageFormat;
                }
            }
            else
            {
                // Otherwise the image format comes from the item whose name matches the selection
                // exactly.
                foreach (MapResourceItem item in selectedManager.ResourceItems)
                {
                    if (string.Compare(item.Name, selectedOvMapResource) == 0)
                    {
                        resourceImageFormat = item.DisplaySettings.ImageDescriptor.ImageFormat;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Passes the configurator's choice straight to ChangeMapResourceForOverviewMap, which
        /// updates both the manager and the resource name.
        /// </summary>
        private void OverviewMapResourceChanged(object sender, bool useResourceFromMap, string mapResourceName)
        {
            ChangeMapResourceForOverviewMap(useResourceFromMap, mapResourceName);            
        }
        /// <summary>
        /// Sets the new image format on each item in the overview map's manager whose name matches
        /// exactly; the loop does not stop at the first match.
        /// </summary>
        private void OverviewMapResourceImageTypeChanged(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, ESRI.ArcGIS.ADF.Web.ImageFormat imageFormat, string selectedOvMapResourceName)
        {
            bool usingResourceFromMap = true;
            MapResourceManager selectedOMManager = FindMapResourceManagerForOverviewMap(out usingResourceFromMap);
            if (selectedOMManager != null)
            {
                foreach (MapResourceItem item in selectedOMManager.ResourceItems)
                {
                    if (string.Compare(item.Name, selectedOvMapResourceName) == 0)
                    {
                        // The format is changed on the resource item's display settings, not on
                        // the overview map control.
                        item.DisplaySettings.ImageDescriptor.ImageFormat = imageFormat;
                    }
                }
            }
        }
        /// <summary>
        /// Sets static mode on the overview map and records the property; does nothing when the
        /// page has no overview map.
        /// </summary>
        private void OverviewMapModeChanged(ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl sender, bool useStaticMode)
        {
            if (CurrentWebPage.OverviewMap == null)
            {                
                return;
            }

            CurrentWebPage.OverviewMap.StaticMode = useStaticMode;
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(OverviewMap), 0, "StaticMode");
        }
        /// <summary>
        /// Returns the manager the overview map points to, matched by ID without regard to case,
        /// and reports through the out parameter whether it is the first manager.
        /// </summary>
        private MapResourceManager FindMapResourceManagerForOverviewMap(out bool usingResourceFromMap)
        {
            /*
             * The Map resource that the Overview map is using, is present inside a particular MapResourceManager. 
             * Either:
             * 1) The OM is using a map resource linked to the FIRST MapResourceManager, or
             * 2) The OM is using a map resource linked to any OTHER MapResourceManager, or
             * 3) No MapResourceManager matches, in which case the FIRST MapResourceManager is used.
             */

            MapResourceManager selectedManager = null;
            // Stays true when no manager matches, since the fallback below is the first manager.
            usingResourceFromMap = true;

            // The overview map's stored manager ID is read directly, so an overview map must exist
            // when this runs.
            string overviewMapMapResourceManager = CurrentWebPage.OverviewMap.MapResourceManager;
            int i = 0;
            foreach (MapResourceManager mgr in CurrentWebPage.MapResourceManagers)
            {
                // Example: with managers "MapResourceManager1" and "MapResourceManager2" and a
                // stored ID of "mapresourcemanager2", the match is at index 1 and the out value
                // becomes false.
                if (string.Compare(mgr.ID, overviewMapMapResourceManager, true) == 0)
                {
                    selectedManager = mgr;
                    // Only index 0 counts as using the main map's resources.
                    usingResourceFromMap = (i == 0);
                    break;
                }
                i++;
            }

            // Falls back to the first manager when the stored ID is empty or matches none.
            if (selectedManager == null)
            {
                selectedManager = CurrentWebPage.MapResourceManagers[0];                
            }
            return selectedManager;
        }
        /// <summary>
        /// Sets the scale bar text color and records it, creating the scale bar first if needed.
        /// </summary>
        private void ForeColorChanged(object sender, System.Drawing.Color chosenColor)
        {
            EnsureScaleBar();

            CurrentWebPage.ScaleBar.ForeColor = chosenColor;
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ScaleBar), 0, "ForeColor");
        }
        private void BarColorChanged(object sender, System.Drawing.Color chosenColor)
        {
            EnsureScaleBar();

            CurrentWebPage.ScaleBar.BarColor = chosenColor;
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ScaleBar), 0, "BarColor");
        }
        /// <summary>
        /// Stores the unit group and resets the label text to match it, recording both properties.
        /// </summary>
        private void ScaleBarUnitConversionGroupChanged(object sender, ESRI.ArcGIS.ADF.Web.UI.WebControls.ScaleBarUnitConversionGroup group)
        {
            EnsureScaleBar();

            // WizardState.Current.ApplicationModel.WebPage is the same object CurrentWebPage
            // returns, so this writes to the scale bar created by EnsureScaleBar.
            WizardState.Current.ApplicationModel.WebPage.ScaleBar.ScaleBarUnitConversionGroup = group;
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ScaleBar), 0, "ScaleBarUnitConversionGroup");

            //set the labels accordingly
            string setLabels;
            // Labels are a semicolon-separated pair, larger unit first: metric gives localized
            // kilometers and meters, and any other group gives miles and feet.
            if (group == ScaleBarUnitConversionGroup.Metric)
            {
                setLabels = string.Format("{0};{1}", Resources.ManagerResources.Kilometers, Resources.ManagerResources.Meters);
            }
            else
            {
                setLabels = string.Format( "{0};{1}",Resources.ManagerResources.Miles, Resources.ManagerResources.Feet);
            }
            // This replaces any custom label text set earlier through ScaleBarLabelTextChanged.
            WizardState.Current.ApplicationModel.WebPage.ScaleBar.LabelText = setLabels;
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ScaleBar), 0, "LabelText");
        }
        /// <summary>
        /// Stores the chosen scale bar style and records it.
        /// </summary>
        private void ScaleBarStyleChanged(object sender, ESRI.ArcGIS.ADF.Web.UI.WebControls.ScaleBarStyle style)
        {
            EnsureScaleBar();

            WizardState.Current.ApplicationModel.WebPage.ScaleBar.ScaleBarStyle = style;
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ScaleBar), 0, "ScaleBarStyle");
        }
        private void ScaleBarLabelTextChanged(object sender, string labelText)
        {
            EnsureScaleBar();

            WizardState.Current.ApplicationModel.WebPage.ScaleBar.LabelText = labelText;
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ScaleBar), 0, "LabelText");
        }
        private void SignificantDigitsChanged(object sender, int significantDigits)
        {
            EnsureScaleBar();

            WizardState.Current.ApplicationModel.WebPage.ScaleBar.SignificantDigits = significantDigits;
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ScaleBar), 0, "SignificantDigits");
        }
        /// <summary>
        /// Creates the scale bar with default settings only when the page has none; an existing
        /// scale bar is left untouched.
        /// </summary>
        private void EnsureScaleBar()
        {
            if (CurrentWebPage.ScaleBar == null)
            {
                CurrentWebPage.ScaleBar = new ScaleBar();
                // The scale bar is tied to the map's ID, or to "Map1" when the map has no ID.
                CurrentWebPage.ScaleBar.Map = !string.IsNullOrEmpty(CurrentWebPage.Map.ID) ? CurrentWebPage.Map.ID : "Map1";
                CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ScaleBar), 0, "Map");

                // New scale bars start with a bar height of 8, and that property is recorded too.
                CurrentWebPage.ScaleBar.BarHeight = 8;
                CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ScaleBar), 0, "BarHeight");
            }
        }
        /// <summary>
        /// One checkbox choice drives both the layer and resource checkboxes in the table of
        /// contents.
        /// </summary>
        private void ShowLayerCheckboxesChanged(object sender, bool showLayerCheckboxes)
        {

            EnsureToc();

            CurrentWebPage.Toc.ShowLayerCheckBoxes = showLayerCheckboxes;
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Toc), 0, "ShowLayerCheckBoxes");
            // The resource checkbox setting always mirrors the layer checkbox setting.
            CurrentWebPage.Toc.ShowResourceCheckBoxes = showLayerCheckboxes;
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Toc), 0, "ShowResourceCheckBoxes");

        }
        /// <summary>
        /// Stores the chosen table of contents type and records it.
        /// </summary>
        private void TocTypeChanged(object sender, ESRI.ArcGIS.ADF.Web.UI.WebControls.TocType tocType)
        {
            EnsureToc();

            CurrentWebPage.Toc.TocType = tocType;
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Toc), 0, "TocType");
        }
        /// <summary>
        /// Creates the table of contents with default settings only when the page has none.
        /// </summary>
        private void EnsureToc()
        {
            if (CurrentWebPage.Toc == null)
            {
                CurrentWebPage.Toc = new Toc();
                // "Toc1" is the same ID that ToggleMapElementVisibility gives a new table of
                // contents.
                CurrentWebPage.Toc.ID = "Toc1";
                CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Toc), 0, "ID");

                CurrentWebPage.Toc.BuddyControl = !string.IsNullOrEmpty(CurrentWebPage.Map.ID) ? CurrentWebPage.Map.ID : "Map1";
                CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Toc), 0, "BuddyControl");

                // New tables of contents expand one level by default.
                CurrentWebPage.Toc.ExpandDepth = 1;
                CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Toc), 0, "ExpandDepth");
            }
        }
        private void LabelTextChanged(object sender, string text)
        {


            if (CurrentWebPage.MapCopyrightText == null)
            {
                CurrentWebPage.MapCopyrightText = new MapCopyrightText();
            }
            // The same text is used for both the visible label and the callout window title, and
            // both properties are recorded.
            CurrentWebPage.MapCopyrightText.Text = CurrentWebPage.MapCopyrightText.CalloutWindowTitleText = text;
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(MapCopyrightText), 0, "Text");
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(MapCopyrightText), 0, "CalloutWindowTitleText");
        }
        private void DescriptionTextChanged(object sender, string text)
        {
            if (CurrentWebPage.MapCopyrightText == null)
            {
                CurrentWebPage.MapCopyrightText = new MapCopyrightText();
            }

            CurrentWebPage.MapCopyrightText.CopyrightText = text;
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(MapCopyrightText), 0, "CopyrightText");
        }
        /// <summary>
        /// Wires up the buttons and the client base URL only on full page requests.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Callbacks and partial postbacks skip this, so the startup script and button handlers
            // are set once per full page render.
            if (!IsCallback && !ScriptManager1.IsInAsyncPostBack)
            {
                // The finish and cancel buttons get client-side handlers supplied by the base
                // step.
                btnFinish.Attributes["onclick"] = FinishButtonJavascript;
                btnCancel.Attributes["onclick"] = CancelButtonJavascript;

                // The application path is placed in a single-quoted string that sets the base URL
                // on the client panel controller.
                string baseURLScript = string.Format("MapPageElementsPanelController.BaseURL = '{0}';", Request.ApplicationPath);
                ScriptManager.RegisterStartupScript(this, GetType(), "baseURL", baseURLScript, true);
            }
        }

        // Step ID must be overridden to return a value that is unique
        // within a wizard.
        public override string WizardStepID
        {
            get { return "SelectMapElementsStep"; }
        }
        /// <summary>
        /// Loading from the model only sends the element list and each element's visibility to the
        /// client; the configurators get their objects in CreateChildControls.
        /// </summary>
        public override void LoadFromModel(ADFWebApplication model)
        {
            GeneratePageElementsJSON(model.WebPage);
        }

        #region Methods
        /// <summary>
        /// Hooks up the data source discovery control's events and restricts it to map server
        /// resources.
        /// </summary>
        private void WireUpDataSourceEvents()
        {
            dataSourceDiscovery.DataSourceAdd += new Manager_Framework_DataSourceDiscovery.DataSource_OnAdd(dataSourceDiscovery_DataSourceAdd);
            dataSourceDiscovery.DataSourceRemove += new Manager_Framework_DataSourceDiscovery.DataSource_OnRemove(dataSourceDiscovery_DataSourceRemove);
            dataSourceDiscovery.ServicePicked += new Manager_Framework_DataSourceDiscovery.DataSource_OnServicePicked(dataSourceDiscovery_ServicePicked);
            // Only map server resources can be picked, so every resource added for the overview
            // map is a map service.
            dataSourceDiscovery.ResourceTypes = new ResourceType[] { ResourceType.MapServer };
        }
        /// <summary>
        /// Builds the list of seven page elements in a fixed order and registers a startup script
        /// that assigns it, as JSON, to the client panel controller.
        /// </summary>
        private void GeneratePageElementsJSON(ADFWebPage wPage)
        {
            JavaScriptSerializer j = new JavaScriptSerializer();
            // Descriptions are hidden only when the model's ADF version is exactly "9.2".
            bool showDescriptions = WizardState.Current.ApplicationModel.ADFVersion != "9.2";
            List<MapPageElement> mpe = new List<MapPageElement>();

            // An element missing from the model is listed as not visible. Its key ("Toc",
            // "OverviewMap" and so on) is the same string ToggleMapElementVisibility switches on.
            bool visible = wPage.Toc != null ? wPage.Toc.Visible : false;
            mpe.Add(new MapPageElement("Toc", Resources.ManagerResources.TableOfContents, Resources.ManagerResources.TableOfContentsTooltip, visible, showDescriptions));

            visible = wPage.OverviewMap != null ? wPage.OverviewMap.Visible : false;
            mpe.Add(new MapPageElement("OverviewMap", Resources.ManagerResources.OverviewMap, Resources.ManagerResources.OverviewMapTooltip, visible, showDescriptions));

            visible = wPage.Toolbar != null ? wPage.Toolbar.Visible : false;
            mpe.Add(new MapPageElement("Toolbar", Resources.ManagerResources.Toolbar, Resources.ManagerResources.ToolbarTooltip, visible, showDescriptions));

            visible = wPage.Navigation != null ? wPage.Navigation.Visible : false;
            mpe.Add(new MapPageElement("Navigation", Resources.ManagerResources.Navigation, Resources.ManagerResources.NavigationTooltip, visible, showDescriptions));

            visible = wPage.ScaleBar != null ? wPage.ScaleBar.Visible : false;
            mpe.Add(new MapPageElement("ScaleBar", Resources.ManagerResources.ScaleBar, Resources.ManagerResources.ScaleBarTooltip, visible, showDescriptions));

            visible = wPage.ZoomLevel != null ? wPage.ZoomLevel.Visible : false;
            mpe.Add(new MapPageElement("ZoomLevel", Resources.ManagerResources.ZoomLevel, Resources.ManagerResources.ZoomLevelDescription, visible, showDescriptions));

            visible = wPage.MapCopyrightText != null ? wPage.MapCopyrightText.Visible : false;
            mpe.Add(new MapPageElement("MapCopyrightText", Resources.ManagerResources.MapCopyrightText, Resources.ManagerResources.MapCopyrightTextTooltip, visible, showDescriptions));

            // Example output: "MapPageElementsPanelController.MapPageElements = [{...},{...}];"
            // with one object per element.
            string arStartUpScript = string.Format("MapPageElementsPanelController.MapPageElements = {0};", j.Serialize(mpe));
            ScriptManager.RegisterStartupScript(this, GetType(), "MapPageElements", arStartUpScript, true);
        }
        /// <summary>
        /// Points the overview map at a manager and a named resource, creating the overview map if
        /// needed, and records both properties.
        /// </summary>
        private void ChangeMapResourceForOverviewMap(bool useResourceFromMap, string mapResourceName)
        {
            //create the Overview Map if required
            if (CurrentWebPage.OverviewMap == null)
            {
                CurrentWebPage.OverviewMap = new OverviewMap();
            }

            // The count is read before any manager is added, so the new ID below is built from the
            // count before the add.
            int managerCount = CurrentWebPage.MapResourceManagers.Count;

            // True means the overview map uses a resource from the first manager, which the main
            // map uses.
            if (useResourceFromMap)
            {
                CurrentWebPage.OverviewMap.MapResourceManager = CurrentWebPage.MapResourceManagers[0].ID;
            }
            else
            {
                //Use global map resource                           
                if (managerCount > 1)
                {
                    // With more than one manager, the last one is taken as the overview map's
                    // separate manager.
                    CurrentWebPage.OverviewMap.MapResourceManager = CurrentWebPage.MapResourceManagers[managerCount - 1].ID;
                }
                else
                {
                    //Create a new MapResourceManager, and set it to the OM's Mapresourcemanger property
                    MapResourceManager newManager = new MapResourceManager();
                    // The new ID is built from the count after the add. Example: with one
                    // existing manager the new ID is "MapResourceManager2".
                    newManager.ID = string.Format("MapResourceManager{0}", managerCount + 1);
                    CurrentWebPage.MapResourceManagers.Add(newManager);
                    CurrentWebPage.OverviewMap.MapResourceManager = newManager.ID;
                    //Don't set the visible property to false for the map resource manager!
                }
            }
            // The manager property is recorded in both branches.
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(OverviewMap), 0, "MapResourceManager");

            // Set the map resource to the Overview Map
            CurrentWebPage.OverviewMap.OverviewMapResource = mapResourceName;
            CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(OverviewMap), 0, "OverviewMapResource");
        }
        #endregion
        /// <summary>
        /// Reads the page from the wizard state on every access, so it always reflects the current
        /// application model.
        /// </summary>
        private static ADFWebPage CurrentWebPage
        {
            get
            {
                ADFWebPage wPage = WizardState.Current.ApplicationModel.WebPage;
                return wPage;
            }
        }
        /// <summary>
        /// Static page method called from the client to show or hide an element. A missing element
        /// is created with a default ID and the given visibility; an existing one is made visible
        /// when isVisible is true and removed from the model when it is false, which drops its
        /// settings. Always returns true, even for a name that matches no case.
        /// </summary>
        [WebMethod]
        public static bool ToggleMapElementVisibility(string mapElementName, bool isVisible, string randomNumber)
        {
            //set the visibile property of the appropriate map element

            ADFWebPage webPage = WizardState.Current.ApplicationModel.WebPage;
            // The case labels are the same keys GeneratePageElementsJSON sends to the client.
            switch (mapElementName)
            {
                case "Toc":
                    // Creating the table of contents here mirrors EnsureToc: ID "Toc1", bound to
                    // the map, expanding one level.
                    if (webPage.Toc == null)
                    {
                        webPage.Toc = new Toc();
                        webPage.Toc.ID = "Toc1";
                        webPage.Toc.Visible = isVisible;
                        webPage.Toc.BuddyControl = !string.IsNullOrEmpty(webPage.Map.ID) ? CurrentWebPage.Map.ID : "Map1";
                        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Toc), 0, "BuddyControl");
                        webPage.Toc.ExpandDepth = 1;
                        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Toc), 0, "ExpandDepth");
                    }
                    else if (isVisible == true)
                    {
                        webPage.Toc.Visible = isVisible;
                    }
                    else
                    {
                        // Setting the element to null removes it from the model, so showing it
                        // again later creates a fresh one with default settings.
                        webPage.Toc = null;
                    }
                    break;

                case "OverviewMap":
                    // A new overview map gets only an ID and visibility; its manager and resource
                    // are chosen later through the overview map configurator.
                    if (webPage.OverviewMap == null)
                    {
                        webPage.OverviewMap = new OverviewMap();
                        webPage.OverviewMap.ID = "OverviewMap1";
                        webPage.OverviewMap.Visible = isVisible;
                    }
                    else if (isVisible == true)
                    {
                        webPage.OverviewMap.Visible = isVisible;
                    }
                    else
                    {
                        webPage.OverviewMap = null;
                    }
                    break;

                case "Toolbar":
                    if (webPage.Toolbar == null)
                    {
                        webPage.Toolbar = new Toolbar();
                        webPage.Toolbar.ID = "Toolbar1";
                        webPage.Toolbar.Visible = isVisible;
                    }
                    else if (isVisible == true)
                    {
                        webPage.Toolbar.Visible = isVisible;
                    }
                    else
                    {
                        webPage.Toolbar = null;
                    }
                    break;

                case "Navigation":
                    if (webPage.Navigation == null)
                    {
                        webPage.Navigation = new Navigation();
                        webPage.Navigation.ID = "Navigation1";
                        webPage.Navigation.Visible = isVisible;
                        // Same defaults as EnsureNavigationControl: bound to the map ID or "Map1",
                        // with size 44.
                        webPage.Navigation.Map = !string.IsNullOrEmpty(webPage.Map.ID) ? CurrentWebPage.Map.ID : "Map1";
                        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Navigation), 0, "Map");
                        webPage.Navigation.Size = 44;
                        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(Navigation), 0, "Size");
                    }
                    else if (isVisible == true)
                    {
                        webPage.Navigation.Visible = isVisible;
                    }
                    else
                    {
                        webPage.Navigation = null;
                    }
                    break;

                case "ScaleBar":
                    if (webPage.ScaleBar == null)
                    {
                        // Same defaults as EnsureScaleBar: bound to the map ID or "Map1", with a
                        // bar height of 8.
                        webPage.ScaleBar = new ScaleBar();
                        webPage.ScaleBar.ID = "ScaleBar1";
                        webPage.ScaleBar.Visible = isVisible;
                        webPage.ScaleBar.Map = !string.IsNullOrEmpty(webPage.Map.ID) ? CurrentWebPage.Map.ID : "Map1";
                        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ScaleBar), 0, "Map");
                        webPage.ScaleBar.BarHeight = 8;
                        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ScaleBar), 0, "BarHeight");
                    }
                    else if (isVisible == true)
                    {
                        webPage.ScaleBar.Visible = isVisible;
                    }
                    else
                    {
                        webPage.ScaleBar = null;
                    }
                    break;

                case "ZoomLevel":
                    if (webPage.ZoomLevel == null)
                    {
                        // A new zoom level element is bound to the map ID, or to "Map1" when the
                        // map has no ID.
                        webPage.ZoomLevel = new ZoomLevel();
                        webPage.ZoomLevel.ID = "ZoomLevel1";
                        webPage.ZoomLevel.Visible = isVisible;
                        webPage.ZoomLevel.Map = !string.IsNullOrEmpty(webPage.Map.ID) ? CurrentWebPage.Map.ID : "Map1";
                        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(ZoomLevel), 0, "Map");
                    }
                    else if (isVisible == true)
                    {
                        webPage.ZoomLevel.Visible = isVisible;
                    }
                    else
                    {
                        webPage.ZoomLevel = null;
                    }
                    break;

                case "MapCopyrightText":
                    if (webPage.MapCopyrightText == null)
                    {
                        webPage.MapCopyrightText = new MapCopyrightText();
                        webPage.MapCopyrightText.ID = "MapCopyrightText1";
                        webPage.MapCopyrightText.Visible = isVisible;
                        webPage.MapCopyrightText.Map = !string.IsNullOrEmpty(webPage.Map.ID) ? CurrentWebPage.Map.ID : "Map1";
                        CurrentWebPage.SetProperties.AddADFWebControlProperty(typeof(MapCopyrightText), 0, "Map");
                    }
                    else if (isVisible == true)
                    {
                        webPage.MapCopyrightText.Visible = isVisible;
                    }
                    else
                    {
                        webPage.MapCopyrightText = null;
                    }
                    break;
            }

            // The result does not depend on the input or on what changed in the model.
            return true;
        }
    }
