/*
 * Code-behind for the security users page, giving its ManagerWebPage base a menu item id and a
 * localized title, plus typed access to the request's profile and application instance.
 */
using System;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF.Connection;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
using ESRI.ArcGIS.ADF.Manager.Framework;
public partial class Security_Users : ManagerWebPage
{
    #region Protected Methods and Properties

    /// <summary>
    /// Fixed key "Users", overriding the base page's value.
    /// </summary>
    protected override string MenuItemId
    {
        get { return "Users"; }
    }

    protected override string PageTitle
    {
        get
        {
            return Resources.ManagerResources.SecurityUsersHeader ;
        }
    }

    #endregion
    /// <summary>
    /// Casts Context.Profile on every read; a profile of another type throws InvalidCastException.
    /// </summary>
    protected DefaultProfile Profile
    {
        get
        {
            DefaultProfile profile = (DefaultProfile)Context.Profile;
            return profile;
        }
    }

    /// <summary>
    /// Hides the inherited property, so only access through this type gets the ASP.global_asax
    /// cast.
    /// </summary>
    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            ASP.global_asax globasax = (ASP.global_asax)Context.ApplicationInstance;
            return globasax;
        }
    }

    #region Protected Methods

    /// <summary>
    /// Does nothing on load.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        
    }

    #endregion
}
