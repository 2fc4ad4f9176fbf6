using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.ADF.ApplicationBuilder;

/// <summary>
/// Represents a type that allows the user to choose a title and links for the web application.
/// </summary>
public class Modules_Applications_Wizard_SelectPagePropertiesStep : ApplicationBuilderWizardStepBase
{
    protected ScriptManager ScriptManager1;
    protected Label lblHeader;
    protected DataList imageList;
    protected Panel pnlImageList;
    protected Button btnThemeCancel;
    protected Panel pnlThemeSelector;
    protected Button btnShowThemeSelector;
    protected AjaxControlToolkit.ModalPopupExtender LaunchThemeSelectorModalPopupExtender;
    protected Label lblStepTitle;
    protected Label Label4;
    protected TextBox txtTitle;
    protected Label Label2;
    protected Label lblLink1;
    protected PlaceHolder menuGridPlaceHolder;
    protected Button btnPrevious;
    protected Button btnNext;
    protected Button btnFinish;
    protected Button btnCancel;
    protected HtmlForm form1;

    protected override void CreateChildControls()
    {
        base.CreateChildControls();

        MenuLinksGrid containedControl = new MenuLinksGrid();
        // A fixed ID keeps the grid's control ID the same on every request.
        containedControl.ID = "MenuLinksGrid";
        menuGridPlaceHolder.Controls.Add(containedControl);

        // The grid is given the model's own Items collection, so edits made through the page
        // methods show up when it renders.
        containedControl.MenuItems = MenuItemLinks;
    }

    /// <summary>
    /// Sets up the list of theme images for the page.
    /// </summary>
    protected void imageList_ItemDataBound(object sender, DataListItemEventArgs e)
    {
        ADFWebApplication appModel = WizardState.Current.ApplicationModel;
        string sitePath = appModel.WebsitePhysicalPath;
        string themesPath = string.Format(@"{0}\App_Themes", sitePath);
        Image imgItem = e.Item.FindControl("imgItem") as Image;
        if (imgItem != null)
        {
            string themeName = e.Item.DataItem as string;
            string themeBannerFile = string.Format(@"{0}\{1}{2}", themesPath, themeName, @"\images\TitleBanner.jpg");
            if (System.IO.File.Exists(themeBannerFile))
            {
                ESRI.ArcGIS.ADF.Web.MimeData data = new ESRI.ArcGIS.ADF.Web.MimeData(themeBannerFile);
                Guid newKey = Guid.NewGuid();
                string strMimeKey = newKey.ToString();
                // Each banner goes into session state under a new GUID key, and the image URL
                // refers to that key rather than to the file path.
                data.StoreMimeInSession(strMimeKey);
                string mimeUrl = ESRI.ArcGIS.ADF.Web.MimeData.GetMimeUrl(strMimeKey, 1, false, true);
                imgItem.ImageUrl = mimeUrl;

                imgItem.Attributes["style"] = "cursor:pointer";
                // Encoding the theme name keeps quotes or backslashes in it from breaking the
                // quoted JavaScript argument.
                imgItem.Attributes["onclick"] = string.Format("SetWebSiteTheme('{0}', this);", HttpUtility.JavaScriptStringEncode(themeName));
            }
        }
    }

    /// <summary>
    /// Attaches the client side handlers to the buttons and the title box on full page requests.
    /// </summary>
    protected void Page_PreRender(object sender, EventArgs e)
    {
        // The client handlers are attached only on full requests. Callbacks and async postbacks
        // skip this step.
        if (!IsCallback && !ScriptManager1.IsInAsyncPostBack)
        {
            btnFinish.Attributes["onclick"] = base.FinishButtonJavascript;
            btnCancel.Attributes["onclick"] = base.CancelButtonJavascript;
            txtTitle.Attributes["onchange"] = "SetPageTitle(this);";
        }
    }

