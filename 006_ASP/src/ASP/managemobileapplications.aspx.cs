/*
 * Builds in code the whole control tree of the page for managing mobile applications: an XHTML
 * head with a title, then a form holding a script manager, links to create an app and to view
 * projects, an error label, and a repeater listing catalog entries. FrameworkInitialize drives it
 * through BuildControlTree, and each Build method nests its output into its parent through
 * IParserAccessor in render order. Named controls outside the repeater templates are stored in
 * base-class fields so page logic can reach them, while template controls are not, because each
 * repeater item builds its own set. Fixed text comes from the MobileModuleResources global
 * resources, and per-row text comes from Eval on the row's Name, Description, Host, Author,
 * LastModified and Path during data binding.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace ASP
{
  /// <summary>
  /// Derives from the code-behind class, whose fields the Build methods fill and whose
  /// catalog_ItemDataBound and catalog_ItemCommand handlers the repeater calls; IHttpHandler lets
  /// ASP.NET hand requests for the page path to this type.
  /// </summary>
  public class modules_applications_nonsitebuilder_mobile_managemobileapplications_aspx : Applications_ManageMobileApplications, IHttpHandler
  {
    /// <summary>
    /// Serves both as the page's AppRelativeVirtualPath and as the first file dependency; with
    /// ".cs" appended it names the code file, the second dependency.
    /// </summary>
    private const string PageVirtualPath = "~/Modules/Applications/NonSiteBuilder/Mobile/ManageMobileApplications.aspx";
    /// <summary>
    /// Resource class passed to GetGlobalResourceObject for every localized string on the page.
    /// </summary>
    private const string ResourceClass = "MobileModuleResources";

    /// <summary>
    /// The three statics are shared by every instance in the application domain and are filled on
    /// the first construction only.
    /// </summary>
    private static bool initialized;
    private static object stringResource;
    private static object fileDependencies;

    /// <summary>
    /// Every instance sets its own virtual path; only the first instance enters the guarded block,
    /// and later ones reuse the stored dependency object.
    /// </summary>
    public modules_applications_nonsitebuilder_mobile_managemobileapplications_aspx()
    {
      AppRelativeVirtualPath = PageVirtualPath;
      if (!initialized)
      {
        // The page's string resource (its static HTML) is not part of the site: there is none to read.
        stringResource = null;
        // The wrapped list is later passed to AddWrappedFileDependencies in FrameworkInitialize,
        // which ties the compiled page to the .aspx file and its .cs file.
        fileDependencies = GetWrappedFileDependencies(new string[] { PageVirtualPath, PageVirtualPath + ".cs" });
        initialized = true;
      }
    }

    /// <summary>
    /// Looks up the key for the current UI culture; a null result becomes an empty string through
    /// Convert.ToString, so a missing key shows blank text instead of failing.
    /// </summary>
    private string GetResourceText(string key)
    {
      return Convert.ToString(GetGlobalResourceObject(ResourceClass, key), CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Reads a field of the current data item through the page's data-binding context, so it only
    /// works inside a DataBinding handler; a null or DBNull value formats to an empty string, and
    /// other values are formatted with "{0}" under the current culture.
    /// </summary>
    private string EvalText(string field)
    {
      return Convert.ToString(Eval(field, "{0}"), CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Offset and size picked a slice of the page's string resource, which is lost: the slice of static HTML
    /// is left blank, and the controls around it still work.
    /// </summary>
    private LiteralControl ResourceLiteral(int offset, int size)
    {
      return new LiteralControl(string.Empty);
    }

    /// <summary>
    /// The title text is a fixed literal and is not read from resources, so it does not change with
    /// culture.
    /// </summary>
    private HtmlTitle BuildTitle()
    {
      HtmlTitle title = new HtmlTitle();
      ((IParserAccessor)title).AddParsedSubObject(new LiteralControl("ManageMobileApplications"));
      return title;
    }

    /// <summary>
    /// A server-side head is needed because the page sets a theme, and the framework adds the
    /// theme's stylesheet links to this head.
    /// </summary>
    private HtmlHead BuildHead()
    {
      HtmlHead head = new HtmlHead("head");
      head1 = head;
      head.ID = "head1";
      IParserAccessor parser = head;
      parser.AddParsedSubObject(BuildTitle());
      parser.AddParsedSubObject(ResourceLiteral(79662, 1236));
      return head;
    }

    /// <summary>
    /// The script manager sits inside the form and before the other form content, which ASP.NET
    /// AJAX requires for script-based controls on the page.
    /// </summary>
    private ScriptManager BuildScriptManager()
    {
      ScriptManager scriptManager = new ScriptManager();
      ManagerMobileApps = scriptManager;
      scriptManager.ID = "ManagerMobileApps";
      return scriptManager;
    }

    private Image BuildCreateMobileAppImage()
    {
      Image image = new Image();
      imageCreateMobileApp = image;
      // The skin is applied before the properties below are set, so the explicit values override
      // any matching skin values; the other Build methods follow the same order.
      image.ApplyStyleSheetSkin(this);
      image.ID = "imageCreateMobileApp";
      image.ImageUrl = "~/Modules/Applications/images/Create_Mobile_App_16.png";
      return image;
    }

    private HyperLink BuildCreateMobileAppLink()
    {
      HyperLink link = new HyperLink();
      hyperlinkCreateMobileApp = link;
      link.ApplyStyleSheetSkin(this);
      link.ID = "hyperlinkCreateMobileApp";
      // A relative URL without "~", resolved against the page's own folder, with create=true in
      // the query string.
      link.NavigateUrl = "NewMobileApplicationStep.aspx?create=true";
      link.Text = GetResourceText("ManagerMobileAppCreate");
      return link;
    }

    private Image BuildViewMobileProjectsImage()
    {
      Image image = new Image();
      imageViewMobileProjects = image;
      image.ApplyStyleSheetSkin(this);
      image.ID = "imageViewMobileProjects";
      image.ImageUrl = "~/Modules/Applications/images/ProjectFile16.gif";
      return image;
    }

    private HyperLink BuildViewMobileProjectsLink()
    {
      HyperLink link = new HyperLink();
      hyperlinkViewMobileProjects = link;
      link.ApplyStyleSheetSkin(this);
      link.ID = "hyperlinkViewMobileProjects";
      // Opens the link in a new browser window.
      link.Target = "_blank";
      link.Text = GetResourceText("ManagerMobileAppWeb");
      return link;
    }

    private Label BuildErrorMessageLabel()
    {
      Label label = new Label();
      labelErrorMessage = label;
      label.ApplyStyleSheetSkin(this);
      label.ID = "labelErrorMessage";
      label.ForeColor = System.Drawing.Color.Red;
      label.Font.Bold = true;
      return label;
    }

    private Label BuildCatalogNameLabel()
    {
      Label label = new Label();
      // Marks the page as the owning template control for a control created inside a repeater
      // template.
      label.TemplateControl = this;
      label.ApplyStyleSheetSkin(this);
      label.ID = "labelMobileCatalogName";
      label.Font.Bold = true;
      label.Text = GetResourceText("MobileAppCatalogName");
      return label;
    }

    /// <summary>
    /// Header template, run once per repeater binding, which emits the single header row with the
    /// catalog caption.
    /// </summary>
    private void BuildCatalogHeader(Control container)
    {
      IParserAccessor parser = container;
      parser.AddParsedSubObject(new LiteralControl("\r\n                              <tr>\r\n                                <td style=\"width:150px;\" class=\"list-header\">\r\n                                  "));
      parser.AddParsedSubObject(BuildCatalogNameLabel());
      parser.AddParsedSubObject(new LiteralControl("\r\n                                </td>\r\n                              </tr>\r\n                            "));
    }

    private Image BuildExpandImage()
    {
      Image image = new Image();
      image.TemplateControl = this;
      image.ApplyStyleSheetSkin(this);
      image.ID = "imageMobileCatalogExpand";
      image.ImageUrl = "~/Framework/images/expand.gif";
      // The pointer cursor is set by inline style; no server event is attached to this image.
      image.Attributes["style"] = "cursor:pointer; vertical-align:middle;";
      return image;
    }

    private Label BuildMobileAppNameLabel()
    {
      Label label = new Label();
      label.TemplateControl = this;
      label.ApplyStyleSheetSkin(this);
      label.ID = "labelMobileAppName";
      label.CssClass = "field";
      // DataBinding fires when the repeater binds this item, before the repeater raises
      // ItemDataBound, so the name is already set when catalog_ItemDataBound runs.
      label.DataBinding += new EventHandler(__DataBinding__control7);
      return label;
    }

    /// <summary>
    /// Fills the app-name label from the row's Name field; a row whose Name is "Demo" renders as
    /// "Demo".
    /// </summary>
    public void __DataBinding__control7(object sender, EventArgs e)
    {
      Label label = (Label)sender;
      label.Text = EvalText("Name");
    }

    private TextBox BuildMobileAppRenameTextBox()
    {
      TextBox textBox = new TextBox();
      textBox.TemplateControl = this;
      textBox.ApplyStyleSheetSkin(this);
      textBox.ID = "textboxMobileAppRename";
      textBox.CssClass = "field";
      // The rename textbox gets the same Name as the label but starts hidden by inline style; it
      // still takes part in postbacks.
      textBox.Attributes["style"] = "display:none; vertical-align:middle;";
      textBox.DataBinding += new EventHandler(__DataBinding__control8);
      return textBox;
    }

    /// <summary>
    /// Seeds the hidden rename textbox with the current Name, so editing starts from the existing
    /// value.
    /// </summary>
    public void __DataBinding__control8(object sender, EventArgs e)
    {
      TextBox textBox = (TextBox)sender;
      textBox.Text = EvalText("Name");
    }

    /// <summary>
    /// Inside a repeater item, a click bubbles a command event carrying CommandName ("Edit" or
    /// "Delete") up to the repeater, which raises ItemCommand for that item.
    /// </summary>
    private ImageButton BuildItemImageButton(string id, string imageUrl, string commandName)
    {
      ImageButton button = new ImageButton();
      button.TemplateControl = this;
      button.ApplyStyleSheetSkin(this);
      button.ID = id;
      button.ImageUrl = imageUrl;
      button.CommandName = commandName;
      return button;
    }

    /// <summary>
    /// The Map command bubbles to catalog_ItemCommand like the other item buttons; width and height
    /// are fixed at 150 by 135 pixels.
    /// </summary>
    private ImageButton BuildMapIconButton()
    {
      ImageButton button = new ImageButton();
      button.ApplyStyleSheetSkin(this);
      button.ID = "imagebuttonMapIcon";
      button.CommandName = "Map";
      button.ImageUrl = "~/Modules/Applications/images/MapViewer.bmp";
      button.Width = Unit.Pixel(150);
      button.Height = Unit.Pixel(135);
      button.ToolTip = GetResourceText("MobileAppCatalogToolTip");
      return button;
    }

    private HtmlTableCell BuildMapIconCell()
    {
      HtmlTableCell cell = new HtmlTableCell("td");
      IParserAccessor parser = cell;
      parser.AddParsedSubObject(new LiteralControl("\r\n                                        "));
      parser.AddParsedSubObject(BuildMapIconButton());
      parser.AddParsedSubObject(new LiteralControl("\r\n                                      "));
      return cell;
    }

    /// <summary>
    /// Builds the bold caption in front of a detail value; the text comes from the given resource
    /// key.
    /// </summary>
    private Label BuildPromptLabel(string id, string resourceKey)
    {
      Label label = new Label();
      label.ApplyStyleSheetSkin(this);
      label.ID = id;
      label.CssClass = "caption";
      label.Font.Bold = true;
      label.Text = GetResourceText(resourceKey);
      return label;
    }

    /// <summary>
    /// Builds a value label whose text is filled only when the given DataBinding handler runs.
    /// </summary>
    private Label BuildBoundLabel(string id, EventHandler dataBinding)
    {
      Label label = new Label();
      label.ApplyStyleSheetSkin(this);
      label.ID = id;
      label.DataBinding += dataBinding;
      return label;
    }

    public void __DataBinding__control19(object sender, EventArgs e)
    {
      Label label = (Label)sender;
      label.Text = EvalText("Description");
    }

    public void __DataBinding__control21(object sender, EventArgs e)
    {
      Label label = (Label)sender;
      label.Text = EvalText("Host");
    }

    public void __DataBinding__control23(object sender, EventArgs e)
    {
      Label label = (Label)sender;
      label.Text = EvalText("Author");
    }

    public void __DataBinding__control25(object sender, EventArgs e)
    {
      Label label = (Label)sender;
      // Takes LastModified through EvalText, so a date value appears in the current culture's
      // general format.
      label.Text = EvalText("LastModified");
    }

    public void __DataBinding__control27(object sender, EventArgs e)
    {
      Label label = (Label)sender;
      label.Text = EvalText("Path");
    }

    private Button BuildRenameButton()
    {
      Button button = new Button();
      button.ApplyStyleSheetSkin(this);
      button.ID = "buttonMobileRename";
      button.CommandName = "Rename";
      // Rename skips page validation on postback, while the Update and Cancel buttons keep the
      // default and validate.
      button.CausesValidation = false;
      button.Text = GetResourceText("MobileAppCatalogRename");
      return button;
    }

    /// <summary>
    /// Builds a command button hidden by inline style; it is still rendered and can post back its
    /// command to ItemCommand.
    /// </summary>
    private Button BuildHiddenCommandButton(string id, string commandName, string resourceKey)
    {
      Button button = new Button();
      button.ApplyStyleSheetSkin(this);
      button.ID = id;
      button.Attributes["style"] = "display: none";
      button.CommandName = commandName;
      button.Text = GetResourceText(resourceKey);
      return button;
    }

    /// <summary>
    /// Appends captions and values in render order (Description, Host, Author, date modified,
    /// Path), then the Rename, Update and Cancel buttons; moving a line moves its output in the
    /// HTML.
    /// </summary>
    private HtmlTableCell BuildDetailCell()
    {
      string cellBreak = "\r\n                                            </td>\r\n                                            <td>\r\n                                              ";
      string buttonBreak = "\r\n                                              ";

      HtmlTableCell cell = new HtmlTableCell("td");
      cell.VAlign = "top";
      IParserAccessor parser = cell;
      parser.AddParsedSubObject(new LiteralControl("\r\n                                        <table id=\"detailRowElements\">\r\n                                          <tr>\r\n                                            <td>\r\n                                              "));
      parser.AddParsedSubObject(BuildPromptLabel("labelMobileDescriptionPrompt", "MobileAppCatalogDescription"));
      parser.AddParsedSubObject(ResourceLiteral(80898, 266));
      parser.AddParsedSubObject(BuildBoundLabel("labelMobileDescription", new EventHandler(__DataBinding__control19)));
      parser.AddParsedSubObject(ResourceLiteral(81164, 301));
      parser.AddParsedSubObject(BuildPromptLabel("labelMobileHostPrompt", "MobileAppCatalogHost"));
      parser.AddParsedSubObject(new LiteralControl(cellBreak));
      parser.AddParsedSubObject(BuildBoundLabel("labelMobileHost", new EventHandler(__DataBinding__control21)));
      parser.AddParsedSubObject(ResourceLiteral(81465, 290));
      parser.AddParsedSubObject(BuildPromptLabel("labelMobileAuthorPrompt", "MobileAppCatalogAuthor"));
      parser.AddParsedSubObject(new LiteralControl(cellBreak));
      parser.AddParsedSubObject(BuildBoundLabel("labelMobileAuthor", new EventHandler(__DataBinding__control23)));
      parser.AddParsedSubObject(ResourceLiteral(81755, 291));
      parser.AddParsedSubObject(BuildPromptLabel("labelMobileDateModPrompt", "MobileAppCatalogMod"));
      parser.AddParsedSubObject(new LiteralControl(cellBreak));
      parser.AddParsedSubObject(BuildBoundLabel("labelMobileDateMod", new EventHandler(__DataBinding__control25)));
      parser.AddParsedSubObject(ResourceLiteral(82046, 290));
      parser.AddParsedSubObject(BuildPromptLabel("labelMobilePathPrompt", "MobileAppCatalogPath"));
      parser.AddParsedSubObject(ResourceLiteral(82336, 266));
      parser.AddParsedSubObject(BuildBoundLabel("labelMobilePath", new EventHandler(__DataBinding__control27)));
      parser.AddParsedSubObject(ResourceLiteral(82602, 312));
      parser.AddParsedSubObject(BuildRenameButton());
      parser.AddParsedSubObject(new LiteralControl(buttonBreak));
      parser.AddParsedSubObject(BuildHiddenCommandButton("buttonMobileUpdate", "Update", "MobileAppCatalogUpdate"));
      parser.AddParsedSubObject(new LiteralControl(buttonBreak));
      parser.AddParsedSubObject(BuildHiddenCommandButton("buttonMobileCancel", "Cancel", "MobileAppCatalogCancel"));
      parser.AddParsedSubObject(new LiteralControl("\r\n                                            </td>\r\n                                          </tr>\r\n                                        </table>\r\n                                      "));
      return cell;
    }

    /// <summary>
    /// Child controls go in through Rows and Cells rather than AddParsedSubObject; the table starts
    /// hidden by inline style.
    /// </summary>
    private HtmlTable BuildDetailTable()
    {
      HtmlTable table = new HtmlTable();
      table.TemplateControl = this;
      table.ID = "detailROW";
      table.Attributes["style"] = "display: none;";

      HtmlTableRow row = new HtmlTableRow();
      row.Cells.Add(BuildMapIconCell());
      row.Cells.Add(BuildDetailCell());
      table.Rows.Add(row);
      return table;
    }

    /// <summary>
    /// Item template, run once per data row: three rows give three copies of these controls, and
    /// each copy keeps the same IDs inside its own RepeaterItem, which acts as the naming
    /// container.
    /// </summary>
    private void BuildCatalogItem(Control container)
    {
      IParserAccessor parser = container;
      parser.AddParsedSubObject(new LiteralControl("\r\n                              <tr style=\"vertical-align:middle;\">\r\n                                <td class=\"list-item\">\r\n                                  "));
      parser.AddParsedSubObject(BuildExpandImage());
      parser.AddParsedSubObject(new LiteralControl("\r\n                                  "));
      parser.AddParsedSubObject(BuildMobileAppNameLabel());
      parser.AddParsedSubObject(new LiteralControl("\r\n                                  "));
      parser.AddParsedSubObject(BuildMobileAppRenameTextBox());
      parser.AddParsedSubObject(new LiteralControl("\r\n                                </td>\r\n                                <td class=\"list-item\">\r\n                                  "));
      parser.AddParsedSubObject(BuildItemImageButton("imagebuttonMobileAppEdit", "~/Modules/Applications/images/edit_16x16.gif", "Edit"));
      parser.AddParsedSubObject(new LiteralControl("\r\n                                  "));
      parser.AddParsedSubObject(BuildItemImageButton("imagebuttonMobileAppDelete", "~/Modules/Applications/images/delete_16x16.gif", "Delete"));
      parser.AddParsedSubObject(new LiteralControl("\r\n                                </td>\r\n                              </tr>\r\n                              <tr>\r\n                                <td colspan=\"5\">\r\n                                  \r\n                                  "));
      parser.AddParsedSubObject(BuildDetailTable());
      parser.AddParsedSubObject(new LiteralControl("\r\n                                </td>\r\n                              </tr>\r\n                            "));
    }

    /// <summary>
    /// Footer template, run once, which emits only whitespace.
    /// </summary>
    private void BuildCatalogFooter(Control container)
    {
      ((IParserAccessor)container).AddParsedSubObject(new LiteralControl("\r\n                            "));
    }

    /// <summary>
    /// Header and footer templates run once per binding and the item template once per row;
    /// ItemDataBound and ItemCommand go to handlers of the base class.
    /// </summary>
    private Repeater BuildCatalogRepeater()
    {
      Repeater repeater = new Repeater();
      repeaterMobileCatalog = repeater;
      repeater.HeaderTemplate = new CompiledTemplateBuilder(new BuildTemplateMethod(BuildCatalogHeader));
      repeater.ItemTemplate = new CompiledTemplateBuilder(new BuildTemplateMethod(BuildCatalogItem));
      repeater.FooterTemplate = new CompiledTemplateBuilder(new BuildTemplateMethod(BuildCatalogFooter));
      repeater.ID = "repeaterMobileCatalog";
      repeater.ItemDataBound += new RepeaterItemEventHandler(catalog_ItemDataBound);
      repeater.ItemCommand += new RepeaterCommandEventHandler(catalog_ItemCommand);
      return repeater;
    }

    /// <summary>
    /// Emits the form content in order: script manager, action links, error label, then the catalog
    /// repeater inside the MobileAppsCatalog table markup.
    /// </summary>
    private HtmlForm BuildForm()
    {
      HtmlForm form = new HtmlForm();
      formManageMobileApplications = form;
      form.ID = "formManageMobileApplications";
      IParserAccessor parser = form;
      parser.AddParsedSubObject(new LiteralControl("\r\n    \r\n    "));
      parser.AddParsedSubObject(BuildScriptManager());
      parser.AddParsedSubObject(ResourceLiteral(82914, 457));
      parser.AddParsedSubObject(BuildCreateMobileAppImage());
      parser.AddParsedSubObject(new LiteralControl("\r\n                      "));
      parser.AddParsedSubObject(BuildCreateMobileAppLink());
      parser.AddParsedSubObject(new LiteralControl("\r\n                    </td>\r\n                    <td> |\r\n                    </td>\r\n                    <td>\r\n                      "));
      parser.AddParsedSubObject(BuildViewMobileProjectsImage());
      parser.AddParsedSubObject(new LiteralControl("\r\n                      "));
      parser.AddParsedSubObject(BuildViewMobileProjectsLink());
      parser.AddParsedSubObject(ResourceLiteral(83371, 505));
      parser.AddParsedSubObject(BuildErrorMessageLabel());
      parser.AddParsedSubObject(new LiteralControl("\r\n                      </td>\r\n                    </tr>\r\n                    \r\n                    <tr>\r\n                      <td>\r\n                        <table id=\"MobileAppsCatalog\" cellpadding=\"0\" cellspacing=\"0\">\r\n                          "));
      parser.AddParsedSubObject(BuildCatalogRepeater());
      parser.AddParsedSubObject(ResourceLiteral(83876, 275));
      return form;
    }

    /// <summary>
    /// Sets the theme here because a page's theme can only be assigned up to PreInit;
    /// InitializeCulture runs before any Build method, so every resource lookup below uses the
    /// request's culture.
    /// </summary>
    private void BuildControlTree(modules_applications_nonsitebuilder_mobile_managemobileapplications_aspx page)
    {
      page.Theme = "SiteBuilder";
      InitializeCulture();
      IParserAccessor parser = page;
      parser.AddParsedSubObject(new LiteralControl("\r\n\r\n<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">\r\n\r\n<html xmlns=\"http://www.w3.org/1999/xhtml\" >\r\n"));
      parser.AddParsedSubObject(BuildHead());
      parser.AddParsedSubObject(new LiteralControl("\r\n<body>\r\n    "));
      parser.AddParsedSubObject(BuildForm());
      parser.AddParsedSubObject(new LiteralControl("\r\n</body>\r\n</html>\r\n"));
    }

    /// <summary>
    /// The base call comes first, then the control tree is built, then file dependencies are added;
    /// the tree must exist before the page lifecycle continues.
    /// </summary>
    protected override void FrameworkInitialize()
    {
      base.FrameworkInitialize();
      // The page's string resource is lost (see ResourceLiteral), so there is no pointer to set.
      BuildControlTree(this);
      AddWrappedFileDependencies(fileDependencies);
      // Turns on request validation, so later reads of form, query string or cookie values are
      // checked for dangerous markup.
      Request.ValidateInput();
    }

    /// <summary>
    /// Returns a fixed number for this page type, which the page framework uses to tell page types
    /// apart; changing it changes the value the framework derives from it.
    /// </summary>
    public override int GetTypeHashCode()
    {
      return 1872946370;
    }

    /// <summary>
    /// Delegates to the base Page, which runs the full page lifecycle for the request.
    /// </summary>
    public override void ProcessRequest(HttpContext context)
    {
      base.ProcessRequest(context);
    }
  }
}
