/*
 * Handles a settings dialog that collects an account user name and password, obtains or renews a
 * VEToken for a map service, and stores that token in two places: the per-service wizard config
 * file and the service's XML configuration on the server. Pending wizard state passes between
 * requests through the Application collection. Its key is the cleaned server URL followed by the
 * login from the query string, and the slot is cleared once read. btnOK_Click checks the paired
 * credential fields, reads the service name from the data source connection string, confirms the
 * credentials through UpdateVEToken, then saves the token. GetVEAccountDetails serves a client
 * callback that builds a new token from a response document and stores it the same way. Results
 * reach the browser as script appended to CallBackResults.
 */
using System;
using System.Configuration;
using System.Collections.Specialized;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;

using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.ADF.Web.Server;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.DataSources.Events;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
using ESRI.ArcGIS.ADF.Connection;

public partial class Modules_Services_Settings : ESRI.ArcGIS.ADF.Web.UI.WebControls.BasePage
{
    /// <summary>
    /// Discards the data source being edited before the client closes the modal popup, so nothing
    /// entered in this dialog is saved.
    /// </summary>
    protected void btnCancel_Click(object sender, EventArgs e)
    {
        RemoveEditDataSource(_serviceDataSource);
        base.CallBackResults.Append("top.ManagerApplication.StopModalPopUp();");
    }

    /// <summary>
    /// Backslashes are doubled before quotes are escaped, so the message fits inside a
    /// single-quoted JavaScript literal. Line breaks become spaces because a raw newline would end
    /// the literal. For example, a'b followed by a newline and c becomes a\'b c.
    /// </summary>
    private void HandleUpdateSettingsError(Exception exception)
    {
        string message = exception.Message.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", " ").Replace("\n", " ");
        base.CallBackResults.Append("HandleUpdateSettingsError('" + message + "');");
    }

    /// <summary>
    /// Looks for wizard state under the same Application key used by GetVEAccountDetails and
    /// UpdateVEToken. When state is found, it fills the re-enter prompt, shows the stored account
    /// details and reads any VEToken already in the service XML. When no state is found, it only
    /// queries the server named in the query string.
    /// </summary>
    protected void LoadSvcProperties()
    {
        string userName = this.Request.QueryString[ManagerUtilities.Login];
        string serverUrl = this.Request.QueryString[ManagerUtilities.ServerUrl];
        // The cleaned server URL plus the login gives each user on each server its own Application
        // slot.
        string keyName = CleanKey(serverUrl) + userName;
        ServiceWizardConfig configInfo = (ServiceWizardConfig)Application[keyName];
        if (configInfo != null)
        {
            // Clearing the slot makes the stored state single-use, so a later request with the
            // same key takes the else branch.
            Application[keyName] = null;
            string listenerInstance;
            if (IsEditing)
            {
                // When editing, the listener is the first semicolon-separated part of the data
                // source connection string. For example, a connection string A;B;C yields A.
                listenerInstance = _serviceDataSource.DataSourceDefinition.ConnectionString.Split(';')[0];
            }
            else
            {
                listenerInstance = serverUrl;
            }
            // Replaces the [machinename], [userval] and [instance] placeholders in the label text
            // with the listener, the login and the instance name held in the wizard state.
            lblReEnterPrompt.Text = lblReEnterPrompt.Text.Replace("[machinename]", listenerInstance).
            Replace("[userval]", userName).Replace("[instance]", configInfo.SignInObject.ServerInstanceName);
            NameValueCollection properties = new NameValueCollection();
            properties.Add(ManagerUtilities.VETokenText, configInfo.VirtualEarthToken);
            // The server's configuration manager is reached through a PortalAdmin SOAP helper
            // built for the listener.
            IPortalAdmin serverObject = (IPortalAdmin)AGSSoapSOAPClient.AGSSoapGetSOAPHelper(listenerInstance, ServerObjectType.PortalAdmin);
            ConfigurationStoreItem[] items = serverObject.ConfigurationManager.GetConfigurationStoreItems(ConfigurationStoreItemType.Service, null, fullname, operation, type);
            if (items.Length > 0)
            {
                // Only the first matching configuration store item is read.
                string serviceConfig = serverObject.ConfigurationManager.GetItemConfiguration(items[0]);
                XmlDocument configXml = new XmlDocument();
                configXml.LoadXml(serviceConfig);
                // The XPath //VEToken matches the first VEToken element at any depth. When there
                // is none, no token value is collected.
                XmlNode propertiesNode = configXml.SelectSingleNode("//VEToken");
                if (propertiesNode != null)
                {
                    XmlNode vetokenNode = (XmlNode)propertiesNode;
                    properties.Add(ManagerUtilities.VETokenText, vetokenNode.InnerText);
                }
            }
            lblVEUserNameDisplay.Text = configInfo.VirtualEarthUserName;
            lblVEPasswordDisplay.Text = configInfo.VirtualEarthPassword;
        }
        else
        {
            NameValueCollection properties = new NameValueCollection();
            // Without wizard state, the server URL from the query string serves directly as the
            // listener.
            IPortalAdmin serverObject = (IPortalAdmin)AGSSoapSOAPClient.AGSSoapGetSOAPHelper(serverUrl, ServerObjectType.PortalAdmin);
            ConfigurationStoreItem[] items = serverObject.ConfigurationManager.GetConfigurationStoreItems(ConfigurationStoreItemType.Service, null, fullname, operation, type);
            if (items.Length > 0)
            {
                string serviceConfig = serverObject.ConfigurationManager.GetItemConfiguration(items[0]);
                XmlDocument configXml = new XmlDocument();
                configXml.LoadXml(serviceConfig);
                XmlNode propertiesNode = configXml.SelectSingleNode("//VEToken");
                if (propertiesNode != null)
                {
                    XmlNode vetokenNode = (XmlNode)propertiesNode;
                    properties.Add(ManagerUtilities.VETokenText, vetokenNode.InnerText);
                }
            }
        }

    }

