/*
 * Answers the two server callbacks of a publishing wizard step: one validates the chosen resource,
 * the other finishes the wizard. Each handler passes the callback's argument string to Validate or
 * SelectResourceResult, then returns the resulting fields to the page as an ampersand-joined
 * key=value string in ResultData.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Globalization;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

/// <summary>
/// Summary description for PublishGISResource.
/// </summary>
public partial class Modules_Services_Wizard_PublishGISResource : ServiceBaseWizardStep
{

    protected void Page_Load(object sender, System.EventArgs e)
    {
        
    }

    protected override void OnInit(EventArgs e)
    {
        base.OnInit(e);
        // The callback buttons whose Clicked events reach the handlers below are created here.
        BuildControls();
    }

    protected void ValidateResource(object sender, CallbackButtonClickEventArgs args)
    {
        CBArgs result = new CBArgs();
        result = this.Validate(args.Argument);
        // The validate reply ends with isToolbox, while the finish reply below sends serviceType
        // in that place.
        args.ResultData = String.Format(CultureInfo.CurrentCulture, "path={0}&folder={1}&name={2}&isNewFolder={3}&isRDS={4}&isToolbox={5}",
            result.ResourcePath, result.Folder, result.ServiceName, result.UseNewFolder, result.IsRasterDataSet, result.IsToolbox);
    }

    protected void FinishWizard(object sender, CallbackButtonClickEventArgs args)
    {
        CBArgs result = new CBArgs();
        result = this.SelectResourceResult(args.Argument);
        args.ResultData = String.Format(CultureInfo.CurrentCulture, "path={0}&folder={1}&name={2}&isNewFolder={3}&isRDS={4}&serviceType={5}",
            result.ResourcePath, result.Folder, result.ServiceName, result.UseNewFolder, result.IsRasterDataSet, result.ServiceType);
    }
}
