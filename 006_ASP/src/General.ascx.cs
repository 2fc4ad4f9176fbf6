/*
 * Answers a callback-button event by sending the browser a script call that shows a localized
 * error message. Profile and ApplicationInstance only cast the request's objects to typed forms.
 */
using System;

using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

using Resources;

using System.Web.Profile;

public class Applications_CreateKML_General : System.Web.UI.UserControl
{
    protected CallbackButton btnValidate;
    protected System.Web.UI.WebControls.Label Label4;
    protected System.Web.UI.WebControls.Label Label3;
    protected System.Web.UI.WebControls.Label Label27;
    protected System.Web.UI.WebControls.Label Label28;

    protected DefaultProfile Profile
    {
        get { return (DefaultProfile)this.Context.Profile; }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }
    
    protected void Page_Load(object sender, EventArgs e)
    {
        
    }

    /// <summary>
    /// Always sends the same message. The text is made JavaScript-safe so it can sit inside the
    /// script's single quotes. If sender is not a CallbackButton, sndr is null and the Add call
    /// throws.
    /// </summary>
    protected void Validate(object sender, EventArgs e)
    {
        CallbackButton sndr = sender as CallbackButton;       

        string errMessage = Utility.MakeStringJavascriptSafe(Resources.ManagerResources.CreateKMLErrMsg1);        
        string jsstring = string.Format("KmlWizard.SetResultMsg('{0}');", errMessage);

        sndr.CallbackResults.Add(new CallbackResult(null, null,
            "javascript",
            new object[] { jsstring }));
    }
}
