/*
 * Holds one pending configuration edit as a ConfigurationItem and defines the code-behind of the
 * security settings wizard control. A ConfigurationItem records a config file path, an XPath, a
 * tag name, a value, a sender and a wizard page. UpdateXmlValueOnServer hands all of these to the
 * owning SecuritySettingsWizard through EnqueueSetConfigTask. During pre-render, the wizard
 * control publishes the client IDs of its inputs and labels to client script and then calls
 * SetPageProperties on the SecuritySettings wizard.
 */
using System;
using ESRI.ArcGIS.ADF.Manager.Framework;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Connection;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
using System.Web.UI.WebControls;
using System.Web.UI;
using ESRI.ArcGIS.ADF.Schema;
using System.Security.Principal;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Web.Security;
using ESRI.ArcGIS.ADF.Connection.AGS;

/// <summary>
/// _sw has no property, so the wizard passed to the constructor is the one every
/// UpdateXmlValueOnServer call uses.
/// </summary>
public class ConfigurationItem
{
    private string _configFilePath;
    private string _xpath;
    private string _tagName;
    private string _value;
    private string _sender;
    private WizardPage _page;
    private SecuritySettingsWizard _sw;

    public String XPath
    {
        get { return _xpath; }
        set { _xpath = value; }
    }

    public String TagName
    {
        get { return _tagName; }
        set { _tagName = value; }
    }

    public String Value
    {
        get { return _value; }
        set { _value = value; } 
    }

    public String ConfigFilePath
    {
        get { return _configFilePath; }
        set { _configFilePath = value; }
    }

    public String Sender
    {
        get { return _sender; }
        set { _sender = value; }
    }

    public WizardPage Page
    {
        get { return _page; }
        set { _page = value; }
    }

    public ConfigurationItem(String namespaceString,
                             String xpathFormat,
                             String tagName,
                             String value,
                             String sender,
                             SecuritySettingsWizard sw,
                             WizardPage page)
    {
        // The first constructor argument, namespaceString, is stored as the config file path.
        _configFilePath = namespaceString;

        _xpath = xpathFormat;

        _tagName = tagName;

        _value = value;

        _sender = sender;

        _page = page;

        _sw = sw;
    }

    public override int GetHashCode()
    {
        // XORs the hashes of XPath, TagName and Value only; file path, sender and page are
        // ignored, and a null in any of the three throws. Equal strings cancel each other, so if
        // XPath equals Value the result is just the TagName hash.
        return _xpath.GetHashCode() ^ _tagName.GetHashCode() ^ _value.GetHashCode();
    }

    public void UpdateXmlValueOnServer()
    {
        // Does not write the value itself; it passes the stored fields to the wizard's
        // EnqueueSetConfigTask in constructor order, leaving out only the wizard.
        _sw.EnqueueSetConfigTask(_configFilePath, _xpath, _tagName, _value, _sender, _page);
    }
}

public partial class modules_security_wizard_securitysettingswizard_ascx : NAMUserControl, IWizardPage
{
    public System.Web.UI.WebControls.WebControl Next
    {
        get
        {
            return NextStep;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        // Runs on normal requests and async postbacks but skips plain callbacks. The format string
        // defines sixteen global variables whose placeholders {0} to {15} match the arguments by
        // position, so a new control ID needs both a placeholder and an argument in the same slot.
        // The password and userName controls are looked up inside databaseStorePage and cast to
        // TextBox.
        if (!Page.IsCallback || ScriptManager.GetCurrent(Page).IsInAsyncPostBack)
        {
            // initialize the client ID of all the controls that are to be used in the client script
            string clientScriptControlIDs = string.Format("txtValidatedMessageClientID = '{0}';" +
                                                          "configErrorDivClientID = '{1}';" +
                                                          "txtStoreLocationClientID = '{2}';"+
                                                          "txtPasswordClientID = '{3}';"+
                                                          "txtYesClientID = '{4}';"+
                                                          "txtNoClientID = '{5}';"+
                                                          "txtSetConfigClientID = '{6}';"+
                                                          "txtSomethingWentWrongClientID = '{7}';"+
                                                          "txtUserNameClientID = '{8}';"+
                                                          "txtLocationLabelClientID = '{9}';"+
                                                          "txtPasswordLabelClientID = '{10}';"+
                                                          "txtUsernameOrPasswordRequiredClientID = '{11}';" +
                                                          "txtLocationClientID = '{12}';" +
                                                          "txtConnectionStringClientID='{13}';" +
                                                          "txtUserNameLabelClientID = '{14}';" +
                                                          "txtConnectionProperties ='{15}';",
                validationTextBox.ClientID, 
                configErrorDiv.ClientID, 
                storeLocationTextbox.ClientID,
                ((TextBox)databaseStorePage.FindControl("password")).ClientID,
                getLbl("yesHtml").ClientID,
                getLbl("noHtml").ClientID,
                getLbl("setConfigHtml").ClientID,
                getLbl("somethingWentWrong").ClientID,
                ((TextBox)databaseStorePage.FindControl("userName")).ClientID,
                getLbl("locationLabel").ClientID,
                getLbl("passwordLabel").ClientID,
                getLbl("usernameOrPasswordRequired").ClientID,
                _lblLocation.ClientID,
                _connectionStringHidden.ClientID,
                getLbl("userNameLabel").ClientID, _connectionProperties.ClientID);

            // The "ClientIDs" key is paired with this control's type, so other controls using the
            // same key register their own blocks.
            ScriptManager.RegisterStartupScript(Page, GetType(), "ClientIDs", clientScriptControlIDs, true);
            SecuritySettingsWizard sw = (SecuritySettingsWizard)Wizard1.FindControl("SecuritySettings");
            // SetPageProperties runs only on the requests that get the script, and only after the
            // IDs are registered.
            sw.SetPageProperties();
        }    
    }
}