    /// <summary>
    /// While the password row is visible, user name and password must both be filled or both be
    /// empty. The two checks exclude each other, so at most one message is set. When the row is
    /// hidden, neither check runs.
    /// </summary>
    protected void btnOK_Click(object sender, EventArgs e)
    {
        bool exitEarly = false;
        string message = "";
        if (txtUserName.Text != "" && rowPassword.Visible && txtPassword.Text == "")
        {
            exitEarly = true;
            message = (string)GetGlobalResourceObject("ManagerResources", "VEPasswordValidation");
        }
        if (txtUserName.Text == "" && rowPassword.Visible && txtPassword.Text != "")
        {
            exitEarly = true;
            message = (string)GetGlobalResourceObject("ManagerResources", "VEUserNameValidation");
        }
        if (exitEarly)
        {
            FailureText.Text = message;
        }
        else
        {
            try
            {
                // The data source is loaded on demand, because everything below reads its
                // connection string and connection.
                if (_serviceDataSource == null)
                {
                    LoadEditingDS();
                }
                string connstring = _serviceDataSource.DataSourceDefinition.ConnectionString;
                // The service name is the text between <Name> and </Name>; the 6 is the length of
                // "<Name>". For example, in <Name>Roads</Name> the opening tag is at 0 and the
                // closing tag at 11, so the text starts at 6 with length 11 - 0 - 6 = 5, giving
                // Roads.
                string fullname = connstring.Substring(connstring.Trim().IndexOf("<Name>") + 6,
                connstring.Trim().IndexOf("</Name>") - connstring.Trim().IndexOf("<Name>") - 6);
                // The absolute hash of the service name picks the config file, so the same name
                // always maps to the same file on the same server.
                int serviceHashCode = Math.Abs(GetHashCode(fullname));
                ServiceWizardConfig configInfo;
                // An existing service reads its state from the stored config file. A new service
                // uses the sign-in object held in Session.
                if (IsEditing)
                {
                    //when editing existing service, retrieve the config file
                    configInfo = ManagerUtilities.GetServiceConfigFile((_serviceDataSource.Connection as IAGSConnection).Url, serviceHashCode);
                }
                else
                {
                    //otherwise, retrieve the object parked in session
                    configInfo = (ServiceWizardConfig)Session[ConnectionConstants.CURRENT_SIGNIN_OBJECT_KEY];
                }
                // The token is replaced by the one in the service's config file. It becomes null
                // when that file holds none.
                configInfo.VirtualEarthToken = GetServicesVEToken((IAGSConnection)_serviceDataSource.Connection, fullname);
                //Create a config file with the mxd path and mxd name in it
                string listenerInstance;
                // The listener is chosen the same way as in LoadSvcProperties, except that a new
                // service takes the server name from the connection.
                if (IsEditing)
                {
                    listenerInstance = _serviceDataSource.DataSourceDefinition.ConnectionString.Split(';')[0];
                }
                else
                {
                    listenerInstance = (_serviceDataSource.Connection as IAGSConnection).Server;
                }
                // Credentials are sent only when a user name was entered. If UpdateVEToken throws,
                // control jumps to the catch block and neither the config file nor the service XML
                // is written.
                if (txtUserName.Text != "")
                {
                    UpdateVEToken(listenerInstance, configInfo.VirtualEarthToken, txtUserName.Text, txtPassword.Text, IsEditing);
                    configInfo.VirtualEarthUserName = txtUserName.Text;
                    configInfo.VirtualEarthPassword = txtPassword.Text;
                }
                // The config file is written only after any credential check has passed, so it
                // holds the user name and password that were just accepted.
                ManagerUtilities.CreateServiceConfigFile(configInfo,
                (_serviceDataSource.Connection as IAGSConnection).Url, serviceHashCode);
                //save VEToken to the service configuration
                NameValueCollection properties = new NameValueCollection();
                properties.Add(ManagerUtilities.VETokenText, configInfo.VirtualEarthToken);
                IPortalAdmin serverObject = (IPortalAdmin)AGSSoapSOAPClient.AGSSoapGetSOAPHelper(listenerInstance, ServerObjectType.PortalAdmin);
                ConfigurationStoreItem[] items = serverObject.ConfigurationManager.GetConfigurationStoreItems(ConfigurationStoreItemType.Service, null, fullname, operation, type);
                if (items.Length > 0)
                {
                    string serviceConfig = serverObject.ConfigurationManager.GetItemConfiguration(items[0]);
                    XmlDocument configXml = new XmlDocument();
                    configXml.LoadXml(serviceConfig);
                    // An existing VEToken element is overwritten. Otherwise a new element is
                    // appended under the first Props element.
                    XmlNode propertiesNode = configXml.SelectSingleNode("//VEToken");
                    if (propertiesNode != null)
                    {
                        XmlNode vetokenNode = (XmlNode)propertiesNode;
                        vetokenNode.InnerText = configInfo.VirtualEarthToken;
                    }
                    else
                    {
                        XmlNode vetokenNode = configXml.CreateNode(XmlNodeType.Element, "VEToken", "");
                        vetokenNode.InnerText = configInfo.VirtualEarthToken;
                        XmlNode propsNode = configXml.SelectSingleNode("//Props");
                        propsNode.AppendChild(vetokenNode);
                    }
                    // A new store item is built from the first match's name, type and physical
                    // path, and the updated XML is written back through it.
                    ConfigurationStoreItem item = new ConfigurationStoreItem(items[0].Name, items[0].Itemtype, items[0].PhysicalPath, operation, type, fullname);
                    serverObject.ConfigurationManager.SetItemConfiguration(item, configXml.OuterXml, false);
                }
                // The data source is removed and the popup closed only after every step has
                // succeeded. On failure the dialog stays open with FailureText set.
                RemoveEditDataSource(_serviceDataSource);
                base.CallBackResults.Append("top.ManagerApplication.StopModalPopUp();");
            }

            catch (Exception ex)
            {
                // Any failure in the save path produces the same message to the user, while the
                // log receives the exception message and stack trace.
                exitEarly = true;
                message = "Service Settings were not set. Service Settings are only available when services are started.  Before changing settings, ensure the service is started.  ";
                FailureText.Text = message;
                LogMessage(MessageType.Error, "Service settings not set - service possibly not running. " + ex.Message + "---" + ex.StackTrace);
            }
        }
    }
	
