/*
 * Lets code outside this user control reach two of its child controls, a service-type dropdown and
 * a label, through read-only properties.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.VisualBasic;

using ESRI.ArcGIS;
using _ArcGISServer = ESRI.ArcGIS.Server;

public partial class Services_UserControls_ServiceGeneral : System.Web.UI.UserControl {
    /// <summary>
    /// Hands back ddlServiceType itself, so callers act on the live dropdown.
    /// </summary>
    public System.Web.UI.WebControls.DropDownList ServicesDropDown {
        get { return this.ddlServiceType; }
    }

    /// <summary>
    /// Returns ServiceGeneralLabel.
    /// </summary>
    public System.Web.UI.WebControls.Label lblServiceGeneral {
        get { return this.ServiceGeneralLabel; }
    }
}
