using System;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using WebControl = System.Web.UI.WebControls.WebControl;

    /// <summary>
    /// A ZoomLevelConfigurator control used for configuring the zoom level settings of a component,
    /// such as the CoordinateBar, Overview, etc.
    /// </summary>
    public class ZoomLevelConfigurator : WebControl
    {
        protected override void CreateChildControls()
        {
            // Clears before rebuilding so that any repeated call does not duplicate the
            // description table.
            this.Controls.Clear();

            Table tbl = new Table();
            this.Controls.Add(tbl);

            TableRow row = new TableRow();
            tbl.Rows.Add(row);

            TableCell cell = new TableCell();
            row.Cells.Add(cell);
            cell.Style[HtmlTextWriterStyle.PaddingBottom] = "6px";

            Label zoomDescr = new Label();
            cell.Controls.Add(zoomDescr);
            zoomDescr.Text = Resources.ManagerResources.ZoomLevelDescription;
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            // Rendered hidden; the client-side object is expected to show it.
            writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, "white");
        }




        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }

        // Method - OnPreRender
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Same pattern as the other manager controls: the client object is created on full
            // page loads only.
            if ( !ScriptManager.GetCurrent(Page).IsInAsyncPostBack)
            {
                RegisterScriptControl();
            }
        }


        // Method - RegisterScriptControl  
        // Expose each ASP.NET AJAX Control as object defined in javascript file
        private void RegisterScriptControl()
        {
            // Generate the JavaScript for the extender and 
            // register it as a startup script.
            StringBuilder script = new StringBuilder();
            script.AppendLine("Sys.Application.add_init(function() {");
            script.AppendLine(GetExtenderScript());
            script.AppendLine("});");

            ScriptManager.RegisterStartupScript(this, this.GetType(), ID + "_startup", script.ToString(), true);
        }


        #region Private Methods

        /// <summary>
        /// Get all properties and settings for this control serialized as a javascript object (JSON). This JSON will
        /// be fed to the ESRI.ADF.UI.ZoomLevelConfigurator Client object as its argument.
        /// </summary>
        /// <returns></returns>
        private string GetExtenderScript()
        {
            StringBuilder sb = new StringBuilder();
            // The doubled braces produce an empty options object "{}" inside the format string.
            sb.AppendFormat("$create(ESRI.ADF.UI.ZoomLevelConfigurator,{{}}, null, null, $get('{0}'));",
                this.ClientID);

            return sb.ToString();
        }



        #endregion 
    }
