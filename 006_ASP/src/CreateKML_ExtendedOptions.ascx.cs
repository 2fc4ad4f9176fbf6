/*
 * Declares the server controls of the extended KML options user control and prepares two of its
 * dropdown lists. On the first request, Page_Load fills both refresh mode lists with localized
 * text, fixed values and client onchange handlers. On each full render, PreRender writes one
 * script block that publishes twelve controls' client IDs as JavaScript variables, so client
 * script can find those controls by ID. Callbacks and async postbacks skip the script.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

/// <summary>
/// The protected fields are control references for the markup's declared controls; only the text
/// boxes, checkboxes and the two lists are used by the code here.
/// </summary>
public class Applications_CreateKML_ExtendedOptions : System.Web.UI.UserControl
{
    protected Label Label5;
    protected Label Label14;
    protected Label Label21;
    protected DropDownList lstViewRefreshMode;
    protected TextBox txtViewHour;
    protected Label Label23;
    protected TextBox txtViewMins;
    protected Label Label24;
    protected TextBox txtViewSecs;
    protected Label Label25;
    protected Label Label26;
    protected TextBox txtViewBoundScale;
    protected Label Label16;
    protected DropDownList lstRefreshMode;
    protected TextBox txtTimeHour;
    protected Label Label18;
    protected TextBox txtTimeMins;
    protected Label Label19;
    protected TextBox txtTimeSecs;
    protected Label Label20;
    protected CheckBox cbFlyToView;
    protected Label Label1;
    protected Label Label2;
    protected Label Label10;
    protected Label Label11;
    protected Label Label12;
    protected Label Label13;
    protected Label Label3;
    protected TextBox txtHostMachine;
    protected Label Label4;
    protected CheckBox cbSupressSnippet;

    #region Private Properties
    /// <summary>
    /// Typed reference to the page's profile
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        // The cast throws InvalidCastException if the context profile is not a DefaultProfile.
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    /// <summary>
    /// Typed reference to ApplicationInstance
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        // The cast throws InvalidCastException if the running application instance is not
        // ASP.global_asax.
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }
    #endregion

    #region PAGE LOAD   
    protected void Page_Load(object sender, EventArgs e)
    {
        // Lists are filled only on the first request; on a postback they keep the items restored
        // from view state, and adding them again would duplicate every entry.
        if (!IsPostBack) LoadDropDowns();
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        // Needs a ScriptManager on the page, because GetCurrent is dereferenced right away.
        // Callbacks and partial async postbacks do not render the full page, so the variable block
        // is written only for full renders.
        if (!this.Page.IsCallback 
             && !ScriptManager.GetCurrent(this.Page).IsInAsyncPostBack)
        {
            string ClientIDs = @"var txtTimeHourID = '{0}';
                                  var txtTimeMinsID = '{1}';
                                  var txtTimeSecsID = '{2}';
                                  var txtViewHourID = '{3}';
                                  var txtViewMinsID = '{4}';
                                  var txtViewSecsID = '{5}';
                                  var txtViewBoundScaleID = '{6}';
                                  var cbFlyToViewID = '{7}';
                                  var cbSupressSnippetID = '{8}';
                                  var txtHostNameID = '{9}';
                                  var lstViewRefreshModeID = '{10}';
                                  var lstTimeRefreshModeID = '{11}';
                                  ";
            // Placeholders map by position: for example, {9} receives txtHostMachine's ID under
            // the variable txtHostNameID, and {11} receives lstRefreshMode's ID as
            // lstTimeRefreshModeID. Reordering either list without the other swaps the variables.
            string script = string.Format(ClientIDs,
                                txtTimeHour.ClientID,
                                txtTimeMins.ClientID,
                                txtTimeSecs.ClientID,
                                txtViewHour.ClientID,
                                txtViewMins.ClientID,
                                txtViewSecs.ClientID,
                                txtViewBoundScale.ClientID,
                                cbFlyToView.ClientID,
                                cbSupressSnippet.ClientID,
                                txtHostMachine.ClientID,
                                lstViewRefreshMode.ClientID,
                                lstRefreshMode.ClientID);

            // Registered under the fixed key "ClientIDs" for this type, so if two instances of
            // this control are on one page, only the first block is emitted. The true argument
            // wraps the script in script tags.
            ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "ClientIDs", script, true);
        }
    }
    #endregion
    /// <summary>
    /// One off specifically to set up drop down lists 
    /// the first time the page gets served
    /// </summary>
    private void LoadDropDowns()
    {
        //Refresh Mode Drop Down List
        lstRefreshMode.Items.Add(new ListItem(Resources.ManagerResources.Once, "onChange"));
        // Each item shows localized text but posts a fixed keyword (onChange, onInterval,
        // onExpire), so the submitted value does not depend on the user's culture.
        lstRefreshMode.Items.Add(new ListItem(Resources.ManagerResources.Periodically, "onInterval"));
        lstRefreshMode.Items.Add(new ListItem(Resources.ManagerResources.OnExpiration, "onExpire"));
        // The client handler TimeRefreshModeChanged receives the list element on each change; this
        // attribute is set only on the first request, like the items.
        lstRefreshMode.Attributes["onchange"] = "TimeRefreshModeChanged(this);";

        // Four fixed view refresh keywords in display order; "never" comes first, so the list
        // treats it as selected until the user chooses another.
        lstViewRefreshMode.Items.Add(new ListItem(Resources.ManagerResources.Never, "never"));
        lstViewRefreshMode.Items.Add(new ListItem(Resources.ManagerResources.OnRequest, "onRequest"));
        lstViewRefreshMode.Items.Add(new ListItem(Resources.ManagerResources.AfterCameraStops, "onStop"));
        lstViewRefreshMode.Items.Add(new ListItem(Resources.ManagerResources.WhenRegionInView, "onRegion"));
        // Wires ViewRefreshModeChanged the same way as the time refresh list above.
        lstViewRefreshMode.Attributes["onchange"] = "ViewRefreshModeChanged(this);";
    } 
}
