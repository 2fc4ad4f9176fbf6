using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
using ESRI.ArcGIS.ADF.Web.DataSources;
using System.IO;
using ESRI.ArcGIS.ADF.Connection;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web;

public partial class Modules_Applications_Wizard_NewWebSiteStep : CommonServersideMethods
{
    AGSConnectionInformation connInfo = new AGSConnectionInformation();
    #region Page Event Handlers

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            //Set review page for steps to null
            Session["finishPageUrl"] = null;

            /*
             * Check session to see if there is any creator style, template language info stored.
             * If there is the case, user may go back to this page from feature service designer
             * page, or user restart the wizard after cancel button in last time. In these cases,
             * try to fill all widgets with pre-existed information if any.
             */
            fillTemplate();

            txtSiteName.Text = getNewSiteName();
        
            //Set host, port stuff
            txtInternetHostName.Text = GetServerName(Request);
        
            try
            {
                txtHostName.Text = Utilities.GetSiteDomain();
                txtHostName.ToolTip = txtHostName.Text;
            }
            catch (Exception ex)
            {
                txtHostName.Text = "";
            }
        }       
        else
        {
            this.Title = "New Website";
        }
    }

    private void fillTemplate()
    {
        //check to see if creator style, template language information is saved in session
        object css = Session["creatorCSS"];
        object tl = Session["templateLanguage"];
       
        refreshTemplateList();
        if ((tl != null) && (tl.ToString().Length > 0))
        {
            var lang = (String)tl;
            lstAvailableTemplates.SelectedValue = lang;
            
            if ((css != null) && (css.ToString().Length > 0))
            {
                String[] temp = lang.Split('.');
                setOptionsDropdown((String)css, temp[0], EsriGalleryOperationTypes.CreateApplication);
            }
            
            else
            {
                refreshDropdown();
            }
        }
        else
        {
            refreshTemplateList();
            refreshDropdown();
        }
    }
    
    protected void ValidateWebApplication(object sender, CallbackButtonClickEventArgs e)
    {
        //Get values from callback args
        string hostName = e.Arguments["hostName"];
        string portNum = e.Arguments["portNum"];
        string virtualDir = e.Arguments["virtualDir"];
        string templateLanguage = e.Arguments["templateLanguage"];
        string templateLoaded = e.Arguments["templateLoaded"];

        try
        {
            bool isValidHost;
            string siteDomain;
            string siteDomainErrMsg;

            if (!String.IsNullOrEmpty(hostName))
            {
                //Get the virtual directory
                string sVirtualDir = Utilities.GetWebApplicationPath(u_appName);


                // If User changed the empty string value to something that validates in HostName then
                // call the validation code
                if (Utilities.string2int(portNum, 80) == 80)
                {
                    //Assure that the site domain matches current web app domain
                    isValidHost = Utilities.ValidateSiteDomain(hostName,sVirtualDir);
                    siteDomain = (isValidHost) ? hostName : hostName + "/" + sVirtualDir + Constants.VIRTUAL_DIR_SITES;
                    siteDomainErrMsg = String.Format((string)HttpContext.GetGlobalResourceObject("ManagerResources", "SiteDomainMismatch"), siteDomain);
                }
                else
                {
                    //Assure that the site domain matches current web app domain
                    isValidHost = Utilities.ValidateSiteDomain(hostName + ":" + portNum, sVirtualDir);
                    siteDomain = (isValidHost) ? hostName + ":" + portNum : hostName + ":" + portNum + "/" + sVirtualDir + Constants.VIRTUAL_DIR_SITES;
                    siteDomainErrMsg = String.Format((string)HttpContext.GetGlobalResourceObject("ManagerResources", "SiteDomainMismatch"), siteDomain);
                }

                //Build return message
                string errMsg = null;                
                if (isValidHost == false )
                {
                    errMsg = siteDomainErrMsg;
                }

                //Valid hostname, proceed with the order handling
                if (String.IsNullOrEmpty(errMsg))
                {
                    //Start new order - clears out previous any previous order - will provide default info
                    if (u_currentWebApp == null ||
                        String.Compare(u_currentWebApp.ServerUrl, u_currentServerUrl) != 0)
                    {
                        Utilities.unloadAgsServerConn();
                        //unload application - this will also clear out any previous order
                        Utilities.unloadCurrentWebApp();
                        if (String.Compare(Config.CurrentGSConfig.HostName, connInfo.Server) != 0)

                        {
                            Config.CurrentGSConfig.HostName = connInfo.Server;
                        }
                    }

                    //Validate that mxd selected for publishing name exists
                    string mxd = Request["mxd"]; // get from request
                    if (String.IsNullOrEmpty(mxd))
                        mxd = m_newOrder.getVal(Constants.KEY_PUB_ORIGAPPMXDSRC);
					string mapFilePath = mxd.Replace("|", "\\");
                    if (Context.Request.ApplicationPath.ToLower().Contains(sVirtualDir.ToLower()))
                        mapFilePath = mapFilePath.Replace(Context.Request.ApplicationPath.ToLower().Replace("/", "\\"), "");

                    bool isUnderRoot = IsUnderRoot(u_SILHOUETTEROOT, mapFilePath);
                    if (!isUnderRoot || !File.Exists(u_SILHOUETTEROOT + mapFilePath))
                    {
                        errMsg = (isUnderRoot && File.Exists(mapFilePath)) ? String.Format((string)HttpContext.GetGlobalResourceObject("ManagerResources", "MxdNotFound2"), mapFilePath) : String.Format((string)HttpContext.GetGlobalResourceObject("ManagerResources", "MxdNotFound"), mapFilePath);						
                    }
                    else
                    {
                        mxd = mapFilePath;
                    }
                                               
                    if (errMsg == null)
                    {
					//Tab Delimited , mxd , site folder name , app template name, host name/ virtual directory
                    String s = mxd + "\t" + txtSiteName.Text.Trim() + "\t" + txtDescription.Text.Trim() + "\t" + templateLanguage + "\t" + templateLoaded + "\t" + hostName + "\t" + portNum + "\t" + virtualDir;
                    Session[Constants.KEY_NEW_WEBSITE] = s;

                        //Get correct page to direct to
                        string redirectPage1 = ResolveUrl(this.AppRelativeVirtualPath.Replace(u_pagename[0], "creatorStyleFullExtentStep"));
                        string redirectPage2 = ResolveUrl(this.AppRelativeVirtualPath.Replace(u_pagename[0], "creatorStyleIntrospectionStep"));


                        //set session variabales for data extraction from intro template
                        Session["templateLanguage"] = templateLanguage;
                        Session["templateLoaded"] = templateLoaded;
                        int ind = templateLanguage.IndexOf("spc");
                        if (ind >= 0)
                        {
                            e.Result = string.Format("{0}|{1}", "EDITOR", redirectPage2);
                        }
                        else
                        {
                            e.Result = string.Format("{0}|{1}", "CREATOR", redirectPage1);
                        }
                    }

                }
                //Display error message
                if (errMsg != null)
                {
                    if (!isValidHost)
                    {
                        if (newWebsiteMsg.ToolTip.Trim() == "")
                        {
                            newWebsiteMsg.ToolTip = (string)HttpContext.GetGlobalResourceObject("ManagerResources", "NewWebsitePrompt") + "|" + siteDomain + "|" + (string)HttpContext.GetGlobalResourceObject("ManagerResources", "NewWebsitePromptAlert");
                            txtInternetHostName.ToolTip = siteDomain;
                            setToolTipClasses(new Label[] { newWebsiteMsg, Label1, Label2 }, new TextBox[] { txtHostName, txtInternetHostName, txtPortNum });
                        }
                        else
                        {
                            newWebsiteMsg.ToolTip = txtInternetHostName.ToolTip = siteDomain;
                        }

                        this.LaunchHostNameWarningPanel.Show();
                    }
                    else
                    {
                        //Display tool tip
                        if (newWebsiteMsg.ToolTip.Trim() == "")
                        {
                            newWebsiteMsg.ToolTip = (string)HttpContext.GetGlobalResourceObject("ManagerResources", "NewWebsitePrompt") + "|" + errMsg;
                            setToolTipClasses(new Label[] { newWebsiteMsg, Label1, Label2 }, new TextBox[] { txtHostName, txtInternetHostName, txtPortNum });
                        }
                        else if (errMsg.Trim() != "")
                        {
                            newWebsiteMsg.ToolTip = errMsg;
                        }

                        //Manually trigger tooltip to display the error message
                        newWebsiteMsg.Attributes.Add("onmouseover", "showErrorMessage(this.id);");
                        newWebsiteMsg.Attributes.Add("onmouseout", "hideToolTip(this.id);");
                        newWebsiteMsg.CssClass += "validation-error";
                        newWebsiteMsg.ForeColor = System.Drawing.Color.Red;
                    }
                }
                else
                {
                    newWebsiteMsg.ToolTip = (string)HttpContext.GetGlobalResourceObject("ManagerResources", "NewWebsitePrompt") + "|" + siteDomain;
                    clearErrors(new Label[] { newWebsiteMsg }, new TextBox[] { txtHostName, txtInternetHostName, txtPortNum });
                    txtInternetHostName.ToolTip = siteDomain;
                }
            }
            else
            {
                string mapFile = Request["mxd"];
                //Get correct page to direct to
                string redirectPage = ResolveUrl(this.AppRelativeVirtualPath.Replace(u_pagename[0], "creatorStyleIntrospectionStep"));

                //Store variables for workspace extraction on next step
                Session["mapFile"] = mapFile;
                Session[Constants.KEY_NEW_WEBSITE] = "";

                //set session variabales for data extraction from intro template
                Session["templateLanguage"] = templateLanguage;
                Session["templateLoaded"] = templateLoaded;

                e.Result = redirectPage;
            }
        }
        catch (Exception exc)
        {
            newWebsiteMsg.ToolTip = exc.Message;
            newWebsiteMsg.Attributes.Add("onmouseover", "showErrorMessage(this.id);");
            newWebsiteMsg.Attributes.Add("onmouseout", "hideToolTip(this.id);");
            newWebsiteMsg.CssClass += "validation-error";
            newWebsiteMsg.ForeColor = System.Drawing.Color.Red;
        }
    }


    #endregion

    private static bool IsUnderRoot(string root, string relativePath)
    {
        try
        {
            string baseDir = Path.GetFullPath(String.IsNullOrEmpty(root) ? "." : root)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(root + relativePath);
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }
        catch (Exception)
        {
            return false;
        }
    }

}
