// Stand-in for the maker's LayerFormatEditor: edits a layer's format (its LayerFormat as JSON in the browser).
// Applying sends a callback "layerFormat=<JSON>", which raises ApplyChanges with the format read back.
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.Display;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public class LayerFormatEditor : WebControl
    {
        public delegate void ApplyChangesEventHandler(object sender, LayerFormat layerFormat);

        public LayerFormatEditor() : base(HtmlTextWriterTag.Div) { }

        public event ApplyChangesEventHandler ApplyChanges;

        public Unit EditorHeight { get; set; }

        public override void RaiseCallbackEvent(string eventArgument)
        {
            base.RaiseCallbackEvent(eventArgument);
            LayerFormat format = new LayerFormat();
            format.FromJson(new JavaScriptSerializer().DeserializeObject(CallbackUtility.ParseStringIntoNameValueCollection(eventArgument)["layerFormat"] ?? "null") as Dictionary<string, object>);
            if (ApplyChanges != null)
                ApplyChanges(this, format);
        }
    }

    /// <summary>The image formats a map resource can be asked for, as the manager offers them.</summary>
    public enum WebImageFormat
    {
        PNG8,
        PNG24,
        PNG32,
        JPG,
        GIF,
        BMP
    }
}
