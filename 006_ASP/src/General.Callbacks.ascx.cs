/*
 * Handles the validate button's callback: it reads the "kmllink" callback argument, checks it with
 * KMLLink.VerifyKml, and, when that returns null, adds a JavaScript result that shows the
 * localized "broken_link" text from the ManagerResources global resources in a browser alert.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;

public partial class Applications_CreateKML_General : System.Web.UI.UserControl
{


    #region Button Callback Methods

    protected void Validate(object sender, ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonEventArgs e)
    {
        ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton btn = sender as ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton;
        string kmlLink = btn.CallbackArguments["kmllink"];
        ESRI.ArcGIS.ADF.Manager.KMLLink link = ESRI.ArcGIS.ADF.Manager.KMLLink.VerifyKml(kmlLink);
        // A non-null link adds no callback result, so the client sees nothing when the link
        // verifies.
        if (link == null)
        {
            ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResult res = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResult();
            res.JavaScript = "alert('" + (string)GetGlobalResourceObject("ManagerResources", "broken_link") + "');";
            btn.CallbackResults.Add(res);
        }
    }

    #endregion


}
