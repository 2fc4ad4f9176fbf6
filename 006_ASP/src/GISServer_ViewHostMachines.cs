/*
 * Manages the host machines of a GIS server from one page. Machines are listed 20 per page and can
 * be added, edited and deleted, and an image server host can be registered or unregistered. On the
 * first request the page fills the capacity list and pushes localized strings, plus any registered
 * image server, into the client-side HostMachinesUIManager object. Later actions arrive as
 * CallbackButton callbacks, and each handler answers with JavaScript or HTML callback results. The
 * handlers and Page_PreRender rely on the two manager fields that Page_Load assigns on every
 * request.
 */
using System;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ESRI.ArcGIS.ADF.Web;
using System.Collections.Generic;
using ESRI.ArcGIS.ADF.Manager;
using System.Web.SessionState;
using System.IO;
using System.Web.Script.Serialization;
using ESRI.ArcGIS.ADF.Manager.Framework;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

public partial class GISServer_ViewHostMachines : ManagerWebPage, IRequiresSessionState
{
    /// <summary>
    /// Both managers stay null until Page_Load runs, and are fetched again on each request,
    /// postbacks included.
    /// </summary>
    private IHostMachinesManager machinesManager = null;
    private IImageServerManager imgServerManager = null;
    /// <summary>
    /// Page size used both to slice the machine array and to compute the page count sent to the
    /// header and footer templates.
    /// </summary>
    private const int pageSize = 20;

    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {        
        //Get reference to host machines manager and image server manager
        this.machinesManager = ServerManagerFactory.GetHostMachinesManager();
        imgServerManager = ServerManagerFactory.GetImageServerManager();

        // Callback requests are postbacks, so the drop-down, the strings and the click wiring are
        // only set up on the first request.
        if (!IsPostBack)
        {
            //Popup capacity drop down for first time
            this.LoadCapacityDropDown();

            //Inject strings and startup scripts
            string script = @"
                        HostMachinesUIManager.UnlimitedCapacityString = '{0}';   
                        HostMachinesUIManager.ConfirmDeleteMessage = '{1}';  
                        HostMachinesUIManager.AddNewHostMessage = '{2}';
                        HostMachinesUIManager.EditHostMessage = '{3}';
                                                ";
            // Placeholders {0} to {3} are filled in order with the four resource strings, each
            // placed inside single quotes in the script.
            script = String.Format(script, Resources.ManagerResources.Unlimited,
                Resources.ManagerResources.HostMachinesDeleteQuestion, Resources.ManagerResources.AddHostMachine,
                Resources.ManagerResources.EditHostDetailsHeader);
            // With addScriptTags true the text is wrapped in a script element that runs after the
            // page markup, and the "PageJavascript" key keeps it from being registered twice for
            // this type.
            Page.ClientScript.RegisterStartupScript(this.GetType(), "PageJavascript", script, true);

            //wire up on click events
            this.btnOk.OnClientClick = "HostMachinesUIManager.OnOkClick();return false;";
            // Each client handler returns false, so the buttons never cause a normal postback and
            // the client script drives the operation instead.
            this.cmdDeleteMachines.OnClientClick = "HostMachinesUIManager.DeleteSelectedMachines();return false;";
        }
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            //Inject JS that'll display strings based on locale
            string script = string.Format(@"
                                                    HostMachinesUIManager.RegisterImageServerMsg = '{0}';
                                                    HostMachinesUIManager.UnRegisterImageServerMsg = '{1}';
                                                    HostMachinesUIManager.ConfirmUnRegisterMsg = '{2}';", Resources.ManagerResources.RegisterImageServer,
                                                                Resources.ManagerResources.UnRegisterImageServer, Resources.ManagerResources.ConfirmUnregister);
            // Uses ScriptManager rather than ClientScript, under the key "strings", to register
            // the image server message strings.
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "strings", script, true);

