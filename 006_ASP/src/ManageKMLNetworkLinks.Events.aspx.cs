using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Manager;
using ESRI.ArcGIS.ADF.Manager.Framework;
using ESRI.ArcGIS.ADF.Connection;
using ESRI.ArcGIS.ADF.Schema.ArcGISServer;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF.Schema.Serialization;
using ESRI.ArcGIS.ADF.ArcGISServer.KML;
using ESRI.ArcGIS.ADF.Schema.OGC;

public partial class Applications_ManageKMLNetworkLinks : ManagerWebPage
{

    #region FrameworkMembers
	/*** ApplicationInstance property exposes the global.asax Application object directly. ***/
	new protected ASP.global_asax ApplicationInstance {
		get { return (ASP.global_asax) this.Context.ApplicationInstance; }
	}
	
	/*** Profile property exposes the Profile of your site. Each user of your site gets
	/*** a profile, allowing you to store per-user data. You can put things in your profile
	/*** like "favorite color" and read them back the next time the user visits. ***/
	new protected System.Web.Profile.DefaultProfile Profile {
		get { return (System.Web.Profile.DefaultProfile) this.Context.Profile; }
	}

    #endregion

    #region Event Handlers

    #region Page_Load

    /// <summary>
    /// Page_Load will initialize the page state, set control properties, and populate the KML files repeater.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs on every request, postbacks and callbacks included, because nothing checks
        // IsPostBack.
        SetStateForBrowser();
        // Always rebinds page 0 and clears the error label, so state shown after a load starts
        // from the first page.
        InitializeUIState();     
    }

    #endregion


    #region SwitchPageNumber

    /// <summary>
    /// SwitchPageNumbe handles a 'Next' or 'Previous' page request on the DataList control.
    /// The callback handler will retrieve the current page number from the hidden field on 
    /// the client, it will then increase or decrease the page number and return the new list
    /// to the client-side for rendering.
    /// </summary>
    /// <param name="sender">The server delegate raising the event.</param>
    /// <param name="e">CallbackButtonClickEventArgs</param>
    protected void SwitchPageNumber(object sender, CallbackButtonClickEventArgs e)
    {
        string pageNumberString = e.NameValues["pagenum"];
        // A missing "pagenum" gives 0, because Convert.ToInt32 returns 0 for null; non-numeric
        // text throws FormatException.
        int pageNumber = System.Convert.ToInt32(pageNumberString);

        ViewState["CurrentPageIndex"] = pageNumber;
        // Here "pagenum" is passed to BindData unchanged, whereas DeleteKMLFiles binds one lower.
        DataBinder.BindData(pageNumber);
    }

    #endregion

    #region DeleteKMLFiles

    /// <summary>
    /// DeleteKMLFiles will delete all the KML files listed in the 'names' name-value pair.
    /// After deletion the page will refresh and list the updated directory listing.
    /// </summary>
    /// <param name="sender">The server delegate raising the event.</param>
    protected void DeleteKMLFiles(object sender, CallbackButtonClickEventArgs e)
    {
        
        //Clears all error messages prior to running any deletions.
        lblErrMsg.Text = "";

        //Grab the selections from the 'names' NameValuePair object.
        string selections = e.NameValues["names"];
        string pageNumberString = e.NameValues["pagenum"];

        //Split each path into a separate array slot
        char[] delim = { ',' };
        string[] select2Delete;

        // RemoveEmptyEntries drops blanks, so "a,,b," yields two names and an empty selection
        // deletes nothing but still rebinds.
        select2Delete = selections.Split(delim,StringSplitOptions.RemoveEmptyEntries);

        try
        {
            IServerConnection conn = GlobalState.Instance.ServerConnection;

            IServerConnection2 conn2 = conn as IServerConnection2;

            // If the connection is not an IServerConnection2, nothing is deleted and no error
            // message is set.
            if (conn2 != null)
            {
                IServerKMLNetworkLinkAdmin kmlNetLinkAdmin = conn2.CreateAdministrator("kmlnetworklink") as ESRI.ArcGIS.ADF.ArcGISServer.KML.IServerKMLNetworkLinkAdmin;

                // The link list is fetched once, before any removal, and is not reread between
                // deletions.
                KMLLink[] kmlNetLinks = kmlNetLinkAdmin.GetNetworkLinks();

                foreach (string filename in select2Delete)
                {
                    for (int index = 0; index < kmlNetLinks.Length; ++index)
                    {
                        KMLLink kmlNetLink = kmlNetLinks[index];

                        // Names are compared with ordinal, case-sensitive equality, and the inner
                        // loop keeps going, so every link sharing a selected name is removed.
                        if (filename == kmlNetLink.Name)
                        {
                            kmlNetLinkAdmin.RemoveNetworkLink(kmlNetLink.Id);
                        }

                    }
                }
            }

        }
        catch (Exception exc)
        {
            // The first failure stops the remaining deletions; links already removed stay removed,
            // and the page is still rebound below.
            lblErrMsg.Text = exc.Message;
        }

        int pageNumber = System.Convert.ToInt32(pageNumberString);

        // The delete request's page number is bound one lower; for example, pagenum 3 binds page
        // index 2.
        DataBinder.BindData(pageNumber-1);

        return;
        
    }

    #endregion
  
    #endregion

    #region Helper Methods

    #region InitializeUIState
    /// <summary>
    /// Initialize the UI state
    /// </summary>
    protected void InitializeUIState()
    {
        DataBinder.BindData(0);

        lblErrMsg.Text = "";

        // Don't show the publish file panel as default.
        UploadKMLFilePanel.Style.Add("display", "none");
        // The return button is hidden through an inline style attribute rather than Visible, so it
        // is still rendered for client script to show.
        btnReturn.Attributes.Add("style", "display: none;");
    }

    #endregion

    #region SetStateForBrowser
    /// <summary>
    /// Set client function call to JavaScript call.  The function being called will set some image properties used
    /// for selection highlighting because Firefox does not support the CSS hover event call.
    /// </summary>
    private void SetStateForBrowser()
    {
        // Web control events are being replaced with JavaScript functions for rendering performance
        cmdPublish.Attributes.Add("onmouseover", "KMLLinksUIManager.SetIconState(KMLLinksUIManager.HoverMode, KMLLinksUIManager.PublishIconImage)");
        cmdPublish.Attributes.Add("onmouseout", "KMLLinksUIManager.SetIconState(KMLLinksUIManager.NoHoverMode, KMLLinksUIManager.PublishIconImage)");

        // Each onclick selects its own icon and cancels the other two, so only one mode is
        // highlighted. "return false" stops the button's own postback.
        cmdPublish.Attributes.Add("onclick", "KMLLinksUIManager.SetIconState(KMLLinksUIManager.SelectMode, KMLLinksUIManager.PublishIconImage);KMLLinksUIManager.CancelSelect(KMLLinksUIManager.CreateId, KMLLinksUIManager.CreateIconImage);KMLLinksUIManager.CancelSelect(KMLLinksUIManager.DeleteId, KMLLinksUIManager.DeleteIconImage);return false;");


        cmdCreate.Attributes.Add("onmouseover", "KMLLinksUIManager.SetIconState(KMLLinksUIManager.HoverMode, KMLLinksUIManager.CreateIconImage)");
        cmdCreate.Attributes.Add("onmouseout", "KMLLinksUIManager.SetIconState(KMLLinksUIManager.NoHoverMode, KMLLinksUIManager.CreateIconImage)");
        cmdCreate.Attributes.Add("onclick", "KMLLinksUIManager.CancelSelect(KMLLinksUIManager.PublishId, KMLLinksUIManager.PublishIconImage);KMLLinksUIManager.SetIconState(KMLLinksUIManager.SelectMode, KMLLinksUIManager.CreateIconImage);KMLLinksUIManager.CancelSelect(KMLLinksUIManager.DeleteId, KMLLinksUIManager.DeleteIconImage);return false;");
        
        cmdDelete.Attributes.Add("onmouseover", "KMLLinksUIManager.SetIconState(KMLLinksUIManager.HoverMode, KMLLinksUIManager.DeleteIconImage)");
        cmdDelete.Attributes.Add("onmouseout", "KMLLinksUIManager.SetIconState(KMLLinksUIManager.NoHoverMode, KMLLinksUIManager.DeleteIconImage)");
        cmdDelete.Attributes.Add("onclick", "KMLLinksUIManager.CancelSelect(KMLLinksUIManager.PublishId, KMLLinksUIManager.PublishIconImage);KMLLinksUIManager.CancelSelect(KMLLinksUIManager.CreateId, KMLLinksUIManager.CreateIconImage);KMLLinksUIManager.SetIconState(KMLLinksUIManager.SelectMode, KMLLinksUIManager.DeleteIconImage);return false;");
        
    }
    #endregion


    #endregion

    #region Ajax Control methods

    /// <summary>
    /// OnCallback is called by the internal Ajax framework for the purpose of deriving information regarding 
    /// the results of the callback.
    /// </summary>
    /// <param name="e">string</param>
    public string OnCallback(string e)
    {
       // Parse the client passed data for view information as well as paging information.
        if (e != null && e.IndexOf('=') > 0)
        {
            // The expected input looks like "pagenum=2|other=x"; only pairs with exactly one '='
            // are considered.
            char[] delimiterChars = { '|' };
            char[] keyValue = { '=' };
            string[] parts = e.Split(delimiterChars);
            if (parts.Length > 0)
            {
                foreach (string s in parts)
                {
                    if (s != null && s.Split(keyValue).Length == 2)
                    {
                        string[] keyVal = s.Split(keyValue);

                        // Only the first "pagenum" pair is used, because the method returns as
                        // soon as it is handled.
                        if (keyVal[0] == "pagenum")
                        {

                            int pageNumber = System.Convert.ToInt32(keyVal[1]);

                            // Retrieve the data rows and export
                            dtlLinks.DataSource = DataBinder.BindData(pageNumber);

                            // Update public variable
                            ViewState["CurrentPageIndex"] = pageNumber;
                            // An empty string means success; input with no usable "pagenum" falls
                            // through to the error result below.
                            return "";

                        }


                    }
                }
            }
        }

        return DataBinder.ErrorResult.ToString("FULL");
    }

    #endregion

   

}
