/*
 * Server side of a control for viewing and editing token settings, driven partly by full page
 * loads and partly by callback buttons. On the first plain request, LoadSettings sets the
 * require-token checkbox, and PreRender publishes the client IDs of the controls into client-side
 * script variables. The modal dialog is filled by DoModalEventHandler, which renders fresh
 * controls into panels. Save and enable requests write their settings through SecurityHelper and
 * answer with a script call that carries any error text. Every configuration access runs between
 * Impersonate and UndoImpersonation, and the undo sits in a finally block.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Resources;
using System.Security;
using System.Security.Permissions;

using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using AjaxControlToolkit;

using Resources;

public partial class Modules_Security_UserControls_TokenSettings : System.Web.UI.UserControl
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // The value is false only for a first request that is neither a postback, a callback nor
        // an async postback. Only that request loads settings from configuration.
        bool isCallback = (!this.Page.IsPostBack && !this.Page.IsCallback) ? 
            ScriptManager.GetCurrent(this.Page).IsInAsyncPostBack : true;

        if (!isCallback)
        {
            // LoadSettings must run before the next line, because the button's state is read from
            // the checkbox that it sets.
            LoadSettings();
            // Grey out the Token Settings button
            btnTokenSettings.Disabled = !chkUseToken.Checked;
        }
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        //
        // Embed the clientIDs of buttons and tablecell into the script
        //
        bool isCallback = (!this.Page.IsCallback) ?
            ScriptManager.GetCurrent(this.Page).IsInAsyncPostBack : true;

        // Unlike Page_Load, this also runs on full postbacks. Only callbacks and async postbacks
        // skip it, so the client variables are re-registered on every full render.
        if (!isCallback)
        {
            // Set the client ids of buttons and panels into the startup script;
            // We need them for some client side scripting.
            // 
            string startupScript =
                @"btnLaunchTokenSettingsModalPopupClientID = '{0}';
                                        ddlLongTokenTimesClientID = '{1}';
                                        ddlShortTokenTimesClientID = '{2}';
                                        tokenKeyClientID = '{3}';
                                        btnSaveTokenSettingsClientID = '{4}';
                                        btnTokenSettingsClientID = '{5}';
                                        chkEnableTokensClientID = '{6}';
                                        btnEnableTokensClientID = '{7}';
                                        lblTMessageClientID = '{8}';
                                        lblMessageClientID = '{9}';
                                        loadTokenSettingsClientID = '{10}';";

            // The order of the arguments must match the numbered placeholders above. Swapping two
            // of them would point a script variable at the wrong element.
            string script = String.Format(startupScript,
                                                btnLaunchTokenSettingsModalPopup.ClientID,
                                                ddlLongTokenTime.ClientID,
                                                ddlShortTokenTime.ClientID,
                                                txtSharedKey.ClientID,
                                                btnSaveTokenSettings.ClientID,
                                                btnTokenSettings.ClientID,
                                                chkUseToken.ClientID,
                                                btnEnableTokens.ClientID,
                                                lblTMessage.ClientID,
                                                lblMessage.ClientID,
                                                ((Control)loadTokenSettings).ClientID);

            // Registering under the fixed key "ClientIDs" means a second registration with the
            // same type and key is not added again.
            ScriptManager.RegisterStartupScript((Control)this, this.GetType(), "ClientIDs", script, true);

            //
            // Client side logic
            //
            chkUseToken.Attributes["onClick"] = "javascript:enableTokenService();";
        }
    }

    //This method loads the checkbox for the security related settings
    public bool LoadSettings()
    {
        // Accessing token infor in WSUtilites should be done under Arcgis Server account
        WindowsVistaImpersonation impUtils = new WindowsVistaImpersonation();

        try
        {
            // The impersonation is undone in the finally block even when reading configuration
            // throws, so the request thread never stays impersonated.
            impUtils.Impersonate();

            // Determine the token requirement
            ISite wa = AGSInstanceUtil.GetWebApplicationForTokensDirectory();

            string reqToken = WebConfigHelper.GetAppSettingsKeyFromConfig(wa, "RequireToken");
            // A missing or empty RequireToken value counts as unchecked. Any other value goes
            // through Convert.ToBoolean, which accepts only "True" or "False" in any letter case
            // and throws otherwise.
            if (String.IsNullOrEmpty(reqToken))
                chkUseToken.Checked = false;
            else
                chkUseToken.Checked = Convert.ToBoolean(reqToken);

            wa = AGSInstanceUtil.GetWebApplicationForSecurityDirectory();
            // The checkbox stays enabled only when the default membership provider's name contains
            // "windows" in any case. Any other provider leaves the stored value visible but
            // read-only.
            if (WebConfigHelper.GetDefaultProviderForMembership(wa).ToLower().Contains("windows") == false)
                chkUseToken.Enabled = false;
        }
        finally
        {
            impUtils.UndoImpersonation();
        }

        // Returns true whenever the method finishes, because any failure surfaces as an exception
        // rather than as a false result.
        return true;
    }

    #region Callback handlers
    protected void btnSave_Clicked(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;

        string shortTokenTime = btn.CallbackArguments["shorttokentime"];
        string longTokenTime = btn.CallbackArguments["longtokentime"];
        // The long time arrives from the dropdown in days and is converted to minutes below. For
        // example, "10" becomes 10 × 1440 = 14400. The short time is passed on unchanged.
        string sharedKey = btn.CallbackArguments["tokenkey"];

        // LongTokenTime is defined in minutes
        int longminutes = Convert.ToInt32(longTokenTime) * 1440;

        string errorMessage = "";
        WindowsVistaImpersonation impUtils = new WindowsVistaImpersonation();
        try
        {
            impUtils.Impersonate();
            // The final argument is always an empty string here.
            SecurityHelper.SaveTokenSettings(longminutes.ToString(), shortTokenTime, sharedKey, "");
        }

        catch (ConfigurationErrorsException)
        {
            // A configuration error is reported with the localized unauthorized text rather than
            // the exception's own message.
            errorMessage = Utility.MakeStringJavascriptSafe(ManagerResources.SecurityUnAuthorized);
        }
        catch (SecurityException se)
        {
            errorMessage = Utility.MakeStringJavascriptSafe(se.Message);
        }
        catch (Exception ex)
        {
            errorMessage = Utility.MakeStringJavascriptSafe(ex.Message);
        }
        finally
        {
            impUtils.UndoImpersonation();
        }

        // On success, errorMessage is still empty, so the client receives
        // hideTokenSettingsModalDialog(''). The text is made JavaScript-safe first because it is
        // placed inside single quotes.
        string script = String.Format("hideTokenSettingsModalDialog('{0}');", errorMessage);
        CallbackResultCollection cbResults = new CallbackResultCollection();
        cbResults.Add(new CallbackResult(null, null, "javascript", script));
        btn.CallbackResults.CopyFrom(cbResults);
    }

    protected void btnEnableTokens_Clicked(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;
        // The usetokens argument must be "True" or "False" in any letter case. This conversion
        // happens before the try block, so a bad value throws out of the handler.
        bool useTokens = Convert.ToBoolean(btn.CallbackArguments["usetokens"]);
        string errorMessage = "";

        WindowsVistaImpersonation impUtils = new WindowsVistaImpersonation();
        try
        {
            impUtils.Impersonate();
            SecurityHelper.EnableTokens(useTokens);
        }

        catch (ConfigurationErrorsException)
        {
            // Here the error text is wrapped in a full finishEnableTokens call. On success, the
            // script stays empty.
            errorMessage = String.Format("finishEnableTokens('{0}');", Utility.MakeStringJavascriptSafe(ManagerResources.SecurityUnAuthorized));
        }
        catch (Exception ex)
        {
            errorMessage = String.Format("finishEnableTokens('{0}');", Utility.MakeStringJavascriptSafe(ex.Message));
        }
        finally
        {
            impUtils.UndoImpersonation();
        }

        btn.CallbackResults.Add(new CallbackResult(null, null, "javascript", errorMessage));
    }

    protected void DoModalEventHandler(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;
        WindowsVistaImpersonation impUtils = new WindowsVistaImpersonation();

        try
        {
            // No catch block here: an exception reaches the caller, but only after the finally
            // block has undone the impersonation.
            impUtils.Impersonate();
            // The shared key result is copied first and the token times second, so the client
            // applies them in that order.
            btn.CallbackResults.CopyFrom(BindSharedKey());
            btn.CallbackResults.CopyFrom(BindTokenTimes());
        }

        finally
        {
            impUtils.UndoImpersonation();
        }
    }

    private CallbackResultCollection BindSharedKey()
    {
        ISite wa = AGSInstanceUtil.GetWebApplicationForTokensDirectory();

        string sharedKey = WebConfigHelper.GetAppSettingsKeyFromConfig(wa, "TokenKey");

        // Bind the readonly presentation for shared key
        TextBox sharedKeyControl = new TextBox();
        sharedKeyControl.Width = Unit.Pixel(200);
        // This control is rendered outside the page, so its id attribute becomes this ID. Using
        // the page control's ClientID keeps tokenKeyClientID from PreRender pointing at the new
        // element.
        sharedKeyControl.ID = txtSharedKey.ClientID;

        sharedKeyControl.Text = sharedKey;

        StringWriter sharedKeySW = new StringWriter();
        HtmlTextWriter skTextWriter = new HtmlTextWriter(sharedKeySW);
        // The rendered HTML is returned as a result that replaces the inner content of
        // SharedKeyPanel.
        sharedKeyControl.RenderControl(skTextWriter);

        string sharedKeyHtml = sharedKeySW.ToString();
        sharedKeySW.Close();

        CallbackResultCollection cr = new CallbackResultCollection();

        // Update the shared key 
        cr.Add(new CallbackResult(SharedKeyPanel as Control, "innercontent", sharedKeyHtml));

        return cr;
    }

    private CallbackResultCollection BindTokenTimes()
    {
        ISite wa = AGSInstanceUtil.GetWebApplicationForTokensDirectory();

        string longTokenTime = WebConfigHelper.GetAppSettingsKeyFromConfig(wa, "LongTokenTime");
        string shortTokenTime = WebConfigHelper.GetAppSettingsKeyFromConfig(wa, "ShortTokenTime");

        // When no values are stored, the defaults are 14400 minutes (shown as 10 days) and 60
        // minutes.
        if (String.IsNullOrEmpty(longTokenTime))
            longTokenTime = "14400";  // 10 days in minutes

        if (String.IsNullOrEmpty(shortTokenTime))
            shortTokenTime = "60";    // 1 hour in minutes

        // Bind the short and long tokens as ddl
        DropDownList shortTokenTimeDDL = new DropDownList();
        shortTokenTimeDDL.ID = ddlShortTokenTime.ClientID;
        shortTokenTimeDDL.Width = Unit.Pixel(150); /* adjust width to prevent wrap */
        DropDownList longTokenTimeDDL = new DropDownList();
        longTokenTimeDDL.ID = ddlLongTokenTime.ClientID;
        longTokenTimeDDL.Width = Unit.Pixel(150); /* adjust width to prevent wrap */
        // The short dropdown offers the minutes "1" through "60". A stored short time is selected
        // only if it matches one of these strings exactly.
        for (int i = 0; i < 60; i++)
        {
            shortTokenTimeDDL.Items.Add(Convert.ToString(i + 1));
        }

        shortTokenTimeDDL.SelectedValue = shortTokenTime;
        // The long dropdown receives the stored value in minutes. InitLongTokenTime converts it to
        // days before selecting it.
        InitLongTokenTime(longTokenTimeDDL, longTokenTime);

        // Render the DDLs
        StringWriter longSW = new StringWriter();
        HtmlTextWriter longTextWriter = new HtmlTextWriter(longSW);
        // Both dropdowns take their IDs from the page controls' ClientIDs, so the client script
        // variables find them after the panels are replaced.
        longTokenTimeDDL.RenderControl(longTextWriter);

        string longTokenTimeDDLHtml = longSW.ToString();
        longSW.Close();

        StringWriter shortSW = new StringWriter();
        HtmlTextWriter shortTextWriter = new HtmlTextWriter(shortSW);
        shortTokenTimeDDL.RenderControl(shortTextWriter);

        // Update the DDLs
        string shortTokenTimeDDLHtml = shortSW.ToString();
        shortSW.Close();

        CallbackResultCollection cr = new CallbackResultCollection();

        cr.Add(new CallbackResult(ShortTokenPanel as Control, "innercontent", shortTokenTimeDDLHtml));
        cr.Add(new CallbackResult(LongTokenPanel as Control, "innercontent", longTokenTimeDDLHtml));

        return cr;
    }

    /// <summary>
    /// The items are day counts and must stay in step with the multiplication by 1440 in
    /// btnSave_Clicked.
    /// </summary>
    private void InitLongTokenTime(DropDownList longDDL, string selectedValue)
    {
        longDDL.Items.Add("1");
        longDDL.Items.Add("2");
        longDDL.Items.Add("5");
        longDDL.Items.Add("10");
        longDDL.Items.Add("20");
        longDDL.Items.Add("30");         // 1 month = 30 days
        longDDL.Items.Add("60");        // 2 months
        longDDL.Items.Add("90");        // 3 months
        longDDL.Items.Add("180");        // 6 months
        longDDL.Items.Add("365");       // 1 year

        // Integer division turns minutes into whole days. For example, 14400 / 1440 = 10 selects
        // "10", and 43200 selects "30". A value such as 2000 minutes truncates to 1.
        longDDL.SelectedValue = (Convert.ToInt32(selectedValue) / 1440).ToString();
    }
    #endregion
}
