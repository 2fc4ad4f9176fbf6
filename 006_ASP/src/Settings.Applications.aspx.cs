/*
 * Shows and saves the site-wide defaults for new web applications: host name, port, HTTP scheme,
 * internet host name and active template. Page_Load fills the controls only on the first GET,
 * reading the configuration inside an impersonation scope, and redirects to an
 * insufficient-privileges page if access is denied. The visible Save button only runs client
 * script. The hidden btnOkActual is the button wired to btnOK_Click, and the host-name warning
 * dialog's OK script clicks it. btnOK_Click writes the settings, then the active template, and
 * then redirects to the application list; btnCancel_Click redirects without writing anything.
 */
using System; 
using System.Web.Security; 
using System.Web.UI;  
using System.Web.UI.WebControls;  
using System.Web.UI.WebControls.WebParts;  
using System.Web.UI.HtmlControls;   
using ESRI.ArcGIS.ADF.ApplicationBuilder.Configuration;  

public class Modules_Applications_Settings : ESRI.ArcGIS.ADF.Manager.Framework.ManagerWebPage, System.Web.SessionState.IRequiresSessionState 
{
    /// <summary>
    /// The designer build methods assign these fields before Page_Load runs, so each name must
    /// match the control ID set there.
    /// </summary>
    protected System.Web.UI.ScriptManager ScriptManager1;
    protected System.Web.UI.WebControls.Button btnLaunchHostNameWarningDialog;
    protected System.Web.UI.WebControls.Label Label1;
    protected System.Web.UI.WebControls.Label Label2;
    protected System.Web.UI.WebControls.Button btnWarningOk;
    protected System.Web.UI.WebControls.Button btnWarningCancel;
    protected System.Web.UI.WebControls.Panel HostNameWarningDialogPanel;
    protected AjaxControlToolkit.ModalPopupExtender LaunchHostNameWarningPanel;
    protected System.Web.UI.WebControls.Label lblInstruction;
    protected System.Web.UI.WebControls.Literal hostPrompt;
    protected System.Web.UI.WebControls.TextBox txtHostName;
    protected System.Web.UI.WebControls.Literal Literal1;
    protected System.Web.UI.WebControls.TextBox txtPortNum;
    protected System.Web.UI.WebControls.Literal Literal3;
    protected System.Web.UI.WebControls.DropDownList httpScheme;
    protected System.Web.UI.WebControls.TextBox txtInternetHostName;
    protected System.Web.UI.WebControls.Literal lblTemplateLanguage;
    protected System.Web.UI.WebControls.DropDownList lstAvailableTemplates;
    protected System.Web.UI.WebControls.Button btnOK;
    protected System.Web.UI.WebControls.Button btnOkActual;
    protected System.Web.UI.WebControls.Button btnCancel;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// A direct cast, so it throws InvalidCastException if Context.Profile is not a DefaultProfile.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get 
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }
       
    protected void Page_Load(object sender, EventArgs e)
    {
       // Nothing to load on a postback.
       if (Page.IsPostBack || ScriptManager1.IsInAsyncPostBack)
       {
          // Returning early keeps the values posted back by the user; reloading from configuration
          // here would overwrite their edits before btnOK_Click reads them.
          return;
       }

       try
       {
          using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation())
          {
             // Impersonation lasts until the using block disposes it, so every configuration read
             // below runs under it.
             impersonation.Impersonate();

             ApplicationBuilderSettings appBuilderSettings = ApplicationBuilderConfiguration.ApplicationBuilderSettings;

             // Set the host name; if none is configured, present the machine name instead.
             string hostName = appBuilderSettings.DefaultHost;
             if (string.IsNullOrEmpty(hostName))
             {
                hostName = System.Environment.MachineName;
             }
             // Lower-cased for display, so a machine name of "WEBSRV" is shown and later saved as
             // "websrv".
             hostName = hostName.ToLower();
             this.txtHostName.Text = hostName;

             // Set the port number to the default port number of the machine configuration file.
             int intDefaultPort = appBuilderSettings.DefaultPort;
             // Shown as plain decimal text; 8080 becomes "8080", and btnOK_Click parses it back.
             this.txtPortNum.Text = Convert.ToString(intDefaultPort);

             // Populate the new setting for defaulting http scheme.
             if (!string.IsNullOrEmpty(appBuilderSettings.DefaultHttpScheme))
             {
                 this.httpScheme.SelectedValue = appBuilderSettings.DefaultHttpScheme;
             }

             string internetHostName = appBuilderSettings.DefaultInternetHost;
             if (string.IsNullOrEmpty(internetHostName))
             {
                 internetHostName = System.Environment.MachineName;
             }
             internetHostName = internetHostName.ToLower();
             this.txtInternetHostName.Text = internetHostName;

             // Display all available templates 
             TemplateConfiguration templateConfiguration = TemplateConfiguration.GetTemplateConfiguration();

             // Name is both the text and the value, so selecting by text below and reading
             // SelectedItem.Text on save refer to the same template name.
             this.lstAvailableTemplates.DataSource = templateConfiguration.Templates;
             this.lstAvailableTemplates.DataTextField = ("Name");
             this.lstAvailableTemplates.DataValueField = ("Name");
             this.lstAvailableTemplates.DataBind();

            // Select the current active one.
            string currentlyActiveTemplate = templateConfiguration.ActiveTemplateName ;
            Utility.SelectDropDownListItemByText(this.lstAvailableTemplates, currentlyActiveTemplate);
          
            // Use the template prompt when custom templates are allowed
            if (AppSettings.AllowCustomTemplates)
            {
                // Replaces the LanguagePrompt text that the designer set on this literal.
                this.lblTemplateLanguage.Text = Resources.ManagerResources.TemplatePrompt;
            }
         }
       }
       catch (UnauthorizedAccessException)
       {
          // If we can't load the settings, most likely they don't have permission to the Web Applications folder of
          // the Web Site Portal. Direct them to a friendly UI explaining the situation.
          this.Response.Redirect(@"~/InsufficientPrivileges.aspx?resource=ManagerResources&msgid=UnableToChangeSettings");
       }
}