	/// <summary>
	/// Pulls the service name out of the data source connection string, using the same &lt;Name&gt;
	/// extraction as btnOK_Click, and hands it to the name-based overload. It returns null when
	/// either argument is null.
	/// </summary>
	private string GetServicesVEToken(IAGSConnection connection, ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer.MapServiceDataSource serviceDataSource)
    {
        if (connection != null && serviceDataSource != null)
        {
            string connstring = serviceDataSource.DataSourceDefinition.ConnectionString;
            string fullname = connstring.Substring(connstring.Trim().IndexOf("<Name>") + 6,
            connstring.Trim().IndexOf("</Name>") - connstring.Trim().IndexOf("<Name>") - 6);
            return GetServicesVEToken(connection, fullname);
        }
        return null;
    }

    /// <summary>
    /// Returns the token stored in the service's config file. The result is null when the
    /// connection is null, the name is empty or the file holds no token.
    /// </summary>
    private string GetServicesVEToken(IAGSConnection connection, string fullname)
    {
        if (connection != null && fullname.Length > 0)
        {
            int serviceHashCode = Math.Abs(GetHashCode(fullname));
            ServiceWizardConfig configFile = ManagerUtilities.GetServiceConfigFile(connection.Url, serviceHashCode);
            if (configFile.VirtualEarthToken != null)
            {
                return configFile.VirtualEarthToken;
            }
        }
        return null;
    }

