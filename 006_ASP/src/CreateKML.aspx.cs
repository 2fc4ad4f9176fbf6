/*
 * A wizard page that builds a KML network link from client callback arguments and saves it as a
 * .kmz file in the server's KML folder. On first load it looks up services and shows the wizard
 * only when a KML-capable service exists; otherwise it shows a notice. PreRender passes the wizard
 * buttons' client IDs and a JSON template of an empty link to the client script. FinishWizard
 * parses the submitted link, sets its HRef from the chosen service and draw option, then calls
 * CreateKMLNetworkLink. That method validates the link, confines the target path, checks
 * permissions and writes the file under impersonation; any failure goes back to the browser as a
 * KmlWizard.OnFail call.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ESRI.ArcGIS.ADF.Manager;
using ESRI.ArcGIS.ADF.Manager.Framework;
using System.Security.Permissions;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Manager.Logging;
using ESRI.ArcGIS.Server;
using AjaxControlToolkit;


public partial class Applications_CreateKML : ManagerWebPage
{
    #region Properties
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    protected override String MenuItemId
    {
        get
        {
            return "ManageKMLNetworkLinks";
        }
    }

    protected override String PageTitle
    {
        get
        {
            return Resources.ManagerResources.CreateKMLHeader;
        }
    }
    #endregion

    #region Events
    protected void Page_PreRender(object sender, EventArgs e)
    {
        // The startup script is registered only on full page requests, not during callbacks or
        // async postbacks.
        if(!(Page.IsCallback || ScriptManager.GetCurrent(Page).IsInAsyncPostBack))
        {
            KMLLink JSONLinkTemplate = new KMLLink();
            // Serializing an empty link gives the client script the field layout it fills in and
            // later sends back as the kmllink argument.
            string jsonString = JSONLinkTemplate.ToJSON();
            string startupScript = @"KmlWizard.btnNextClientID = '{0}';
                                           KmlWizard.btnPrevClientID = '{1}';
                                           KmlWizard.btnFinishWizardClientID = '{2}';
                                           KmlWizard.btnFinishClientID = '{3}';
                                           KmlWizard.KmlLinkInfo = {4};                                           
                                           ";
            // Placeholders {0} to {3} take the four button client IDs in order, and {4} takes the
            // raw JSON object.
            startupScript = string.Format(startupScript,btnNext.ClientID,btnPrevious.ClientID,btnFinishWizard.ClientID,btnFinish.ClientID, jsonString);
            ScriptManager.RegisterStartupScript(this, this.GetType(), "ClientIDs", startupScript, true);
        }
    }

    protected void Page_Load(Object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // GetServices must run before HasKmlServices is read, because that flag reflects the
            // lookup.
            ServicesAndLayers.GetServices();

            if (!ServicesAndLayers.HasKmlServices)
            {
                divNoServices.Visible = true;
                wizard.Visible = false;
            }
            else
            {
                divNoServices.Visible = false;
                wizard.Visible = true;
            }
        }
    }

    protected void btnCancel_Click(object sender, EventArgs e)
    {
        Response.Redirect("~/Modules/Applications/NonSiteBuilder/ManageKMLNetworkLinks.aspx");
    }

    protected void FinishWizard(object sender, EventArgs e)
    {
        String strDrawOption = string.Empty;

        //get drawoption
        CallbackButton cbtnSender = sender as CallbackButton;        

        string strLink = cbtnSender.CallbackArguments["kmllink"];
        string strdrawOption = cbtnSender.CallbackArguments["drawoption"];
        string strserviceName = cbtnSender.CallbackArguments["servicename"];

        KMLLink kmlLink = new KMLLink(strLink);

        // The link's URL is built from its external host name plus the selected service and draw
        // option, not taken from the client text.
        kmlLink.HRef = ServicesAndLayers.GetKmlServiceUrl(kmlLink.ExternalHostName,strserviceName,strdrawOption);

        try
        {
            CreateKMLNetworkLink(kmlLink);
        }
        catch (Exception ex)
        {
            // The message is escaped before it goes inside a single-quoted JavaScript literal, so
            // quotes in it cannot end the string early.
            string jsReadySafeString = Utility.MakeStringJavascriptSafe(ex.Message);
            string js = String.Format("KmlWizard.OnFail('{0}');", jsReadySafeString);
            cbtnSender.CallbackResults.Add(new CallbackResult(null, null, "javascript", js));
            return;
        }

        // The redirect is reached only when the file was written; on failure the method has
        // already returned.
        Response.Redirect("~/Modules/Applications/NonSiteBuilder/ManageKMLNetworkLinks.aspx");    
    }   

    private void CreateKMLNetworkLink(KMLLink kmlLink)
    {
        string strStatus = string.Empty;
        // A validation failure becomes an ApplicationException so FinishWizard reports it the same
        // way as write errors.
        if (false == ValidateInputs(kmlLink, out strStatus))
        {
            throw new ApplicationException(strStatus);
            
        }

        String kml = kmlLink.CreateKmlDocument();

        //Get KMZ path info and create full KMZ file path
        string kmlvirtualPath = AGSInstanceUtil.GetKMLVirtualPath();
        string kmlphysicalPath = AGSInstanceUtil.GetKMLPhysicalPath();
        // The link name goes straight into the path, so a name such as "..\x" would resolve
        // outside the folder; the next check rejects that case.
        string kmzfile = kmlphysicalPath + kmlLink.Name + ".kmz";

        if (!IsInsideKmlFolder(kmlphysicalPath, kmzfile))
        {
            String message = string.Format(Resources.ManagerResources.InsufficientPrivilegeToAccess, kmzfile);
            throw new ApplicationException(message);
        }

        try
        {
            // Check to see if unmanaged code is allowed
            SecurityPermission securityPermission = new SecurityPermission(
                    System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode);
            // Demand throws SecurityException when unmanaged code is not granted, and that is
            // turned into a readable message.
            securityPermission.Demand();

        }
        catch (System.Security.SecurityException)
        {
            throw new ApplicationException(Resources.ManagerResources.UnManagedCodePrivilege);
        }

        WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation();

        try
        {
            // Check to see if local write is allowed
            FileIOPermission filePermission = new FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.Write, kmzfile);
            filePermission.Demand();

            impersonation.Impersonate();

            // Open the KMZ
            KmzFile kmz = new KmzFile(kmzfile);

            // Set the KML
            kmz.Kml = kml;

            // Write it to disk
            kmz.WriteFile();
        }
        catch (UnauthorizedAccessException)
        {
            String message = string.Format(Resources.ManagerResources.InsufficientPrivilegeToAccess, kmzfile);
            throw new ApplicationException(message);
        }
        catch (System.Security.SecurityException)
        {
            String message = string.Format(Resources.ManagerResources.InsufficientPrivilegeToAccess, kmzfile);
            throw new ApplicationException(message);
        } 
        finally
        {
            // This runs even if Impersonate was never reached, for example when the file
            // permission demand fails.
            impersonation.UndoImpersonation();
        }
    }

    private static bool IsInsideKmlFolder(string kmlphysicalPath, string kmzfile)
    {
        // GetFullPath resolves ".." segments; with "C:\kml\" the appended "_" makes
        // GetDirectoryName return "C:\kml".
        string folder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(kmlphysicalPath + "_"));
        // The trailing separator stops the prefix test from accepting a sibling such as
        // "C:\kml2\a.kmz".
        if (!folder.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
        {
            folder += System.IO.Path.DirectorySeparatorChar;
        }
        string fullPath = System.IO.Path.GetFullPath(kmzfile);
        return fullPath.StartsWith(folder, StringComparison.OrdinalIgnoreCase);
    }

    private bool ValidateInputs(KMLLink kmlLink , out string status)
    {
        status = string.Empty;

        // Only the name is required, and a null or empty name fails.
        if (string.IsNullOrEmpty(kmlLink.Name))
        {
            status = Resources.ManagerResources.KmlErrMsg2;
            return false;
        }

        return true;

    }
    #endregion

}