/// <summary>
/// Handles only the hidden btnOkActual. It runs after the user confirms the host-name warning
/// dialog, not when the visible Save button is clicked.
/// </summary>
protected void btnOK_Click(object sender, EventArgs e)
{
   using (WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation())
   {
      impersonation.Impersonate();

      ApplicationBuilderSettings appBuilderSettings = ApplicationBuilderConfiguration.ApplicationBuilderSettings;

      appBuilderSettings.DefaultHost = this.txtHostName.Text;
      appBuilderSettings.DefaultHttpScheme = this.httpScheme.SelectedValue;
      appBuilderSettings.DefaultInternetHost = this.txtInternetHostName.Text;
      int port = 80;
      // TryParse leaves port at 0 on failure, so the fallback restores 80; "abc" saves 80, while
      // "8080" saves 8080.
      if (!int.TryParse(this.txtPortNum.Text, out port))
      {
         port = 80;
      }
      appBuilderSettings.DefaultPort = port;
      // Settings are saved before the template is looked up, so they stay saved even if the
      // template lookup or save below throws.
      ApplicationBuilderConfiguration.SaveApplicationBuilderSettings(appBuilderSettings);
               
      // Get the selected template from the list of available templates
      string selectedTemplateName =  this.lstAvailableTemplates.SelectedItem.Text;
      TemplateConfiguration templateConfiguration = TemplateConfiguration.GetTemplateConfiguration();
      // Looked up by the selected item's text, which Page_Load bound from each template's Name.
      Template template = TemplateConfiguration.GetTemplateByName(selectedTemplateName);
                
      // Make it the active template and save it
      templateConfiguration.ActiveTemplateName = template.Name;
      // The redirect below happens only after both saves return; an exception leaves the user on
      // this page.
      TemplateConfiguration.SaveTemplateConfiguration(templateConfiguration);
   }

   // Go back to the manage applications page
   this.Response.Redirect(@"~/Modules/Applications/ManageWebApplications.aspx");
}
        
/// <summary>
/// Discards any edits: nothing is read from the form or written to configuration.
/// </summary>
protected void btnCancel_Click(object sender, EventArgs e)
{
   this.Response.Redirect(@"~/Modules/Applications/ManageWebApplications.aspx"); 
}
}
