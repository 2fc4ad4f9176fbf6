/*
 * Final page of a wizard that, on its first render, attaches client-side click scripts to the
 * Finish and Cancel buttons and the view-site checkbox. It reports a fixed step ID and takes
 * nothing from the application model.
 */
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.Geometry;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
using ESRI.ArcGIS.ADF.Web;
using ESRI.ArcGIS.ADF;
using System;
using System.Xml.Serialization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.Server;

public partial class Modules_Applications_Wizard_SummaryStep : ApplicationBuilderWizardStepBase
{   
    protected void Page_PreRender(object sender, EventArgs e)
    {
        // Handlers are attached only on the initial request, not on postbacks.
        if (!IsPostBack)
        {			
            btnFinish.Attributes["onclick"] = this.FinishButtonJavascript;
            btnCancel.Attributes["onclick"] = this.CancelButtonJavascript;
            // Passes the checkbox element itself to the client-side toggle function.
            chkViewSite.Attributes["onclick"] = "ToggleLaunchApplicationInNewWindow(this)";
        }        
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
    }

    #region Wizard Properties
    public override string WizardStepID { get { return "SummaryStep"; } }
    #endregion

    #region ApplicationBuilderWizardStepBase Overide
    /// <summary>
    /// Empty override: this step has no fields to fill from the model.
    /// </summary>
    public override void LoadFromModel(ADFWebApplication model)
    {
    }
    #endregion
}