            //Initialize the image server
            IImageServerHost host = this.imgServerManager.GetRegisteredImageServerHostDetails();
            // A null host means no image server is registered, so no registration script is
            // emitted and the client flag is left unset.
            if (host != null)
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                // The host details are serialized to a JSON object literal and assigned directly
                // as HostMachinesUIManager.ImageServer.
                string hostObject = serializer.Serialize(host);                
                string registerScript = string.Format(@"
                                    HostMachinesUIManager.ImageServer = {0};
                                    HostMachinesUIManager.IsImageServerHostRegistered = true;                                                                      
                                    ", hostObject);
                ClientScript.RegisterClientScriptBlock(this.GetType(), 
                                        "RegisterImgServer", registerScript, true);
            }
        }
    }
    protected void SwitchPageNumber(object sender, EventArgs args)
    {
        CallbackButton btn = sender as CallbackButton;
        // The client sends a 0-based page index; a missing value converts to 0, and non-numeric
        // text throws.
        int pageNum = Convert.ToInt32(btn.CallbackArguments["pageNum"]); //0 based index
        btn.CallbackResults.CopyFrom(this.RefreshHostsList(pageNum));
    }

    protected void UpdateHostDetails(object sender, EventArgs args)
    {
        //Convert the name, capacity and description to a host
        CallbackButton btn = sender as CallbackButton;
        string name = btn.CallbackArguments["name"];
        string capacityString = btn.CallbackArguments["capacity"];
        string description = btn.CallbackArguments["description"];
        int pageNum = Convert.ToInt32(btn.CallbackArguments["pageNum"]);
        bool isAdd = Convert.ToBoolean(btn.CallbackArguments["isAdd"]);        
        // Capacity is parsed before the name is validated, so non-numeric text throws here even
        // when the name is empty; the "Unlimited" option carries the value -1.
        int capacity = Convert.ToInt32(capacityString);

        //Validate hostname before sending the name to the host machines manager  
        if (string.IsNullOrEmpty(name))
        {
            btn.CallbackResults.Add(this.GetHostMachineUpdateError(Resources.ManagerResources.HostRequired));
            return;
        }
        // The name "localhost", in any case, is refused only when a machine with the SOM host's
        // name is already listed; otherwise it is passed to the manager like any other name.
        if (string.Compare(name, "localhost", true) == 0)
        {
            if (isSOMAlreadyInList())
            {
                btn.CallbackResults.Add(this.GetHostMachineUpdateError(Resources.ManagerResources.CannotAddLocalhost));
                return;
            }
        }

        //Process update
        try
        {
            //Add the host machine
            if (isAdd)
            {
                this.machinesManager.AddMachine(name, capacity, description);
            }
            else //Update the host machine
            {
                this.machinesManager.UpdateMachine(name, capacity, description);
            }

            //Refresh the host machine listings
            btn.CallbackResults.CopyFrom(this.RefreshHostsList(pageNum));
            // The success script is appended after the refreshed list and machine data, so the
            // client handler runs once the new page data is in place.
            btn.CallbackResults.Add(CallbackResult.CreateJavaScript("HostMachinesUIManager.OnHostMachineOperationSuccess();"));
        }
        catch (Exception ex)
        {
            // On failure the list is not refreshed; the exception message is escaped and shown
            // through the client failure handler.
            btn.CallbackResults.Add(this.GetHostMachineUpdateError(ex.Message));
        }
    }

    /// <summary>
    /// Compares each listed machine name to the SOM host name case-insensitively; a null machine
    /// array yields false.
    /// </summary>
    private bool isSOMAlreadyInList()
    {
        string somHostSite = ServerManagerFactory.GetSOMServerHost();
        IMachineInfo[] machines = this.machinesManager.GetMachines();
        if (machines != null)
        {
            foreach (IMachineInfo machine in machines)
            {
                if (String.Compare(machine.Name, somHostSite, true) == 0)
                    return true;
            }
        }
        return false;
    }

    protected void DeleteHostMachines(object sender, EventArgs args)
    {
        CallbackButton btn = sender as CallbackButton;
        string hostMachines = btn.CallbackArguments["names"];
        int pageNum = Convert.ToInt32(btn.CallbackArguments["pageNum"]);
        string error = string.Empty;
        // An empty or missing name list adds no callback results at all.
        if (!string.IsNullOrEmpty(hostMachines)) //Delete the host machines
        {
            // Names arrive comma-separated, and empty entries are dropped, so "a,,b," deletes a
            // and b.
            string[] machines = hostMachines.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string machine in machines)
            {
                try
                {
                    this.machinesManager.DeleteMachine(machine);
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                    // Deletion stops at the first failure. Machines deleted before it stay
                    // deleted, but the list is not refreshed and only the error is shown.
                    break;
                }
            }
            if (string.IsNullOrEmpty(error))
            {
                //Refresh the host machine listings
                btn.CallbackResults.CopyFrom(this.RefreshHostsList(pageNum));
                btn.CallbackResults.Add(CallbackResult.CreateJavaScript("HostMachinesUIManager.ClearOperationError();"));
            }
            else
            {
                // The error is escaped because it is placed inside a single-quoted JavaScript
                // string.
                error = Utility.MakeStringJavascriptSafe(error);
                btn.CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("HostMachinesUIManager.ShowOperationError('{0}');", error)));
            }
        }
    }

    protected void ImageServerOperation(object sender, EventArgs args)
    {
        CallbackButton btn = sender as CallbackButton;
        string operation = btn.CallbackArguments["operation"];
        string hostName = btn.CallbackArguments["host"];
        string portString = btn.CallbackArguments["port"];        
        string error = string.Empty;
        string callbackStatement = string.Empty;
        // A missing host name short-circuits both register and unregister with the "host required"
        // message.
        if (string.IsNullOrEmpty(hostName))
        {            
            callbackStatement = string.Format("HostMachinesUIManager.OnImageServerRegistrationFailure('{0}');", 
                                                                        Resources.ManagerResources.HostRequired);
        }
        else
        {
            // Any operation other than "Register" (case-insensitive), including a missing one, is
            // handled as an unregister.
            if (string.Compare(operation, "Register", true) == 0)
            {
                int port = 3982;
                // A failed TryParse sets port to 0, so the default of 3982 has to be restored; for
                // example, "abc" or an empty value gives port 3982.
                if (!int.TryParse(portString, out port))
                    port = 3982;
                if (imgServerManager.RegisterImageServerHost(hostName, port, out error))
                {
                    callbackStatement = "HostMachinesUIManager.OnImageServerRegistrationSuccess();";
                }
                else
                {
                    // A failed registration shows a fixed resource message and does not use the
                    // manager's error text, unlike the unregister branch below.
                    string msg = Resources.ManagerResources.ImageServerRegistrationFailed;
                    msg = Utility.MakeStringJavascriptSafe(msg);
                    callbackStatement = string.Format("HostMachinesUIManager.OnImageServerRegistrationFailure('{0}');", msg);
                }
            }
            else
            {
                if (imgServerManager.UnRegisterImageServerHost(hostName, out error))
                {
                    callbackStatement = "HostMachinesUIManager.OnImageServerUnRegistrationSuccess();";
                }
                else
                {                    
                    error = Utility.MakeStringJavascriptSafe(error);
                    callbackStatement = string.Format("HostMachinesUIManager.OnImageServerUnRegistrationFailure('{0}');", error);           
                }
            }
        }
        // Every branch sets exactly one statement, so each callback returns a single JavaScript
        // result.
        btn.CallbackResults.Add(CallbackResult.CreateJavaScript(callbackStatement));
    }

    /// <summary>
    /// Produces two results for the requested page: the rendered table HTML for the listing panel,
    /// and a script that replaces the client's Machines array.
    /// </summary>
    private CallbackResultCollection RefreshHostsList(int pageNumber)
    {
        CallbackResultCollection collection = new CallbackResultCollection();
        IMachineInfo[] machines = this.machinesManager.GetMachines();
        //If the page being displayed is empty because a machine was deleted, correct the pagination. 
        //If we don't, then the machines will not be shown even if machines exist because the user is at an incorrect page
        pageNumber = Utility.EnsureCorrectPagination(machines.Length, pageSize, pageNumber);
        List<IMachineInfo> pagedMachines = GetPagedListOfMachines(machines, pageSize, pageNumber);
        bool instancesExist = (machines.Length > 0);
        int numInstances = machines.Length;
        // The page count is rounded up: 41 machines give 41/20 = 2 with remainder 1, so 3 pages;
        // 40 give 2 pages and 0 give 0.
        int numPages = numInstances / pageSize;
        if (numInstances % pageSize > 0)
            numPages++;

        //Generate html for "paged" machines       
        Repeater dtlSites = new Repeater();
        // The Repeater is never added to the page; it is bound and rendered to a string only to
        // produce the callback HTML.
        dtlSites.ItemTemplate = new MachineInfoItemTemplate(pagedMachines);
        dtlSites.HeaderTemplate = new MachineInfoHeaderFooterTemplate(instancesExist, pageNumber, numPages, pageSize, numInstances, true);
        dtlSites.FooterTemplate = new MachineInfoHeaderFooterTemplate(instancesExist, pageNumber, numPages, pageSize, numInstances, false);        
        dtlSites.DataSource = pagedMachines;
        dtlSites.DataBind();
        StringWriter sw = new StringWriter();
        HtmlTextWriter htw = new HtmlTextWriter(sw);
        dtlSites.RenderControl(htw);
        // The rendered rows are wrapped in a table with a fixed id and a width of 610px before
        // replacing the panel's inner content.
        string innerHtml = string.Format("<table id=\"tblHostMachinesListingPanel\" cellpadding=\"0\" cellspacing=\"0\" width=\"610px\">{0}</table>", sw.ToString());
        sw.Close();
        
        //Set HTML on callback
        collection.Add(new CallbackResult(this.HostMachinesListingPanel, "innercontent", innerHtml));

        //Generate client data structure
        JavaScriptSerializer serializer = new JavaScriptSerializer();
        // Only the current page's machines are serialized, the same list given to the item
        // template, not the full machine array.
        string machineArray = serializer.Serialize(pagedMachines);
        string machineData = string.Format("HostMachinesUIManager.Machines = {0}", machineArray);
        collection.Add(CallbackResult.CreateJavaScript(machineData)); 
       
        //Return results
        return collection;
    }

    /// <summary>
    /// Returns the slice [pageNum*pageSize, pageNum*pageSize+pageSize), clipped to the array
    /// length. Page 2 with size 20 takes indexes 40 to 59, and a start past the end gives an empty
    /// list.
    /// </summary>
    private List<IMachineInfo> GetPagedListOfMachines(IMachineInfo[] sites, int pageSize, int pageNum)
    {
        List<IMachineInfo> pagedMachines = new List<IMachineInfo>();
        int start = pageNum * pageSize;
        int end = start + pageSize;
        int num = sites.Length;
        for (int i = start; i < end && i < num; i++)
        {
            pagedMachines.Add(sites[i]);
        }
        return pagedMachines;
    }

    private CallbackResult GetHostMachineUpdateError(string message)
    {
        // The message is escaped first because it is embedded in a single-quoted JavaScript
        // argument.
        message = Utility.MakeStringJavascriptSafe(message);
        string script = string.Format("HostMachinesUIManager.OnHostMachineOperationFailure('{0}');", message);
        CallbackResult result = CallbackResult.CreateJavaScript(script);
        return result;
    }

    private void LoadCapacityDropDown()
    {
        // The unlimited entry uses the value -1, and every other entry's value matches its text;
        // UpdateHostDetails later converts the chosen value with Convert.ToInt32.
        this.lstCapacity.Items.Add(new ListItem(Resources.ManagerResources.Unlimited, "-1"));
        this.lstCapacity.Items.Add(new ListItem("25", "25"));
        this.lstCapacity.Items.Add(new ListItem("50", "50"));
        this.lstCapacity.Items.Add(new ListItem("75", "75"));
        this.lstCapacity.Items.Add(new ListItem("100", "100"));
        this.lstCapacity.Items.Add(new ListItem("150", "150"));
        this.lstCapacity.Items.Add(new ListItem("200", "200"));
    }
}
