/*
 * Renders a hidden modal dialog for browsing folders, shares and geodatabase workspaces, and
 * answers client callbacks with script results. CreateChildControls builds the header, the
 * navigation toolbar and address row, a scrolling contents div, OK/Cancel buttons and a hidden
 * tree panel. OnPreRender registers a script that creates the client component, passing it the
 * client IDs, service type and extensions, and on a full page load it fills the contents div with
 * the root listing. Callbacks arrive in GetCallbackResult and pass through
 * GetCallbackResultsForItem, which lists items through the abstract loaders, renders them as an
 * HTML table, updates history and the address bar, and rebuilds the tree. OK resolves the raw
 * value and raises ResourcePicked.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.IO;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.Geodatabase;
using ESRI.ArcGIS.ADF.Web.DataSources.Geodatabase;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.ADF.Connection.Local;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
using System.Web.Script.Serialization;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.Web.Utilities;
using ESRI.ArcGIS.ADF.ArcGISServer;
using System.Diagnostics;
using CompositeControl = ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl;
using Path = System.IO.Path;
using Unit = System.Web.UI.WebControls.Unit;

/// <summary>
/// A base class for browsing file system
/// </summary>
public abstract class FileBrowser : CompositeControl
{
    /// <summary>
    /// Static, so every instance shares it. isImageServerFileExtension fills it from the file
    /// extension provider the first time it needs it.
    /// </summary>
    private static List<string> _imageServerFileExtensions;
    private Panel panel = null;
    private Image progressImage = null;
    private Button okButton = null;
    private Button cancelButton = null;
    private Image backNav = null;
    private Image forwardNav = null;
    private Image upNav = null;
    private Image refreshNav = null;
    private Image homeNav = null;
    private TextBox addressTextBox = null;
    private Image dropDownImage = null;

    private Panel browserTreePanel = null;
    private Image goNav = null;

    /// <summary>
    /// Protected so that subclasses can fill it in LoadBrowserTree. GetShareHostNode and
    /// GetDomainNode expect the share-host root at index 0 and the domain root at index 1.
    /// </summary>
    protected TreeViewPlus browserTree = null;
    /// <summary>
    /// Kept as a field because callbacks write into it by client ID, and LoadInitialWindow sets its
    /// InnerHtml directly.
    /// </summary>
    private HtmlGenericControl contentsDiv = null;
    /// <summary>
    /// Null means no service filter. Every check on it treats null like a match for each service
    /// name it tests.
    /// </summary>
    private string _serviceType = null;
    private string _shareHostName;

    /// <summary>
    /// Serialized into the client creation script and passed again on tree selections; null is
    /// allowed.
    /// </summary>
    private string[] _browsableFileExtensions;
    public delegate void OnResourcePicked(CompositeControl sender, BrowserItem item);
    /// <summary>
    /// Backing delegate for the ResourcePicked event. Only the okClicked branch of
    /// GetCallbackResult invokes it.
    /// </summary>
    private OnResourcePicked onResourcePicked;

    #region Private Methods

    //Create the child controls of the control
    protected override void CreateChildControls()
    {
        // Starts from an empty collection so that a rebuild never keeps earlier children next to
        // new ones.
        this.Controls.Clear();

        this.panel = new Panel();
        this.panel.ID = "pnlFileBrowser";
        // This panel holds the whole dialog table; OnPreRender makes the cancel button its default
        // button.
        this.Controls.Add(this.panel);

        Table mainTable = new System.Web.UI.WebControls.Table();
        mainTable.ID = "tblFileBrowser";
        this.panel.Controls.Add(mainTable);
        mainTable.CellPadding = 5;

        //Header Row
        TableRow row = new TableRow();
        mainTable.Rows.Add(row);
        row.CssClass = "modalDialogHeaderRow";
        TableCell cell = new TableCell();
        row.Cells.Add(cell);
        cell.Style[HtmlTextWriterStyle.Padding] = "10px";
        cell.ColumnSpan = 2;
        Label headerLabel = new Label();
        cell.Controls.Add(headerLabel);
        headerLabel.Text = Resources.ManagerResources.FileBrowser;

        //Table inside the file browser control has two components:
        //1. Toolbar - which has nav buttons - back, forward, up, home, refresh and a address textbox.
        //2. Contents - which has a table showing the directories and files under the current directory
        

        //Second row of the file browser table consists of toolbar
        row = new TableRow();
        mainTable.Rows.Add(row);
        cell = new TableCell();
        row.Cells.Add(cell);
        cell.ColumnSpan = 2;
        HtmlGenericControl div = new HtmlGenericControl("div");
        cell.Controls.Add(div);
        // The toolbar images and address box are created here and stored in fields, because
        // ControlsToClientID_JSON reads their client IDs during prerender.
        GenerateToolbar(div);


        //Third row of the file browser table consists of main contents div.
        row = new TableRow();
        mainTable.Rows.Add(row);
        cell = new TableCell();
        row.Cells.Add(cell);
        cell.ColumnSpan = 2;
        contentsDiv = new HtmlGenericControl("div");
        contentsDiv.ID = "contentsDiv";
        cell.Controls.Add(contentsDiv);
        cell.Style[HtmlTextWriterStyle.PaddingLeft] = "3px";
        // A fixed 200 by 425 pixel box scrolls when a listing is longer than the box.
        contentsDiv.Style[HtmlTextWriterStyle.Overflow] = "auto";
        contentsDiv.Style[HtmlTextWriterStyle.Height] = "200px";
        contentsDiv.Style[HtmlTextWriterStyle.Width] = "425px";
        contentsDiv.Style[HtmlTextWriterStyle.BorderColor] = "silver";
        contentsDiv.Style[HtmlTextWriterStyle.BorderStyle] = "solid";
        contentsDiv.Style[HtmlTextWriterStyle.BorderWidth] = "1px";

        

        //Fourth row consists of - progress image on the left and ok and cancel button on the right
        row = new TableRow();
        mainTable.Rows.Add(row);
        cell = new TableCell();
        row.Cells.Add(cell);
        cell.HorizontalAlign = HorizontalAlign.Left;
        this.progressImage = new Image();
        this.progressImage.ID = "progressImage";
        cell.Controls.Add(this.progressImage);
        this.progressImage.ImageUrl = "~/Framework/images/progressBar.gif";
        // Hidden at first. The alert script from CreateErrorMessage calls _hideProgressBar before
        // showing the message.
        this.progressImage.Style[HtmlTextWriterStyle.Display] = "none";
        
        cell = new TableCell();
        row.Cells.Add(cell);
        cell.HorizontalAlign = HorizontalAlign.Right;
        this.okButton = new Button();
        cell.Controls.Add(this.okButton);
        this.okButton.ID = "okButton";
        // Renders as a plain button rather than a submit input, so pressing it does not submit the
        // form as a normal submit button would.
        this.okButton.UseSubmitBehavior = false;
        // Rendered disabled through a raw attribute, and no server code here removes it.
        this.okButton.Attributes["disabled"] = "disabled";
        this.okButton.Text = Resources.ManagerResources.OK;
        this.okButton.Width = new Unit(75);
        this.okButton.Height = new Unit(20);

        cell.Controls.Add(new LiteralControl("&nbsp;"));
        this.cancelButton = new Button();
        cell.Controls.Add(this.cancelButton);
        this.cancelButton.ID = "cancelButton";
        this.cancelButton.UseSubmitBehavior = false;
        this.cancelButton.Text = Resources.ManagerResources.Cancel;
        this.cancelButton.Width = new Unit(75);
        this.cancelButton.Height = new Unit(20);

        //Addition of browser tree controls inside the file browser control
        AddBrowserTreeControls();        
    }

    /// <summary>
    /// Builds two tables: one row of five navigation images, then an address row with a label, text
    /// box, drop-down image and go image. When DisableAddressBar is true the row is only hidden
    /// with CSS, so its controls still exist and still get client IDs.
    /// </summary>
    private void GenerateToolbar(HtmlGenericControl div)
    {
        Table mainTable = new System.Web.UI.WebControls.Table();
        div.Controls.Add(mainTable);
        TableRow mainRow = new TableRow();
        mainTable.Rows.Add(mainRow);
        mainRow.Style[HtmlTextWriterStyle.Height] = "25px";
        TableCell mainCell = new TableCell();
        mainRow.Cells.Add(mainCell);

        Table toolbarNavigationTable = new System.Web.UI.WebControls.Table();

        mainCell.Controls.Add(toolbarNavigationTable);
        TableRow toolbarNavigationRow = new TableRow();
        toolbarNavigationTable.Rows.Add(toolbarNavigationRow);

        TableCell toolbarNavigationCell = new TableCell();
        toolbarNavigationRow.Cells.Add(toolbarNavigationCell);
        this.backNav = new Image();
        toolbarNavigationCell.Controls.Add(backNav);
        // Back, forward and up start with their disabled images and a default cursor; refresh and
        // home start enabled.
        GenerateToolbarItem(this.backNav, "~/Framework/images/Browser/backDisabled.gif", true, Resources.ManagerResources.Back);
        this.backNav.ID = "backNav";

        toolbarNavigationCell = new TableCell();
        toolbarNavigationRow.Cells.Add(toolbarNavigationCell);
        this.forwardNav = new Image();
        toolbarNavigationCell.Controls.Add(forwardNav);
        GenerateToolbarItem(this.forwardNav, "~/Framework/images/Browser/forwardDisabled.gif", true, Resources.ManagerResources.Forward);
        this.forwardNav.ID = "forwardNav";

        toolbarNavigationCell = new TableCell();
        toolbarNavigationRow.Cells.Add(toolbarNavigationCell);
        this.upNav = new Image();
        toolbarNavigationCell.Controls.Add(upNav);
        GenerateToolbarItem(this.upNav, "~/Framework/images/Browser/upDisabled.gif", true, Resources.ManagerResources.Up);
        this.upNav.ID = "upNav";

        toolbarNavigationCell = new TableCell();
        toolbarNavigationRow.Cells.Add(toolbarNavigationCell);
        this.refreshNav = new Image();
        toolbarNavigationCell.Controls.Add(refreshNav);
        GenerateToolbarItem(this.refreshNav, "~/Framework/images/Browser/refreshNav.gif", false, Resources.ManagerResources.Refresh);
        this.refreshNav.ID = "refreshNav";

        toolbarNavigationCell = new TableCell();
        toolbarNavigationRow.Cells.Add(toolbarNavigationCell);
        this.homeNav = new Image();
        toolbarNavigationCell.Controls.Add(homeNav);
        GenerateToolbarItem(this.homeNav, "~/Framework/images/Browser/homeNav.gif", false, Resources.ManagerResources.Home);
        this.homeNav.ID = "homeNav";

        Table addressTable = new System.Web.UI.WebControls.Table();
        addressTable.CellPadding = addressTable.CellSpacing = 0;
        div.Controls.Add(addressTable);
        TableRow addressRow = new TableRow();
        addressTable.Rows.Add(addressRow);
        addressRow.Style[HtmlTextWriterStyle.Height] = "17px";
        addressTable.CellPadding = addressTable.CellSpacing = 0;
        if (DisableAddressBar) addressRow.Style[HtmlTextWriterStyle.Display] = "none";
        TableCell addressCell = new TableCell();
        addressRow.Cells.Add(addressCell);
        Label addressLabel = new Label();
        addressCell.Controls.Add(addressLabel);
        addressLabel.Text = Resources.ManagerResources.AddressPrompt;

        addressCell = new TableCell();
        addressRow.Cells.Add(addressCell);
        addressCell.HorizontalAlign = HorizontalAlign.Right;
        addressCell.VerticalAlign = VerticalAlign.Bottom;
        this.addressTextBox = new TextBox();
        this.addressTextBox.ID = "addressTextBox";
        addressCell.Controls.Add(this.addressTextBox);
        this.addressTextBox.Width = new Unit(330);
        

        addressCell = new TableCell();
        addressRow.Cells.Add(addressCell);
        this.dropDownImage = new Image();
        this.dropDownImage.ID = "dropDownImage";
        this.dropDownImage.ImageUrl = "~/Framework/images/Browser/dropDownSmall.gif";
        this.dropDownImage.Style[HtmlTextWriterStyle.Height] = "17px";
        addressCell.Controls.Add(this.dropDownImage);
        addressCell = new TableCell();
        addressRow.Cells.Add(addressCell);
        this.goNav = new Image();
        this.goNav.ID = "goNav";
        this.goNav.ImageUrl = "~/Framework/images/Browser/goNav.png";
        this.goNav.Style[HtmlTextWriterStyle.Cursor] = "pointer";
        this.goNav.Style[HtmlTextWriterStyle.Height] = "16px";
        addressCell.Controls.Add(this.goNav);        
    }


    /// <summary>
    /// The cursor style doubles as the enabled flag. The hover handlers change the border only
    /// while the cursor is "pointer", so a disabled item gets no highlight. For example, backNav is
    /// passed isDisabled true, ends with cursor "default", and the onmouseover test fails.
    /// </summary>
    private void GenerateToolbarItem(Image img, string imageUrl, bool isDisabled, string tooltip)
    {
        img.ImageUrl = imageUrl;
        img.Style[HtmlTextWriterStyle.Cursor] = "pointer";
        img.BorderColor = System.Drawing.Color.White;
        img.BorderStyle = BorderStyle.Solid;
        img.BorderWidth = new Unit(1);
        img.ToolTip = tooltip;
        img.Attributes["onmouseover"] = "if(this.style.cursor=='pointer')this.style.border = '1px solid black';";
        img.Attributes["onmouseout"] = "if(this.style.cursor=='pointer')this.style.border = '1px solid white';";
        if (!isDisabled) img.Style[HtmlTextWriterStyle.Cursor] = "pointer";
        else img.Style[HtmlTextWriterStyle.Cursor] = "default";

    }

    /// <summary>
    /// Creates the hidden panel holding the TreeViewPlus. Selecting a node is routed to
    /// browserTree_NodeSelected, which loads that item's contents.
    /// </summary>
    private void AddBrowserTreeControls()
    {
        this.browserTreePanel = new Panel();
        this.browserTreePanel.ID = "browserTreePanel";
        this.Controls.Add(this.browserTreePanel);
        this.browserTreePanel.BackColor = System.Drawing.Color.White;
        this.browserTreePanel.Style[HtmlTextWriterStyle.PaddingLeft] = "2px";
        this.browserTreePanel.Style[HtmlTextWriterStyle.Display] = "none";
        this.browserTreePanel.BorderColor = System.Drawing.Color.Silver;
        this.browserTreePanel.BorderWidth = new Unit(1);

        this.browserTree = new TreeViewPlus();
        // Wired each time the controls are built, so node selections made during a callback reach
        // the handler.
        this.browserTree.NodeSelected += new TreeViewPlusNodeSelectedEventHandler(browserTree_NodeSelected);
        this.browserTreePanel.Controls.Add(this.browserTree);
        this.browserTree.ID = "browserTree";
        this.browserTree.Width = new Unit(345);
        this.browserTree.Height = new Unit(100);
        this.browserTree.Style[HtmlTextWriterStyle.Overflow] = "auto";
    }

    protected override HtmlTextWriterTag TagKey
    {
        get { return System.Web.UI.HtmlTextWriterTag.Div; }
    }

    /// <summary>
    /// The whole control is rendered hidden with a white background; it starts invisible on the
    /// page.
    /// </summary>
    protected override void AddAttributesToRender(System.Web.UI.HtmlTextWriter writer)
    {
        base.AddAttributesToRender(writer);
        writer.AddStyleAttribute(System.Web.UI.HtmlTextWriterStyle.Display, "none");
        writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, "white");
    }


    protected override void OnPreRender(EventArgs e)
    {
        base.OnPreRender(e);

        // With the cancel button as default, pressing Enter in a text box inside the panel
        // triggers Cancel, not OK.
        panel.DefaultButton = cancelButton.ID;

        //Register the script control extender that generates all scripts for this control
        RegisterScriptControl();

        //In case of partial postback, Don't do anything since the caller is going to
        //the refreshed client ids back to the client.
        if (ScriptManager.GetCurrent(Page) != null && !ScriptManager.GetCurrent(Page).IsInAsyncPostBack && !Page.IsCallback)
        {
            //Render the initial window at this controls first prerender
            LoadInitialWindow();
        }
    }

    /// <summary>
    /// Sorts a raw string into a type by checking, in this order: existing UNC directory, existing
    /// file, current domain name, text containing "SERVER=", then any other string starting with
    /// "\\". Null, empty or unmatched input gives null. Example: "\\host" that is not an existing
    /// directory fails the first four tests and becomes a ShareHost item named "host".
    /// </summary>
    protected virtual BrowserItem GetBrowserItemFromItemValueString(string itemValue, string serviceType, string[] fileExts)
    {
        BrowserItem item = null;

        string hostName = ShareBrowingAPI.GetCurrentDomainName();

        if (!string.IsNullOrEmpty(itemValue))
        {
            // Only UNC directories match here. A local folder such as C:\data matches no branch
            // and yields null.
            if (itemValue.StartsWith(@"\\") && Directory.Exists(itemValue))
            {
                DirectoryInfo dirInfo = new DirectoryInfo(itemValue);
                item = new BrowserItem(BrowserItemType.Folder, dirInfo.Name, dirInfo.FullName, string.Empty, false);
                string extension = dirInfo.Extension;
                // A .gdb folder becomes a non-selectable GDB item only when the service type is
                // null or one of these three; for other service types it stays a Folder.
                if (String.Compare(extension, ".gdb", true) == 0)
                {
                    if (serviceType == null || serviceType == "GeoDataServer" || serviceType == "GeocodeServer" || serviceType == "ImageServer")
                    {
                        item.BrowserItemType = BrowserItemType.GDB;
                        item.IsItemSelectable = false;
                    }
                }
            }
            else if (File.Exists(itemValue))
            {
                FileInfo fileInfo = new FileInfo(itemValue);
                item = new BrowserItem(BrowserItemType.File, fileInfo.Name, fileInfo.FullName, string.Empty, true);
                // The type comes from the extension. The file is then rejected unless its
                // extension exactly matches, case included, an entry in fileExts. Example: "a.SHP"
                // with fileExts [".shp"] returns null, and an empty fileExts rejects every file.
                item.BrowserItemType = GetBrowserItemTypeFromFileExtension(fileInfo.Extension);
                //It might not be a directory, but we need to ensure that it is what the browser has asked for.
                if (!IsInExtensions(fileExts, fileInfo.Extension))
                {
                    //The file selected is not the extension we are looking for
                    return null;
                }
            }
            else if (String.Compare(itemValue, hostName, true) == 0)
            {
                item = new BrowserItem(BrowserItemType.Domain, hostName, hostName, hostName, false);
            }
            else if (itemValue.IndexOf("SERVER=", StringComparison.InvariantCultureIgnoreCase) > -1)
            {               
                // Selectable LOC item with an empty display name and the current domain as its
                // domain.
                item = new BrowserItem(BrowserItemType.LOC, string.Empty, itemValue, hostName, true);               
            }
            else
            {                
                Console.WriteLine("not a file or a directory");
                //Check if it is a shareHost 
                string checkItem = itemValue;
                if (checkItem.StartsWith(@"\\") && itemValue.IndexOf("IIS://") < 0)
                {
                    checkItem = checkItem.Substring(2);
                    item = new BrowserItem(BrowserItemType.ShareHost, checkItem, itemValue, string.Empty, false);
                }
                else
                {
                    Console.WriteLine("Unable to determine the item type from value");
                }
            }
        }
        return item;
    }

    protected virtual string GetParentItemFromItemValue(BrowserItemType itemType, string itemValue)
    {
        // By default the parent is the value with its last segment removed; subclasses may
        // override this.
        return RemoveLastBitFromItemValue(itemValue);
    }

    /// <summary>
    /// For UNC values, counts the segments after the leading backslashes. Example: "\\host\share"
    /// splits into 2 segments, so its parent is a ShareHost; "\\host\share\dir" splits into 3, so
    /// its parent is a Folder. Non-UNC values always get Folder.
    /// </summary>
    protected virtual BrowserItemType GetParentItemTypeFromItemValue(BrowserItemType itemType, string itemValue)
    {
        string checkValue = itemValue;
        if (checkValue.StartsWith(@"\\"))
        {
            checkValue = checkValue.Substring(2);
            string[] bits = checkValue.Split(new char[] { '\\' });
            if (bits.Length <= 2) return BrowserItemType.ShareHost;
            else return BrowserItemType.Folder;
        }
        else return BrowserItemType.Folder;
    }

    /// <summary>
    /// Root and Domain leave the address bar empty; every other type shows the raw item value.
    /// </summary>
    protected virtual string GetPathForAddressBar(BrowserItemType itemType, string itemValue)
    {
        string path = string.Empty;
        switch (itemType)
        {
            case BrowserItemType.Root: path = string.Empty; break;
            case BrowserItemType.Domain: path = string.Empty; break;
            case BrowserItemType.ShareHost: path = itemValue; break;
            case BrowserItemType.Share: path = itemValue; break;
            default: path = itemValue; break;
        }
        return path;
    }

    /// <summary>
    /// Reloads the tree, clears both roots, then builds one chain of nodes down to a UNC item and
    /// selects the deepest node. Example: "\\h\s\d" with domain "X" gives domain root &gt; h
    /// (ShareHost "\\h") &gt; s (Folder "\\h\s") &gt; d (Folder "\\h\s\d"), with d selected.
    /// Without a domain the chain hangs under the share-host root and the host segment gets no
    /// node. Non-UNC values leave both roots empty.
    /// </summary>
    protected virtual CallbackResultCollection SyncExplorerTree(BrowserItemType itemType, string itemValue, string domain)
    {
        TreeViewPlusNode domainNode, shareHostNodeFromTree, hostNodeFromTree;
        TreeViewPlusNode parentNodeToReturn = null;
        bool needShareHost = string.IsNullOrEmpty(domain);

        LoadBrowserTree();
        
        //Do the entire thing again
        shareHostNodeFromTree = GetShareHostNode();
        // Relies on LoadBrowserTree having just rebuilt the roots in their fixed order.
        shareHostNodeFromTree.Nodes.Clear();

        domainNode = GetDomainNode();
        domainNode.Nodes.Clear();

        hostNodeFromTree = needShareHost ? shareHostNodeFromTree : domainNode;
        
        if (!string.IsNullOrEmpty(itemValue))
        {
            if (itemValue.StartsWith(@"\\"))
            {
                string checkValue = itemValue.Substring(2);
                string[] bits = checkValue.Split(new string[] { @"\" }, StringSplitOptions.None);
                StringBuilder path = new StringBuilder(@"\\");
                if (bits != null)
                {
                    for (int i = 0; i < bits.Length; i++)
                    {
                        string currentNodeText = bits[i];
                        // The path grows one segment at a time, with a backslash added after each,
                        // so each node's value is the prefix up to its own segment. A trailing
                        // backslash in the input yields a last node with empty text.
                        path.Append(currentNodeText);
                        if (i == 0)
                        {
                            // With no domain, the host segment adds no node, so "\\h\s" puts a
                            // single node s, valued "\\h\s", directly under the share-host root.
                            if (!needShareHost)
                            {
                                BrowserItem browserItem = new BrowserItem(BrowserItemType.ShareHost, currentNodeText, path.ToString(), domain, false);
                                parentNodeToReturn = CreateBrowserTreeNode(browserItem);
                                hostNodeFromTree.Nodes.Add(parentNodeToReturn);
                                // Each parent is expanded so that the whole chain down to the
                                // selected node is visible.
                                hostNodeFromTree.Expanded = true;
                                hostNodeFromTree = parentNodeToReturn;
                            }
                        }
                        else
                        {
                            BrowserItem browserItem = new BrowserItem(BrowserItemType.Folder, currentNodeText, path.ToString(), domain, false);
                            parentNodeToReturn = CreateBrowserTreeNode(browserItem);
                            hostNodeFromTree.Nodes.Add(parentNodeToReturn);
                            hostNodeFromTree.Expanded = true;
                            hostNodeFromTree = parentNodeToReturn;
                        }
                        path.Append(@"\");
                    }
                    if (parentNodeToReturn != null)
                        this.browserTree.SelectedNode = parentNodeToReturn;
                }
            }
        }

        this.browserTree.Refresh();
        return this.browserTree.CallbackResults;
    }

    /// <summary>
    /// Nodes built by CreateBrowserTreeNode carry their BrowserItem in Data; any other node is
    /// ignored. The service type and extensions come from the server properties, not from client
    /// arguments. History is updated, but because addTreeCallbackResults is false the tree's
    /// results are not copied into the returned collection.
    /// </summary>
    protected void browserTree_NodeSelected(object sender, TreeViewPlusNodeEventArgs args)
    {
        TreeViewPlusNode selectedNode = args.Node;
        BrowserItem selectedItem = selectedNode.Data as BrowserItem;
        if (selectedItem != null)
        {
            TreeViewPlus treeView = sender as TreeViewPlus;
            string contentsDivId = this.contentsDiv.ClientID;
            treeView.CallbackResults.CopyFrom(GetCallbackResultsForItem(selectedItem.BrowserItemType, selectedItem.ItemValue, this.ServiceType, this.BrowsableFileExtensions, selectedItem.Domain, contentsDivId, selectedNode.Text, true, false));
        }
    }

    public override string GetCallbackResult()
    {
        // The callback argument is a set of name/value pairs; EventArg picks the action and the
        // other pairs describe the current item.
        NameValueCollection paramColl = CallbackUtility.ParseStringIntoNameValueCollection(this.CallbackEventArgument);
        string type = paramColl["EventArg"];
        string itemValue = paramColl["itemValue"];
        // Turns the "__amp__" placeholder back into "&" before the value is used as a path.
        if (!string.IsNullOrEmpty(itemValue)) itemValue = itemValue.Replace("__amp__", "&");
        string domain = paramColl["domain"];
        string contentsDivId = paramColl["contentsDivId"];
        string[] fileExts = GetFileExtensionFromJSON(paramColl["fileExts"]);
        string serviceType = paramColl["serviceType"];
        string itemType = paramColl["itemType"];
        string itemDisplayName = paramColl["itemDisplayName"];
        if (!string.IsNullOrEmpty(itemDisplayName)) itemDisplayName = itemDisplayName.Replace("__amp__", "&");

        // Defaults to File when no type is sent. Enum.Parse throws for a name that is not a member
        // of BrowserItemType.
        BrowserItemType browserItemType = BrowserItemType.File;
        if (!string.IsNullOrEmpty(itemType))
            browserItemType = (BrowserItemType)Enum.Parse(typeof(BrowserItemType), itemType);
        switch (type)
        {
            case "browserItemDblClick":
                this.CallbackResults.CopyFrom(GetCallbackResultsForItem(browserItemType, itemValue, serviceType, fileExts, domain, contentsDivId, itemDisplayName, true, true));
                break;
            // This is the only action that passes false for history, so moving through history
            // adds no new entry.
            case "navButtonClick":
                this.CallbackResults.CopyFrom(GetCallbackResultsForItem(browserItemType, itemValue, serviceType, fileExts, domain, contentsDivId, itemDisplayName, false, true));
                break;
            case "upButtonClick":
                // The parent's value and type are worked out separately and must agree. Example: a
                // ShareHost with an empty domain maps to value "Root" and type Root.
                string parentItemValue = GetParentItemValue(browserItemType, itemValue, domain);
                BrowserItemType parentBrowserItemType = GetParentItemType(browserItemType, itemValue, domain);
                this.CallbackResults.CopyFrom(GetCallbackResultsForItem(parentBrowserItemType, parentItemValue, serviceType, fileExts, domain, contentsDivId, itemDisplayName, true, true));
                break;
            case "homeButtonClick":
                this.CallbackResults.CopyFrom(GetCallbackResultsForItem(browserItemType, itemValue, serviceType, fileExts, domain, contentsDivId, itemDisplayName, true, true));
                break;
            // The address text carries no type; GetBrowserItemFromItemValueString classifies it on
            // the server.
            case "goButtonClicked":
                this.CallbackResults.CopyFrom(GetCallbackResultsForItemValueString(itemValue, serviceType, fileExts, contentsDivId, itemDisplayName));
                break;
            case "okClicked":
                // The picked value is classified again on the server, so a file whose extension is
                // not in fileExts is never passed to handlers.
                BrowserItem item = GetBrowserItemFromItemValueString(itemValue, serviceType, fileExts);
                if (item != null)
                {
                    item.DisplayName = itemDisplayName;
                    if (onResourcePicked != null) onResourcePicked.Invoke(this, item);
                }
                // The client script is added even when the item resolved to null and no handler
                // ran.
                this.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$find('{0}')._raiseResourcePickedOnClient();", this.ClientID)));
                break;
        }
        // An unrecognised EventArg adds nothing and returns the current result collection.
        return this.CallbackResults.ToString();
    }

    /// <summary>
    /// A resolved item is listed with an empty domain, a history entry and tree results. A string
    /// that cannot be resolved produces the "Invalid Path Specified" alert instead.
    /// </summary>
    private CallbackResultCollection GetCallbackResultsForItemValueString(string itemValueString, string serviceType, string[] fileExts,string contentsDivId, string itemDisplayName) 
    {
        BrowserItem item = GetBrowserItemFromItemValueString(itemValueString, serviceType, fileExts);
        if (item != null)
        {
            return GetCallbackResultsForItem(item.BrowserItemType, item.ItemValue, serviceType, fileExts, string.Empty, contentsDivId, itemDisplayName, true,true);
        }
        else if (item != null && item.BrowserItemType == BrowserItemType.File)
        {
            return new CallbackResultCollection();
        }
        CallbackResultCollection results = new CallbackResultCollection();
        results.Add(CreateErrorMessage("Invalid Path Specified"));
        return results;
    }

    /// <summary>
    /// Results are added in a fixed order: contents HTML, optional history, address bar, optional
    /// tree. Any exception is logged to the console and the Windows event log, and an alert script
    /// is appended. Results added before the failure stay in the collection; if the tree sync
    /// throws, the contents and address-bar results still go back along with the alert.
    /// </summary>
    private CallbackResultCollection GetCallbackResultsForItem(BrowserItemType itemType, string itemValue, string serviceType, string[] fileExts, string domain,string contentsDivId, string itemDisplayName, bool updateNavigationHistory,bool addTreeCallbackResults)
    {
        CallbackResultCollection results = new CallbackResultCollection();
        try
        {
            List<BrowserItem> items = GetBrowserItemsOnCallback(itemType, itemValue, serviceType, fileExts, domain);
            string browseContentsHtml = BrowserItemListToHtml(items, this.ClientID);
            results.Add(CallbackResult.CreateSetInnerContent(contentsDivId, browseContentsHtml));
            if (updateNavigationHistory)
            {
                results.Add(UpdateNavigationHistory(itemType, itemValue, domain, itemDisplayName));
            }
            results.Add(UpdateAddressBar(itemType, itemValue));

            // The tree is always rebuilt, even when its results are discarded, so the server-side
            // tree follows the listed item.
            CallbackResultCollection treeCallbackResults = SyncExplorerTree(itemType, itemValue, domain);
            if (addTreeCallbackResults) results.CopyFrom(treeCallbackResults);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
            EventLog.WriteEntry("ArcGIS Server Manager", ex.Message + "\r\n" + ex.StackTrace, EventLogEntryType.Error);
            results.Add(CreateErrorMessage(ex.Message));
        }
        return results;
    }


    /// <summary>
    /// The path goes inside a single-quoted JavaScript string, so it is escaped by
    /// GetCorrectUNCPathForJavascript first.
    /// </summary>
    private CallbackResult UpdateAddressBar(BrowserItemType itemType, string itemValue)
    {
        string currentPath = GetPathForAddressBar(itemType, itemValue);
        string itemValueJavascript = GetCorrectUNCPathForJavascript(currentPath);
        return CallbackResult.CreateJavaScript(string.Format("$find('{0}')._updateAddressBar('{1}');", this.ClientID, itemValueJavascript));
    }
    private CallbackResult CreateErrorMessage(string errorMessage)
    {
        // Escaped before being placed inside the single-quoted alert argument; the progress bar is
        // hidden before the alert shows.
        errorMessage = Utility.MakeStringJavascriptSafe(errorMessage);
        return CallbackResult.CreateJavaScript(string.Format("$find('{0}')._hideProgressBar();alert('{1}');", this.ClientID, errorMessage));
    }

    private CallbackResult UpdateNavigationHistory(BrowserItemType itemType, string itemValue, string domain, string itemDisplayName)
    {
        // The type is written as its enum name. The domain and display name have backslashes
        // encoded, and the value goes through the UNC escaping.
        return CallbackResult.CreateJavaScript(string.Format("$find('{0}')._addItemToHistory('{1}', '{2}', '{3}','{4}');", this.ClientID, GetCorrectUNCPathForJavascript(itemValue), itemType, EncodeForJavascriptString(domain, false), EncodeForJavascriptString(itemDisplayName, false)));
    }

    /// <summary>
    /// Root has no parent. Domain's parent is the literal "Root", and ShareHost and IIsHost move up
    /// to the domain, or to "Root" when no domain is set. Other types use the virtual
    /// GetParentItemFromItemValue. This must stay in step with GetParentItemType.
    /// </summary>
    private string GetParentItemValue(BrowserItemType itemType, string itemValue, string domain)
    {
        string parentItemValue = string.Empty;
        switch (itemType)
        {
            case BrowserItemType.Root: parentItemValue = string.Empty; break;
            case BrowserItemType.Domain: parentItemValue = BrowserItemType.Root.ToString(); break;
            case BrowserItemType.ShareHost:
                if (string.IsNullOrEmpty(domain)) parentItemValue = BrowserItemType.Root.ToString();
                else parentItemValue = domain;
                break;
            case BrowserItemType.IIsHost:
                if (string.IsNullOrEmpty(domain)) parentItemValue = BrowserItemType.Root.ToString();
                else parentItemValue = domain;
                break;
            default: parentItemValue = GetParentItemFromItemValue(itemType, itemValue); break;
        }
        return parentItemValue;
    }

    /// <summary>
    /// IIs types climb VirtualDir &gt; Website &gt; Host. A Raster's parent type is chosen by the
    /// first of ".gdb", ".mdb" and ".sde" found in its value, in that order. Example:
    /// "\\h\d\x.gdb\r" gives GDB. A Raster whose value contains none of these keeps the Raster
    /// type.
    /// </summary>
    private BrowserItemType GetParentItemType(BrowserItemType itemType, string itemValue, string domain)
    {
        BrowserItemType parentItemType = itemType;
        switch (itemType)
        {
            case BrowserItemType.Root: parentItemType = itemType; break;
            case BrowserItemType.Domain: parentItemType = BrowserItemType.Root; break;
            case BrowserItemType.ShareHost:
                if (string.IsNullOrEmpty(domain)) parentItemType = BrowserItemType.Root;
                else parentItemType = BrowserItemType.Domain;
                break;
            case BrowserItemType.IIsHost:
                if (string.IsNullOrEmpty(domain)) parentItemType = BrowserItemType.Root;
                else parentItemType = BrowserItemType.Domain;
                break;

            case BrowserItemType.IIsVirtualDir:
                parentItemType = BrowserItemType.IIsWebsite;
                break;
            case BrowserItemType.IIsWebsite:
                parentItemType = BrowserItemType.IIsHost;
                break;
            case BrowserItemType.Raster:
                if (itemValue.IndexOf(".gdb", StringComparison.InvariantCultureIgnoreCase) > -1)
                {
                    parentItemType = BrowserItemType.GDB;
                }
                else if (itemValue.IndexOf(".mdb", StringComparison.InvariantCultureIgnoreCase) > -1)
                {
                    parentItemType = BrowserItemType.MDB;
                }
                else if (itemValue.IndexOf(".sde", StringComparison.InvariantCultureIgnoreCase) > -1)
                {
                    parentItemType = BrowserItemType.SDE;
                }
                break;
            default: parentItemType = GetParentItemTypeFromItemValue(itemType, itemValue); break;
        }
        return parentItemType;
    }


    /// <summary>
    /// Chooses an abstract loader by item type; folders, files and workspaces fall to the default
    /// branch.
    /// </summary>
    private List<BrowserItem> GetBrowserItemsOnCallback(BrowserItemType itemType, string itemValue, string serviceType, string[] fileExts, string domain)
    {
        List<BrowserItem> resultBrowserItems = new List<BrowserItem>();
        string lastBitOfItemValue = string.Empty;
        switch (itemType)
        {
            case BrowserItemType.Root:
                LoadInitialBrowserContent(resultBrowserItems);
                break;
            case BrowserItemType.Domain:
                LoadBrowserItemsForDomain(resultBrowserItems, itemValue);
                break;
            case BrowserItemType.ShareHost:
                LoadBrowserItemsForHost(resultBrowserItems, itemValue, domain);
                break;
            case BrowserItemType.IIsHost:
                LoadBrowserItemsForHost(resultBrowserItems, itemValue, domain);
                break;
            case BrowserItemType.IIsWebsite:
                LoadBrowserItemsForWebsite(resultBrowserItems, itemValue, domain);
                break;
            case BrowserItemType.IIsVirtualDir:
                LoadBrowserItemsForVirtualDir(resultBrowserItems, itemValue, domain, fileExts);
                break;
            default:
                //By this time, we know that it is neither of the above item type. It has to be either a folder or a file on disk now.
                //So we need to find handlers to handle the case for any combination of the data
                LoadBrowserItemsForItemValue(resultBrowserItems, itemValue, serviceType, fileExts, domain);
                break;
        }
        return resultBrowserItems;
    }

    /// <summary>
    /// Follows the first child down until it reaches a node with no children. Example: root &gt; a
    /// &gt; b returns b; null returns null.
    /// </summary>
    private TreeViewPlusNode GetLeafNodeForSingleChildTree(TreeViewPlusNode node)
    {
        if (node == null || node.Nodes.Count == 0)
        {
            return node;
        }
        return GetLeafNodeForSingleChildTree(node.Nodes[0]);
    }

    private TreeViewPlusNode GetDomainNode()
    {
        // Relies on LoadBrowserTree placing the domain root second.
        return this.browserTree.Nodes[1] as TreeViewPlusNode;
    }

    private TreeViewPlusNode GetShareHostNode()
    {
        return this.browserTree.Nodes[0] as TreeViewPlusNode;
    }

    /// <summary>
    /// The extension, lower-cased, decides between listing a workspace and listing a directory, so
    /// ".GDB" counts as a workspace too. Example: with serviceType "ImageServer", only rasters and
    /// browsing through gdb are true. A null serviceType sets all four flags true.
    /// </summary>
    private void LoadBrowserItemsForItemValue(List<BrowserItem> items, string itemValue, string serviceType, string[] fileExtensions, string domain)
    {
        string path = itemValue;
        string extension = Path.GetExtension(path).ToLower();
        bool isWorkSpace = extension.Equals(".mdb") || extension.Equals(".sde") || extension.Equals(".gdb");
        bool onlyNeedLocators = serviceType == null || serviceType == "GeocodeServer";
        bool onlyNeedRasters = serviceType == null || serviceType == "ImageServer";
        bool onlyNeedToolboxes = serviceType == null || serviceType == "GPServer";
        bool allowBrowsingThroughGdb = serviceType == null || serviceType == "GPServer" || serviceType == "GeocodeServer" || serviceType == "ImageServer";

        if (isWorkSpace)
        {
            //Load geodatabase contents and make all the tables listed there selectable
            LoadGeoDataBaseContents(items, path, domain, onlyNeedLocators, onlyNeedRasters, onlyNeedToolboxes);
        }
        else
        {
            LoadDirectoryContents(items, path, domain, fileExtensions, allowBrowsingThroughGdb);
        }
    }

    /// <summary>
    /// Its only caller is OnPreRender, under the same condition, so from there the tree always
    /// loads before the root listing is written into the contents div.
    /// </summary>
    private void LoadInitialWindow()
    {
        //This is the case when the page is being loaded
        //create child controls etc.
        if (ScriptManager.GetCurrent(Page) != null && !ScriptManager.GetCurrent(Page).IsInAsyncPostBack && !Page.IsCallback)
        {
            this.EnsureChildControls();
            LoadBrowserTree();
        }

        List<BrowserItem> items = new List<BrowserItem>();
        LoadInitialBrowserContent(items);
        this.contentsDiv.InnerHtml = BrowserItemListToHtml(items, this.ClientID);
    }

    #region Utility Static Methods

    /// <summary>
    /// Returns the text after the last backslash, or the whole string. Example: "\\h\s\d" gives
    /// "d".
    /// </summary>
    private static string GetLastBitOfItemValue(string itemValue)
    {
        int index = itemValue.LastIndexOf(@"\");
        if (index > -1) return itemValue.Substring(index + 1);
        else return itemValue;
    }

    /// <summary>
    /// Returns empty for null, empty or the user's domain name, and for a UNC value with only a
    /// host. Otherwise it drops the last segment. Example: "\\h\s\d" gives "\\h\s" and "\\h\s"
    /// gives "\\h". A value that is not UNC comes back unchanged.
    /// </summary>
    private static string RemoveLastBitFromItemValue(string itemValue)
    {
        if (string.IsNullOrEmpty(itemValue)) return string.Empty;
        if (string.Compare(itemValue, Environment.UserDomainName, true) == 0) return string.Empty;
        if (itemValue.StartsWith(@"\\"))
        {
            string checkValue = itemValue.Substring(2);
            string[] bits = checkValue.Split(new string[] { @"\" }, StringSplitOptions.None);
            if (bits == null || bits.Length < 2) return string.Empty;
            int index = checkValue.LastIndexOf(@"\");
            if (index == -1)
            {
                return string.Empty;
            }
            else
            {
                return @"\\" + checkValue.Substring(0, index);
            }
        }
        else
        {
            return itemValue;
        }
    }

    private static string EncodeForJavascriptString(string value, bool keepBackslashes)
    {
        if (string.IsNullOrEmpty(value)) return value;
        StringBuilder sb = new StringBuilder(value.Length);
        foreach (char c in value)
        {
            if ((c == '\\' && !keepBackslashes) || c == '\'' || c == '"' || c == '<' || c == '>' || c == '&' || c < ' ' || c == '\u2028' || c == '\u2029')
                sb.AppendFormat("\\u{0:x4}", (int)c);
            else
                sb.Append(c);
        }
        // With backslashes kept, an odd run of them at the end would escape the closing quote, so
        // one more is added. Example: "x\" becomes "x\\".
        if (keepBackslashes)
        {
            int trailing = 0;
            for (int i = sb.Length - 1; i >= 0 && sb[i] == '\\'; i--) trailing++;
            if (trailing % 2 == 1) sb.Append('\\');
        }
        return sb.ToString();
    }

    /// <summary>
    /// Builds the body of a script string literal that evaluates to the path. It strips a leading
    /// "\\", doubles each single backslash unless a double one is already present, prefixes four
    /// backslashes, then encodes while keeping backslashes. Example: "\\h\s" becomes "h\s", then
    /// "h\\s", then "\\\\h\\s", which script reads as "\\h\s". The domain name is passed through
    /// without the prefix.
    /// </summary>
    private static string GetCorrectUNCPathForJavascript(string path)
    {
        if (string.IsNullOrEmpty(path)) return path;
        if (String.Compare(path, Environment.UserDomainName, true) == 0) return EncodeForJavascriptString(path, true);
        string actualPath = path;
        if (path.StartsWith(@"\\"))
        {
            actualPath = path.Substring(2);
        }

        //Do not double slash if it is already doubled
        if (actualPath.IndexOf(@"\\") == -1)
        {
            actualPath = actualPath.Replace(@"\", @"\\");
        }
        actualPath = string.Format(@"\\\\{0}", actualPath);

        return EncodeForJavascriptString(actualPath, true);
    }

    /// <summary>
    /// Expects a JSON array. Empty input, or a non-array such as the "{}" that
    /// BrowsableFileExtensionsAsJSON emits for null, gives an empty array. Entries that are not
    /// strings become null.
    /// </summary>
    private static string[] GetFileExtensionFromJSON(string fileExtsJSON)
    {
        string[] result1 = new string[0];
        if (!string.IsNullOrEmpty(fileExtsJSON))
        {
            JavaScriptSerializer deserializer = new JavaScriptSerializer();
            object[] result = deserializer.DeserializeObject(fileExtsJSON) as object[];
            if (result != null)
            {
                result1 = new string[result.Length];
                for (int i = 0; i < result.Length; i++)
                {
                    result1[i] = result[i] as string;
                }
            }
        }
        return result1;
    }

    /// <summary>
    /// Attaches the item as Data so that browserTree_NodeSelected can recover it. The value and
    /// text come from the item, the icon from its type, and the node's checkbox, clear button and
    /// forced expand button are all turned off.
    /// </summary>
    protected static TreeViewPlusNode CreateBrowserTreeNode(BrowserItem item)
    {
        TreeViewPlusNode node = new TreeViewPlusNode();
        node.LegendCollapsedImage = node.LegendCollapsedImage = GetDisplayImageUrlForBrowserItemType(item.BrowserItemType);
        node.AlwaysShowExpandCollapseButton = node.ShowClearButton = node.ShowCheckBox = false;
        node.ClickBehavior = TreeViewPlusNodeClickBehavior.SelectAndClick;
        node.Value = item.ItemValue;
        node.Text = item.DisplayName;
        node.Data = item;
        return node;
    }

    /// <summary>
    /// Exact, case-sensitive match; an empty array always gives false.
    /// </summary>
    protected static bool IsInExtensions(string[] fileExts, string ext)
    {
        bool result = false;
        foreach (string fileExt in fileExts)
        {
            if (ext.Equals(fileExt))
            {
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Checks ".3dd" first, then image server extensions (".lyr" and ".iscdef" get their own
    /// types). Anything else has its dot stripped, is upper-cased and parsed as an enum name.
    /// Example: ".mdb" gives MDB, while an empty extension throws inside Enum.Parse and falls back
    /// to File. Enum.Parse also accepts numeric text.
    /// </summary>
    protected static BrowserItemType GetBrowserItemTypeFromFileExtension(string extension)
    {
        if (string.Compare(extension, ".3dd", true) == 0) return BrowserItemType.ThreeDD;
        else if (isImageServerFileExtension(extension))
        {
            if (string.Compare(extension, ".lyr", true) == 0) return BrowserItemType.LYR;
            else if (string.Compare(extension, ".iscdef", true) == 0) return BrowserItemType.ISCDEF;
            else return BrowserItemType.ImageServerFile;
        }
        else
        {
            if (extension.StartsWith(".")) extension = extension.Substring(1);
            extension = extension.ToUpper();
            try
            {
                return (BrowserItemType)Enum.Parse(typeof(BrowserItemType), extension);
            }
            catch
            {
                return BrowserItemType.File;
            }
        }
    }

    private static bool isImageServerFileExtension(string extension)
    {
        if (_imageServerFileExtensions == null)
        {
            // Loaded once and kept for later calls.
            _imageServerFileExtensions = ESRI.ArcGIS.ADF.Manager.ServerManagerFactory.GetFileExtensionProvider().GetFileExtensionsForServerObjectType("ImageServer");
        }
        foreach (var item in _imageServerFileExtensions)
        {
            // Compared without regard to case against the provider's list entries.
            if (string.Compare(item, extension, true) == 0)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Checks for ~/Modules/Services/images/{type}.gif on disk but returns a URL relative to the
    /// page, "./images/{type}.gif". Example: GDB gives "./images/GDB.gif" when that file exists,
    /// otherwise "./images/file.gif". Needs HttpContext.Current.
    /// </summary>
    protected static string GetDisplayImageUrlForBrowserItemType(BrowserItemType itemType)
    {
        string imagesDir = "~/Modules/Services/images";
        string imageUrl = string.Format("{0}/{1}.gif", imagesDir, itemType.ToString());
        string realImageUrl = HttpContext.Current.Server.MapPath(imageUrl);
        if (File.Exists(realImageUrl))
        {
            return string.Format("./images/{0}.gif", itemType.ToString());
        }
        else
        {
            return "./images/file.gif";
        }
    }

    /// <summary>
    /// One table with text selection disabled and rows numbered from 0. A null or empty list
    /// produces a single row with the NoItemsFound text.
    /// </summary>
    private static string BrowserItemListToHtml(List<BrowserItem> items, string clientID)
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat("<table id=\"{0}_contentTable\" onselectstart=\"return false;\" style=\"-moz-user-select:none;\"><tbody>", clientID);
        if (items != null && items.Count > 0)
        {
            int itemIndex = 0;
            foreach (BrowserItem item in items)
            {
                sb.Append(BrowserItemAsTableRow(item, itemIndex++, clientID));
            }
        }
        else
        {
            sb.AppendFormat("<tr><td>{0}</td></tr>", Resources.ManagerResources.NoItemsFound);
        }
        sb.Append("</tbody></table>");
        return sb.ToString();
    }

    /// <summary>
    /// Changes the item itself by setting its click scripts and image URL. The div with id
    /// "{clientID}_it_{index}" carries the value, type, domain, lower-case "true"/"false"
    /// selectable flag and display name as attributes. Every string attribute is
    /// HTML-attribute-encoded and the visible name is HTML-encoded; the index and type name are
    /// written as they are.
    /// </summary>
    private static string BrowserItemAsTableRow(BrowserItem item, int itemIndex, string clientID)
    {
        item.OnClickJavascript = string.Format("$find('{0}')._sc(this)", clientID);
        item.OnDblClickJavascript = string.Format("$find('{0}')._dc(this)", clientID);
        item.DisplayImageUrl = GetDisplayImageUrlForBrowserItemType(item.BrowserItemType);
        string addressText = string.Empty;
        string domainText = string.Empty;
        return string.Format("<tr><td><img src=\"{10}\" /></td><td><div id=\"{0}_it_{1}\" itemValue=\"{2}\" itemType=\"{3}\" domain=\"{4}\" itemSelectable=\"{5}\" itemDisplayName=\"{6}\" onclick=\"{7}\" ondblclick=\"{8}\" title=\"{9}\" style=\"cursor:pointer;padding:3px;\">{11}</div></td></tr>", HttpUtility.HtmlAttributeEncode(clientID), itemIndex, HttpUtility.HtmlAttributeEncode(item.ItemValue), item.BrowserItemType, HttpUtility.HtmlAttributeEncode(item.Domain), Convert.ToString(item.IsItemSelectable).ToLower(), HttpUtility.HtmlAttributeEncode(item.DisplayName), HttpUtility.HtmlAttributeEncode(item.OnClickJavascript), HttpUtility.HtmlAttributeEncode(item.OnDblClickJavascript), HttpUtility.HtmlAttributeEncode(item.ToolTip), HttpUtility.HtmlAttributeEncode(item.DisplayImageUrl), HttpUtility.HtmlEncode(item.DisplayName));
    }

    #endregion
    #endregion

    #region Script Control Library

    /// <summary>
    /// Wraps the creation script in Sys.Application.add_init. It registers through ScriptManager
    /// when one exists and no partial postback is running, otherwise through Page.ClientScript. The
    /// key is based on this.ID.
    /// </summary>
    private void RegisterScriptControl()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("Sys.Application.add_init(function() {");
        sb.AppendLine(GetExtenderScript());
        sb.AppendLine("});");

        if (ScriptManager.GetCurrent(Page) != null && !ScriptManager.GetCurrent(Page).IsInAsyncPostBack)
        {
            ScriptManager.RegisterStartupScript(this, this.GetType(), this.ID + "_startup", sb.ToString(), true);
        }
        else
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), this.ID + "_startup", sb.ToString(), true);
        }
    }

    private string GetExtenderScript()
    {
        StringBuilder sb = new StringBuilder();
        // Braces are doubled so string.Format emits literal JSON braces. A null ServiceType
        // becomes JSON null; otherwise it is quoted.
        sb.AppendFormat("$create(ESRI.ADF.UI.FileBrowser,{{\"callbackFunctionString\":\"{1}\",\"ids\":{2},\"ServiceType\":{3},\"BrowsableFileExtensions\":{4}}}, null, null, $get('{0}'));",
            this.ClientID, /*0*/
            CallbackFunctionString, /*1*/
            ControlsToClientID_JSON(), /*2*/
            this.ServiceType == null ? "null" : string.Format("\"{0}\"", this.ServiceType), /*3*/
            BrowsableFileExtensionsAsJSON()); /*4*/
        return sb.ToString();
    }

    /// <summary>
    /// The client receives these client IDs as "ids"; any new child that client script must reach
    /// has to be added to this list.
    /// </summary>
    private string ControlsToClientID_JSON()
    {
        return Utility.GetWebControlsClientIDs_JSON(
            new List<Control>() {
                this.okButton,
                this.cancelButton,
                this.backNav,
                this.forwardNav,
                this.upNav,
                this.refreshNav,
                this.homeNav,
                this.addressTextBox,
                this.dropDownImage,
                this.progressImage,
                this.goNav,
                this.browserTreePanel,
                this.browserTree,
                this.contentsDiv });
    }

    private string BrowsableFileExtensionsAsJSON()
    {
        // A null extension list becomes an empty object, not an empty array.
        string result = "{}";
        if (this.BrowsableFileExtensions != null)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            result = serializer.Serialize(this.BrowsableFileExtensions);
        }
        return result;
    }
    #endregion

    #region Abstract Methods

    /// <summary>
    /// Must leave the share-host root at Nodes[0] and the domain root at Nodes[1]. SyncExplorerTree
    /// calls it for every listing.
    /// </summary>
    protected abstract void LoadBrowserTree();
    /// <summary>
    /// Supplies the root listing, both for the first page load and for Root callbacks.
    /// </summary>
    protected abstract void LoadInitialBrowserContent(List<BrowserItem> items);
    protected abstract void LoadBrowserItemsForDomain(List<BrowserItem> items, string domain);
    protected abstract void LoadBrowserItemsForHost(List<BrowserItem> items, string hostName, string domain);
    protected abstract void LoadBrowserItemsForWebsite(List<BrowserItem> items, string webPath, string domain);
    protected abstract void LoadBrowserItemsForVirtualDir(List<BrowserItem> items, string webPath, string domain, string[] allowedFileExts);
    /// <summary>
    /// Receives the gdb-browsing flag that LoadBrowserItemsForItemValue derives from the service
    /// type.
    /// </summary>
    protected abstract void LoadDirectoryContents(List<BrowserItem> items, string path, string domain, string[] allowedFileExts, bool allowBrowsingThroughGeodatabase);
    /// <summary>
    /// The three find flags are set from the service type; a null service type sets all of them.
    /// </summary>
    protected abstract void LoadGeoDataBaseContents(List<BrowserItem> items, string path, string domain, bool findLocator, bool findRasterDataset, bool findToolboxes);

    #endregion

    #region Public properties & Events

    /// <summary>
    /// The file browser control can display only those services that are accessible from the actual machine that has the server. 
    /// ShareHostName is used to specify the machine name that can be used to access ArcGIS Directories setup on the share. 
    /// It is highly recommended to be left empty in almost all the cases. It has to be set only if the server is accessed using
    /// an alias name that is different from the actual server name or it is accessed via the IP address.
    /// </summary>
    public string ShareHostName
    {
        get { return _shareHostName; }
        // Builds the child controls before storing the value.
        set { EnsureChildControls(); _shareHostName = value; }
    }

    public string[] BrowsableFileExtensions
    {
        get { return _browsableFileExtensions; }
        // Stores the caller's array as given.
        set { _browsableFileExtensions = value; }
    }

    public string ServiceType
    {
        get { return _serviceType; }
        // Tested against the literal names "GeoDataServer", "GeocodeServer", "ImageServer" and
        // "GPServer".
        set { _serviceType = value; }
    }

    protected virtual bool DisableAddressBar
    {
        // Subclasses override this to hide the address row; it is read while the toolbar is built.
        get { return false; }
    }

    public event OnResourcePicked ResourcePicked
    {
        // Handlers run during the okClicked callback, before the client notification script is
        // added.
        add { this.onResourcePicked += value; }
        remove { this.onResourcePicked -= value; }
    }

    #endregion
}
