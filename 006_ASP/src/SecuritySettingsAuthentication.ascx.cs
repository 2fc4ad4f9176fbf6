/*
 * Code-behind for the Windows authentication wizard step. If building child controls throws
 * FileNotFoundException, the step shows the WindowsStoreRequirementsFailed message instead of
 * failing the page.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using ESRI.ArcGIS.ADF.Manager.Framework;

public partial class modules_security_wizard_securitysettingsauthentication_ascx : NAMUserControl
{
    protected override void CreateChildControls()
    {
        try
        {
            base.CreateChildControls();
        }
        catch (FileNotFoundException)
        {
            SecurityWizard.DisplayMessage(this, WizardMessages.WindowsStoreRequirementsFailed);
        }
    }
}