    /// <summary>
    /// Sets the background image on the div that represents the selected theme image.
    /// </summary>
    private void ShowChosenTheme()
    {
        string sitePath = WizardState.Current.ApplicationModel.WebsitePhysicalPath;
        // Adds a trailing backslash so the relative App_Themes path below joins correctly.
        if (!sitePath.EndsWith(@"\"))
        {
            sitePath = string.Format(@"{0}\", sitePath);
        }

        string themeName = WizardState.Current.ApplicationModel.ChosenThemeName;
        // The stored name is checked again before it is used to build a file path.
        if (!string.IsNullOrEmpty(themeName) && IsThemeFolderName(themeName))
        {
            string themeBannerFile = sitePath + string.Format(@"App_Themes\{0}\images\TitleBanner.jpg", themeName);
            if (System.IO.File.Exists(themeBannerFile))
            {
                ESRI.ArcGIS.ADF.Web.MimeData data = new ESRI.ArcGIS.ADF.Web.MimeData(themeBannerFile);
                Guid newKey = Guid.NewGuid();
                string strMimeKey = newKey.ToString();
                data.StoreMimeInSession(strMimeKey);
                string mimeUrl = ESRI.ArcGIS.ADF.Web.MimeData.GetMimeUrl(strMimeKey, 1, false, true);

                string strJavascript = string.Format("SetThemeBackgroundImage('{0}');", mimeUrl);
                // A startup script is used because the background image is set in the browser once
                // the page loads.
                ScriptManager.RegisterStartupScript(this, this.GetType(), "setbk", strJavascript, true);
            }
        }
    }

    /// <summary>
    /// Gets the step id value of this step.
    /// </summary>
    public override string WizardStepID
    {
        get { return "SelectPagePropertiesStep"; }
    }

    /// <summary>
    /// Loads the user interface controls of this step from the web app instance.
    /// </summary>
    public override void LoadFromModel(ADFWebApplication model)
    {
        // Themes and the page theme must be loaded before the list is bound and the chosen theme
        // is shown, since both read them from the model.
        model.LoadThemesForWebApp();
        model.LoadPageThemeForWebApp();

        txtTitle.Text = model.WebPage.PageTitle != null ? model.WebPage.PageTitle.Text : string.Empty;

        imageList.DataSource = model.Themes;
        imageList.DataBind();
        ShowChosenTheme();

        // With no themes available, the whole theme row is hidden in the browser.
        if (model.Themes.Count == 0)
        {
            ScriptManager.RegisterStartupScript(this, this.GetType(), "HideThemesSection", "document.getElementById('themeBannerRowCell').style.display = 'none';", true);
        }
    }

    /// <summary>
    /// Gets the profile associated with the current user.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    /// <summary>
    /// Returns the app instance.
    /// </summary>
    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    /// <summary>
    /// A web service method to determine if any of the application's data sources is a local ArcGIS connection.
    /// </summary>
    [System.Web.Services.WebMethod]
    public static bool HasLocalArcGISConnections(string randomNumber)
    {
        bool found = WizardState.Current.HasArcGISLocalDatasources();
        return found;
    }

    /// <summary>
    /// A web service method that sets the web app's title at run time.
    /// </summary>
    [System.Web.Services.WebMethod]
    public static bool SetWebApplicationPageTitle(string titleText, string randomNumber)
    {
        // Creates a title label if the page has none, so the Text assignment below cannot hit
        // null.
        if (WizardState.Current.ApplicationModel.WebPage.PageTitle == null)
        {
            WizardState.Current.ApplicationModel.WebPage.PageTitle = new Label();
        }
        WizardState.Current.ApplicationModel.WebPage.PageTitle.Text = titleText;
        // The same text is used for both the page title label and the browser title.
        WizardState.Current.ApplicationModel.BrowserTitle = titleText;

        bool success = true;
        return success;
    }

    /// <summary>
    /// A web service method that sets the web app's theme at run time.
    /// </summary>
    [System.Web.Services.WebMethod]
    public static bool SetWebApplicationTheme(string themeName, string randomNumber)
    {
        // A rejected name returns false and leaves ChosenThemeName unchanged.
        if (!IsThemeFolderName(themeName))
        {
            return false;
        }

        WizardState.Current.ApplicationModel.ChosenThemeName = themeName;
        bool success = true;
        return success;
    }

    /// <summary>
    /// Determines whether the theme name is empty or a single folder name under App_Themes.
    /// </summary>
    private static bool IsThemeFolderName(string themeName)
    {
        // An empty or null name counts as valid and means no theme is chosen.
        if (string.IsNullOrEmpty(themeName))
        {
            return true;
        }
        // Rejecting "." and "..", plus every invalid file-name character (which includes the path
        // separators), keeps the name a single folder directly under App_Themes. For example,
        // "Blue" passes, while "..\\Blue" and "a/b" fail.
        return themeName != "." && themeName != ".."
            && themeName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0;
    }

    /// <summary>
    /// A web service method that updates the name and url of web site link at the specified index.
    /// </summary>
    [System.Web.Services.WebMethod]
    public static bool UpdateWebSiteLink(int index, string newText, string newUrl, string randomNumber)
    {
        MenuItem item = null;
        // Any out-of-range index appends a new link instead of failing. For example, with 3 links,
        // index 3 or -1 adds a fourth at position 3.
        if ((index >= MenuItemLinks.Count) || (index < 0))
        {
            // Add a new item
            item = new MenuItem();
            item.Text = newText;
            item.NavigateUrl = newUrl;
            // Only newly added links get this Target. Updating an existing link keeps its current
            // Target.
            item.Target = "_Blank";

            MenuItemLinks.Add(item);
        }
        else
        {
            // Update an existing item
            item = MenuItemLinks[index];
            item.Text = newText;
            item.NavigateUrl = newUrl;
        }

        bool success = true;
        return success;
    }

    /// <summary>
    /// A web service method that performs an upward move (one index down) of a menu item at the specified index.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="randomNumber">The random number.</param>
    [System.Web.Services.WebMethod]
    public static bool MoveWebSiteLinkUp(int index, string randomNumber)
    {
        MenuItemCollection items = MenuItemLinks;
        // Index 0 has nothing above it and is ignored. For example, index 2 swaps the contents of
        // positions 1 and 2.
        if (index > 0)
        {
            SwapLinks(items[index - 1], items[index]);
        }

        bool success = true;
        return success;
    }

    /// <summary>
    /// A web service method that performs a downward move (one index up) of a menu item at the specified index.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="randomNumber">The random number.</param>
    [System.Web.Services.WebMethod]
    public static bool MoveWebSiteLinkDown(int index, string randomNumber)
    {
        MenuItemCollection items = MenuItemLinks;
        // The last index (Count - 1) has nothing below it and is ignored, as are negative indexes.
        if ((index > -1) && (index < items.Count - 1))
        {
            SwapLinks(items[index + 1], items[index]);
        }

        bool success = true;
        return success;
    }

    /// <summary>
    /// A web service method that deletes a menu item at the specified index.
    /// </summary>
    [System.Web.Services.WebMethod]
    public static bool DeleteWebSiteLinkRow(int index, string randomNumber)
    {
        // The link is removed directly by index. The remaining links shift up by one.
        MenuItemLinks.RemoveAt(index);

        bool success = true;
        return success;
    }

    /// <summary>
    /// Switch the links in order.
    /// </summary>
    /// <param name="link1">The link1.</param>
    /// <param name="link2">The link2.</param>
    private static void SwapLinks(MenuItem link1, MenuItem link2)
    {
        // Only Text and NavigateUrl trade places. Target and any other properties stay at their
        // position, so a moved link takes on the Target of the slot it lands in.
        MenuItem tempItem = new MenuItem(link1.Text, null, null, link1.NavigateUrl);
        link1.Text = link2.Text;
        link1.NavigateUrl = link2.NavigateUrl;
        link2.Text = tempItem.Text;
        link2.NavigateUrl = tempItem.NavigateUrl;
    }

    /// <summary>
    /// Convenience property for getting the web site links from the app model.
    /// This is all of the custom links placed on the web site.
    /// </summary>
    private static MenuItemCollection MenuItemLinks
    {
        get
        {
            // Creates the menu on first use so the page methods never operate on a null menu. The
            // links are then stored in that menu's Items.
            if (WizardState.Current.ApplicationModel.WebPage.WebMapAppLinksMenu == null)
            {
                WizardState.Current.ApplicationModel.WebPage.WebMapAppLinksMenu = new Menu();
            }
            return WizardState.Current.ApplicationModel.WebPage.WebMapAppLinksMenu.Items;
        }
    }
}
