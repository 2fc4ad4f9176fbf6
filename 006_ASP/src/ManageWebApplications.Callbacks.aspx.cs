using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
using ESRI.ArcGIS.ADF.Web.Display.Graphics;
using ESRI.ArcGIS.ADF.Web.Geometry;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

public partial class Applications_ManageWebApplications :
    System.Web.UI.Page
{

    #region Protected Events
    protected void Page_Load(object sender, EventArgs e)
    {
        

    }
    #endregion

    #region Protected Override
    
    protected override void InitializeCulture()
    {
        SiteManager.SetCulture();
    }
    #endregion

    #region Private Helpers

    private static int ParseInt(string value, int defaultValue)
    {
        int result;
        return int.TryParse(value, out result) ? result : defaultValue;
    }

    private static string RenderControlToString(Control control)
    {
        using (StringWriter writer = new StringWriter(System.Globalization.CultureInfo.CurrentCulture))
        using (HtmlTextWriter htmlWriter = new HtmlTextWriter(writer))
        {
            control.RenderControl(htmlWriter);
            return writer.ToString();
        }
    }

    #endregion

    #region Callbackbutton events

    /// <summary>
    /// This method does the processing required to switch the list of web app. based 
    /// on the current page number. This is called after the user clicks on the 
    /// Prev or Next buttons.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void SwitchPageNumber(object sender, ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventArgs e)
    {
        int startingIndex = 0, maxItems = 0;
        string updatedWebServicesList = string.Empty;

        //the pageNumber argument passed to us is the 0 based page number which we need to 
        //send to the server for NextSite or PreviousSites page list.
        int pageNumber = Convert.ToInt32(e.GetCallbackContext("pagenumber"), System.Globalization.CultureInfo.CurrentCulture);

        string status = SiteManager.GetServerStatus();

        if (status == SiteCommon.RUNNING)
        {

            // The page number is 0 based, so page 2 with a page size of 10 starts at item 20 and
            // asks for at most 10 items.
            startingIndex = SiteManager.GetPageSize()*pageNumber;
            maxItems = SiteManager.GetPageSize();

            //Call the server to get the sites
            updatedWebServicesList = SiteManager.GetCurrentWebAppsList(startingIndex, maxItems);

            //If the directory structure was changed, then offer to refresh the specific error info
            int[] errorValues = { (int)ESRI.ArcGIS.Server.esriSystemErrorCodes.esriSysErrFolderNotExist , 
                                    (int)ESRI.ArcGIS.Server.esriSystemErrorCodes.esriSysErrServerDirectoryNotFound};

            // A folder or server directory that no longer exists, or offline web services, means
            // the listing cannot be trusted. The client is sent to recreate the site, and the
            // stored page number is left as it was.
            if (SiteCommon.errWebServicesOffline || SiteCommon.errCode == errorValues[0] || SiteCommon.errCode == errorValues[1])
            {
                SiteCommon.navigateTo = "RecreateSite";
            }
            else
            { 
                //Update the current page number

                SiteManager.SetCurrentPageNumber = pageNumber;
            }
        }
        else
        {
            //If the service is stopped, try to restart it.
            SiteCommon.navigateTo = "RestartwithCurrentPage";

            updatedWebServicesList = RenderControlToString(this.dtlSites);
        }


        //return the response string
        e.Callback.Data = updatedWebServicesList;
        // The listing markup has already been copied into the callback data. Clearing the
        // repeater's controls afterwards keeps the callback response from also carrying the
        // rendered items.
        dtlSites.Controls.Clear();
        
        //Scroll catalog to the top of the page after page switch
        e.Callback.AfterClientCallback = "$searchScroll('#ScrollableCatalog')[0].scrollTop = 0;";
    }

    protected void RenameSite(object sender, ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventArgs e)
    {
        string updatedWebServicesList = string.Empty;

        //the site selected for renaming
        int siteID = Convert.ToInt32(e.GetCallbackContext("siteID"), System.Globalization.CultureInfo.CurrentCulture);
        // The name is URL encoded once so that it can go into the progress page's query string. It
        // is decoded again before it is handed to the rename itself.
        string newname = HttpUtility.UrlEncode(e.GetCallbackContext("newname"));
        
        string status = SiteManager.GetServerStatus();

        if (status == SiteCommon.RUNNING)
        {    
            //Rename the site on the system            
            SiteManager.SetSiteStatus = SiteCommon.GetValue("RenamingWebApplication");
            SiteManager.RenameSite(siteID, Server.UrlDecode(newname)); 
         
            SiteCommon.navigateTo = "RebindListing";

            // Only the query is cut from the absolute URL, so the progress page's back link points
            // at this page without its current arguments. The same pattern is used by the delete,
            // restart, copy, upgrade and migrate handlers.
            string backLinkPath = Request.Url.GetLeftPart(UriPartial.Path);
            string renameBackLink = ResolveUrl("~/SiteUpdateProgress.aspx?sitenamepath=" + newname + "&backlink=" + backLinkPath);

            //open a new window to show the progress of the rename
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "OpenNewWindow", "window.location='" + renameBackLink + "';", true);    
            
        }
        else
        { 
            //if the service isn't running then make it as simple as possible
            //try to update the web apps listing
            updatedWebServicesList = RenderControlToString(this.dtlSites);
        }
        //return the response string

        e.Callback.Data = updatedWebServicesList;
        dtlSites.Controls.Clear();
    }

    protected void ValidateSiteBeforeEdit(object sender, ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventArgs e)
    {
        
        SiteManager.AppendUserSiteLog("ValidateSiteBeforeEdit called");
        SiteManager.GoToWizardWithSiteID = Convert.ToInt64(e.GetCallbackContext("siteID"), System.Globalization.CultureInfo.CurrentCulture); 
        string status = SiteManager.GetSiteStatus(SiteManager.GoToWizardWithSiteID, SiteManager.isForSecurityModule);

        // Do not warn for templates
        if (SiteManager.GoToWizardWithSiteID < 0 || SiteManager.CurrentSiteIsSecure || 
            string.IsNullOrEmpty(status) || status == SiteCommon.GettemplateFolder(SiteManager.GoToWizardWithSiteID) ||
            status == SiteCommon.GetValue("Incompatible"))
        {
            //return the response string
            e.Callback.Data = SiteManager.CurrentSiteIsSecure ? SiteCommon.GetValue("ApplyingSecurity") : SiteManager.GoToWizardPageLink;
            SiteManager.AppendUserSiteLog("ValidateSiteBeforeEdit: " + e.Callback.Data);
            
            return;
        }


        //return the response string
        e.Callback.Data = SiteManager.CurrentSiteIsSecure ? SiteCommon.GetValue("ApplyingSecurity") : RenderControlToString(this.WarnBeforeEditingPanel);
        SiteManager.AppendUserSiteLog("ValidateSiteBeforeEdit: " + e.Callback.Data);
    }

    /// <summary>
    /// This method validates a site that is about to be secured
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void ValidateSiteBeforeSecuring(object sender, ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventArgs e)
    {
        
        //The site can only be secured when it has already been configured 
        SiteManager.GoToWizardWithSiteID = Convert.ToInt64(e.GetCallbackContext("siteID"), System.Globalization.CultureInfo.CurrentCulture);
        // A folder value that cannot be parsed falls back to folder 0.
        SiteManager.CurrentFolder = ParseInt(SiteManager.GetFolderByID(SiteManager.GoToWizardWithSiteID), 0);
        string status = SiteManager.GetFolderStatus(SiteManager.CurrentFolder);
        
        // Securing is refused for the same cases as editing, and also when publishing failed. The
        // error text is escaped so it can sit inside a JavaScript string.
        if (SiteManager.GoToWizardWithSiteID < 0 || SiteManager.CurrentSiteIsSecure || string.IsNullOrEmpty(status) || status == SiteCommon.GettemplateFolder(SiteManager.GoToWizardWithSiteID) || status == SiteCommon.GetValue("Incompatible")
            || status == SiteCommon.GetValue("PUBLISHING FAILED"))
        {
            //return the response string
            string errMessage = SiteCommon.GetValue("SiteMustBeCompletedBeforeSecuring");
            e.Callback.Data = SiteCommon.ToValidJSString(errMessage);            
            return;
        }   
        string encoded = SiteCommon.ToValidJSString(SiteManager.GoToWizardPageLink);
        string link = "'" + encoded + "'";
        string securityreconstruction = SiteCommon.GetValue("SecurityReconstructionMessage");
        // Every dynamic piece of this script is escaped with ToValidJSString and wrapped in single
        // quotes, except the numeric folder. Any new argument added here must be escaped the same
        // way or it can break the script.
        e.Callback.AfterClientCallback = "SiteManager.SetProgress('"+ SiteCommon.ToValidJSString(SiteCommon.GetValue("ConfiguringWebApplicationSecurity")) + "'); SiteManager.CheckForEmptyRoles("+SiteManager.CurrentFolder+ "," + link + "," + "'"+ SiteManager.GetPageNumber + "'" + ",'" + SiteCommon.ToValidJSString(securityreconstruction) + "')";
        
    }

    protected void DeleteSite(Object sender, ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventArgs e)
    {
        int pageNumber = Convert.ToInt32(e.GetCallbackContext("pageNumber"), System.Globalization.CultureInfo.CurrentCulture);
        int siteID = ParseInt(e.GetCallbackContext("siteID"),0);
        string deleteError = "", startNavigateTo = "";
        string backLinkPath = Request.Url.GetLeftPart(UriPartial.Path);
        // The site name is looked up before the delete runs, because the site may no longer
        // resolve afterwards.
        string deleteBackLink = ResolveUrl("~/SiteUpdateProgress.aspx?sitenamepath=" + HttpUtility.UrlEncode(SiteManager.GetSiteNameByID(siteID)) + "&backlink=" + backLinkPath + "&pagenumber=" + pageNumber);

        string status = SiteManager.GetServerStatus();

        try
        {
            if (status == SiteCommon.RUNNING)
            {                
                //Delete the website from the system
                SiteManager.SetSiteStatus = SiteCommon.GetValue("Deleting");
                deleteError = SiteManager.RemoveSite(siteID, SiteManager.GoToWizardWithSiteID, pageNumber, this);
                                
                //open a new window to show what's happening delete the website
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "OpenNewWindow", "window.location='" + deleteBackLink + "';", true);

                //No error was found during deletion, set the next navigation to be "RebindListing"
                
                if (string.IsNullOrEmpty(deleteError))
                {
                    startNavigateTo = "RebindListing";
                }       
            }
            else
            {
                //if the service isn't running, just directly delete the site
                SiteManager.RemoveSite(siteID, SiteManager.GoToWizardWithSiteID, pageNumber, this);
                startNavigateTo = "RebindListing";
            }
        }
        catch (Exception ex)
        {
            SiteManager.LogSiteError("DeleteSite failed; Exception: "+ex.ToString());
            startNavigateTo = "RecreateSite";

            //Show the web services that could not be removed
            if ((SiteCommon.errWebServicesOffline))
            {

                // The panel is rebuilt into an error dialog on the server. The warning controls
                // are taken out so that only the message, the failed services grid and an Ok
                // button get rendered.
                this.WarnBeforeEditingPanel.Controls.Remove(this.Label1);
                this.WarnBeforeEditingPanel.Controls.Remove(this.lblErrorInfo);
                this.WarnBeforeEditingPanel.Controls.Remove(this.btnYes);
                this.WarnBeforeEditingPanel.Controls.Remove(this.btnNo);

                Label1.Visible = Label1.Enabled = false;

                Label infoLabel = new Label();
                infoLabel.Text = SiteCommon.GetValue("ErrorDeletingSite");
                this.WarnBeforeEditingPanel.Controls.Add(infoLabel);
                
                // This builds a single-column, single-row table, so all failed web services are
                // shown together in one cell.
                System.Data.DataTable tb = new System.Data.DataTable();
                tb.AcceptChanges();
                tb.Columns.Add(new System.Data.DataColumn("WebServices"));
                tb.Rows.Add(new object[] { SiteCommon.FailedWebServices });
                DataGrid failedServices = new DataGrid();
                failedServices.CssClass = "dataGridStyle";                
                failedServices.DataSource = tb.DefaultView;
                failedServices.DataBind();
                failedServices.HeaderStyle.CssClass = "dataGridHeader";
                failedServices.AlternatingItemStyle.CssClass = "dataGridAlternatingItem";
                this.WarnBeforeEditingPanel.Controls.Add(failedServices);

                Button okbutton = new Button();
                okbutton.Text = "Ok";                
                // The Ok button hides the popup on the client and returns false, so it never posts
                // back.
                okbutton.Attributes.Add("onclick", "$find('WarnAboutEditExtender').hide();return false;");
                okbutton.Width = Unit.Pixel(75); 
                WarnBeforeEditingPanel.Controls.Add(okbutton);

                //return the response string
                e.Callback.Data = RenderControlToString(this.WarnBeforeEditingPanel);
            }

        }
        finally
        {
            // The finally block sets navigateTo on every path, so the client always gets the
            // navigation chosen above, or an empty one.
            SiteCommon.navigateTo = startNavigateTo;
        }
    }

    protected void RestartSite(object sender, ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventArgs e)
    {
        int siteID = Convert.ToInt32(e.GetCallbackContext("siteID"), System.Globalization.CultureInfo.CurrentCulture);
        int pageNumber = Convert.ToInt32(e.GetCallbackContext("pageNumber"), System.Globalization.CultureInfo.CurrentCulture);

        string status = SiteManager.GetServerStatus();

        try
        {
            if (status == SiteCommon.RUNNING)
            {
                string backLinkPath = Request.Url.GetLeftPart(UriPartial.Path);

                // This is set first as a default and then overwritten by the cmdStopped and
                // cmdError checks that follow. Note that the first check and the else-if both
                // match when cmdStopped is false and cmdError is 0.
                SiteCommon.navigateTo = "RestartCurrentApp";
                
                SiteManager.Folder = ParseInt(SiteManager.GetFolderByID(siteID), 0);

                if((!SiteCommon.cmdStopped)&&(SiteCommon.cmdError==0))
                {
                    SiteCommon.navigateTo = "RebindListing";
                }

                // the site has been deleted
                if ((SiteCommon.cmdStopped) && (SiteCommon.cmdError == 0))
                {
                    SiteCommon.navigateTo = "RebindListing";
                }
                else if ((SiteCommon.cmdStopped == false) && (SiteCommon.cmdError == 0))
                {
                    //open a new window to show what's happening restart the website
                    Page.ClientScript.RegisterStartupScript(this.GetType(), "OpenNewWindow", "window.location='" + ResolveUrl("~/ProgressPage.aspx?process=restartWebApp&navigateto=None&navigateurl=" + backLinkPath+ "&pagenumber=" + pageNumber) + "';", true);
                }
                
            }
            else
            { 
                //if the service isn't running, just directly restart the wizard
                Session["appFolder"] = siteID;
                this.Session.Remove("apps");

                SiteManager.ReloadWizard = true;
                SiteManager.ReloadFromManager = true;           
            }                        
        }        
        catch (Exception ex)
        {
            SiteManager.LogSiteError(SiteManager.GetValue("ErrorRestartingWinApp"), "RestartSite", ex);

            SiteManager.AppendUserSiteLog("RestartSite failed; Exception: " + ex.ToString());

            //If the exception was raised by restartWebApp, the navigateTo value has already been set correctly and 
            //doesn't need to change here
            if ((String.IsNullOrEmpty(SiteCommon.cmdErrMsg)))
            {
                SiteCommon.navigateTo = "RecreateSite";
                SiteCommon.errCode = 7777;
            }
        }
        finally
        {
            //return the response string
            e.Callback.Data = SiteCommon.navigateTo;
            
        }
    }

    protected void CopySite(object sender, ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventArgs e)
    {
        int siteID = Convert.ToInt32(e.GetCallbackContext("siteID"), System.Globalization.CultureInfo.CurrentCulture);
        int pagenumber = Convert.ToInt32(e.GetCallbackContext("pageNumber"), System.Globalization.CultureInfo.CurrentCulture);
        string newname = HttpUtility.UrlEncode(e.GetCallbackContext("newname"));

        string status = SiteManager.GetServerStatus();

        if (status == SiteCommon.RUNNING)
        {
            //specifying that a copy of the specified site was requested
            SiteManager.SiteCopyOriginalFolder = ParseInt(SiteManager.GetFolderByID(siteID), 0);
            
            //Make a copy of the site  
            SiteManager.SetSiteStatus = SiteCommon.GetValue("Copying");         

            SiteManager.StartSiteCopy(Server.UrlDecode(newname)); 
         
            SiteCommon.navigateTo = "RebindListing_Copied";

            string backLinkPath = Request.Url.GetLeftPart(UriPartial.Path);
            string MoveBacklink = ResolveUrl("~/SiteUpdateProgress.aspx?sitenamepath=" + newname + "&backlink=" + backLinkPath + "&pagenumber=" + pagenumber);

            //open a new window to show the progress of the copy
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "OpenNewWindow", "window.location='" + MoveBacklink + "';", true);
         
        }
        else
        {
            //if the service isn't running, just restart it
            SiteCommon.navigateTo = "RecreateSite";
        }
        

        e.Callback.Data = "";
        dtlSites.Controls.Clear();
    }

    protected void UpgradeSite(object sender, ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventArgs e)
    {
        int siteID = Convert.ToInt32(e.GetCallbackContext("siteID"), System.Globalization.CultureInfo.CurrentCulture);
        int templateLanguage = Convert.ToInt32(e.GetCallbackContext("templateLanguage"), System.Globalization.CultureInfo.CurrentCulture);
        string isApplyingSecurity = e.GetCallbackContext("isApplyingSecurity") ?? "";

        string status = SiteManager.GetServerStatus();

        string backLinkPath = Request.Url.GetLeftPart(UriPartial.Path);
        string upgradeUrl_backLink = ResolveUrl("~/SiteUpdateProgress.aspx?sitenamepath=" + HttpUtility.UrlEncode(SiteManager.GetSiteNameByID(siteID)) + "&backlink=" + backLinkPath + "&pagenumber=" + SiteManager.GetPageNumber);
        //if siteid and template language are set redirect and upgrade

        if (status == SiteCommon.RUNNING)
        {
            
            bool redirect = false;
            

            //Bring up the warning only the first time around when page first loads, subsequent calls will not have a siteid, and cause redirect
            if (!string.IsNullOrEmpty(e.GetCallbackContext("siteID")))
            {
                // With a single-language template in use, the client's template choice is ignored
                // and language 1 is forced.
                if (SiteManager.GetUsingSingleLanguageTemplate() == true)
                {
                    templateLanguage = 1;
                }
                redirect = true;
                SiteManager.GoToWizardWithSiteID = siteID;
            }

            if (redirect == true)
            { 
                // The client sends "1" for the security flag, and any other value, or a missing
                // one, counts as false.
                SiteManager.LoadWizard(SiteManager.GoToWizardWithSiteID, templateLanguage, upgradeUrl_backLink, isApplyingSecurity == "1");
                SiteCommon.navigateTo = "ReBindListing";
            }
            else
            {
                SiteCommon.navigateTo = "RecreateSite";
            }
        }
        else
        {
            //if the service isn't running, just restart it
            if (!string.IsNullOrEmpty(e.GetCallbackContext("siteID")))
                SiteManager.GoToWizardWithSiteID = siteID;
            SiteManager.LoadWizard(SiteManager.GoToWizardWithSiteID, templateLanguage, upgradeUrl_backLink, isApplyingSecurity == "1");
        }

        //return the response string
        e.Callback.Data = upgradeUrl_backLink;
        dtlSites.Controls.Clear();
    }

    protected void MigrateAllSites(object sender, ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventArgs e)
    {  
        string status = SiteManager.GetServerStatus();
        if (status == SiteCommon.RUNNING)
        {
            //first search for the xml files
            SiteManager.GetSitePathsToXmlFiles(Server.MapPath(Request.ApplicationPath));

            SiteManager.SetupForMigrateAppsToWebSite();

            string backLinkPath = Request.Url.GetLeftPart(UriPartial.Path);
            //redirect to the File-based web site creation
            e.Callback.AfterClientCallback = "window.location = '" + ResolveUrl("~/ProgressPage.aspx?process=MigrateAllSites&navigateurl=" + HttpUtility.UrlEncode(backLinkPath))+"';";
           
        }
        else
        {
            SiteCommon.navigateTo = "RecreateSite";
            e.Callback.Data = "done";
        }

        dtlSites.Controls.Clear();

    }


    #endregion
}