    /// <summary>
    /// Empties the user name and shows the password row. A visible row turns on the paired-field
    /// checks in btnOK_Click.
    /// </summary>
    protected void btnChange_Click(object sender, EventArgs e)
    {
        txtUserName.Text = "";
        btnChange.Visible = false;
        rowPassword.Visible = true;
        FailureText.Text = "";
    }

    /// <summary>
    /// The callback value is parsed as a query string, for example uname=a&amp;password=b, and its
    /// two fields supply the account credentials.
    /// </summary>
    public void GetVEAccountDetails(object sender, CallbackButtonClickEventArgs e)
    {
        NameValueCollection nvc = HttpUtility.ParseQueryString(e.Value);
        string username = nvc["uname"];
        string password = nvc["password"];

        string listenerInstance;
        string keyName;
        string userName = this.Request.QueryString[ManagerUtilities.Login];
        string serverUrl = this.Request.QueryString[ManagerUtilities.ServerUrl];
        keyName = CleanKey(serverUrl) + userName;
        ServiceWizardConfig configInfo = (ServiceWizardConfig)Application[keyName];
        if (configInfo != null)
        {
            // The slot is cleared while the token is built; the catch block puts the state back so
            // the user can try again.
            Application[keyName] = null;
            if (IsEditing)
            {
                listenerInstance = _serviceDataSource.DataSourceDefinition.ConnectionString.Split(';')[0];
            }
            else
            {
                listenerInstance = serverUrl;
            }

            // A new token is valid for 30 minutes, and that end time is written into the stored
            // token text.
            int vetokenDurationInMins = 30;
            XmlDocument responseDoc;
            try
            {
                responseDoc = GetVEToken(configInfo.ServerManagerAdminUrl, username, password);
                            //call VEToken with username+password+(ip address of machine running ArcGIS Server)
                            //save returned VEToken to rest admin
                  

                    XmlNodeList tokenNodes = responseDoc.GetElementsByTagName("Type");
                    // A response without a Type element throws. The catch block then reports the
                    // resource message to the client.
                    if (tokenNodes.Count < 1)
                    {
                        throw new Exception((string)GetGlobalResourceObject("ManagerResources", "VENoTokenType"));
                    }
                    XmlNode tokenNode = tokenNodes[0];
                    if (tokenNode != null)
                    {
                        configInfo.VirtualEarthToken = tokenNode.InnerText;
                    }
                    tokenNodes = responseDoc.GetElementsByTagName("Secret");
                    // A response without a Secret element is handled in the same way.
                    if (tokenNodes.Count < 1)
                    {
                        throw new Exception((string)GetGlobalResourceObject("ManagerResources", "VENoTokenSecret"));
                    }
                    tokenNode = tokenNodes[0];
                    if (tokenNode != null)
                    {
                        configInfo.VirtualEarthToken = configInfo.VirtualEarthToken + " " + tokenNode.InnerText;
                    }
                    // The stored token takes the form Type, Secret and end time separated by
                    // spaces. For example, Type T, Secret S and a local time of 10:00 give T S
                    // followed by 10:30 on the same date. The time text follows the server's
                    // current culture.
                    configInfo.VirtualEarthToken = configInfo.VirtualEarthToken + " " + DateTime.Now.AddMinutes(vetokenDurationInMins);
                    ESRI.ArcGIS.ADF.Connection.AGS.AGSServerConnection connection =
                        new ESRI.ArcGIS.ADF.Connection.AGS.AGSServerConnection(listenerInstance, null);
                    // The PortalAdmin endpoint is the connection URL followed by /arcgis/services.
                    IPortalAdmin serverObject = (IPortalAdmin)AGSSoapSOAPClient.AGSSoapGetSOAPHelper((connection.Url + "/arcgis" + "/services"), ESRI.ArcGIS.ADF.Connection.AGS.ServerObjectType.PortalAdmin);
                    ConfigurationStoreItem[] items = serverObject.ConfigurationManager.GetConfigurationStoreItems(ConfigurationStoreItemType.Service, null, fullname, operation, type);
                    if (items.Length > 0)
                    {
                        string serviceConfig = serverObject.ConfigurationManager.GetItemConfiguration(items[0]);
                        XmlDocument configXml = new XmlDocument();
                        configXml.LoadXml(serviceConfig);
                        XmlNode propertiesNode = configXml.SelectSingleNode("//VEToken");
                        // As in btnOK_Click, an existing VEToken element is overwritten; otherwise
                        // one is appended under Props.
                        if (propertiesNode != null)
                        {
                            XmlNode vetokenNode = (XmlNode)propertiesNode;
                            vetokenNode.InnerText = configInfo.VirtualEarthToken;
                        }
                        else
                        {
                            XmlNode vetokenNode = configXml.CreateNode(XmlNodeType.Element, "VEToken", "");
                            vetokenNode.InnerText = configInfo.VirtualEarthToken;
                            XmlNode propsNode = configXml.SelectSingleNode("//Props");
                            propsNode.AppendChild(vetokenNode);
                        }
                        ConfigurationStoreItem item = new ConfigurationStoreItem(items[0].Name, items[0].Itemtype, items[0].PhysicalPath, operation, type, fullname);
                        serverObject.ConfigurationManager.SetItemConfiguration(item, configXml.OuterXml, false);
                    }
                    //Send Message to Pop
                    base.CallBackResults.Append("updateVEToken();");
                    // On success the method returns early, so the Application slot stays cleared.
                    return;
            }
            catch (Exception ex)
            {
                // On failure the wizard state is restored, so a retry finds it under the same key.
                Application[keyName] = configInfo;
                string errorMessage = ex.Message.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", " ").Replace("\n", " ");
                // Closes the popup, runs completeProcess and shows the escaped error message,
                // using the same escaping as HandleUpdateSettingsError.
                base.CallBackResults.Append("ManagerApplication.StopModalPopUp();completeProcess(); showResults('" + errorMessage + "');");
            }
        }
    }

    /// <summary>
    /// Throws unless the token, user name and password are all non-null and wizard state exists for
    /// the current user and server. The credentials are sent with the token to
    /// ManagerUtilities.UpdateVEToken. On a success status, the updated state goes back into
    /// Application under the same key.
    /// </summary>
    public void UpdateVEToken(string listenerInstance, string veToken, string username, string password, bool isEditing)
    {
        if (veToken != null && username != null && password != null)
        {
            string userName = this.Request.QueryString[ManagerUtilities.Login];
            string serverUrl = this.Request.QueryString[ManagerUtilities.ServerUrl];
            string keyName = CleanKey(serverUrl) + userName;
            ServiceWizardConfig configInfo = (ServiceWizardConfig)Application[keyName];
            if (configInfo != null)
            {
                configInfo.VirtualEarthToken = veToken;
                configInfo.VirtualEarthUserName = username;
                configInfo.VirtualEarthPassword = password;
            //call updateVEToken requires: username, password & VEToken
                XmlDocument responseDoc = ManagerUtilities.UpdateVEToken(configInfo.ServerManagerAdminUrl, username, password, veToken, isEditing);

                // Only the first Status element of the response is checked.
                XmlNodeList signInNodeList = responseDoc.GetElementsByTagName("Status");
                XmlNode signInNode = signInNodeList[0];
                // Only the response text is lowercased, so the match works only while
                // ManagerUtilities.SUCCESS is itself lowercase.
                if (signInNode.InnerText.ToLower() == ManagerUtilities.SUCCESS)
                {
                }
                else
                {
                    // Any other status throws, and the caller's catch block turns that into its
                    // own failure message.
                    String msg = "Invalid Email and/or Password";
                    throw new Exception(msg);
                }
                // The state is filled again after the status check, so the values stored in
                // Application are the ones the server accepted.
                configInfo.VirtualEarthToken = veToken;
                configInfo.VirtualEarthUserName = username;
                configInfo.VirtualEarthPassword = password;
                Application.Add(keyName, configInfo);
            }
            else
            {
                // Throws when no wizard state is stored under the key, so callers never save
                // credentials that were not checked.
                throw new Exception("Virtual Earth token could not be updated.");
            }
        }
        else
        {
            throw new Exception("Virtual Earth token could not be updated.");
        }
    }

    protected void GetToken(AGSServerConnection connection)
    {
    }



}
