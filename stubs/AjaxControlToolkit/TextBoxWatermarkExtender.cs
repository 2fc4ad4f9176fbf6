// Stand-in for the toolkit's TextBoxWatermarkExtender: shows a hint in an empty text box (the hint is kept on the
// server; no client behaviour is sent).
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    [System.Web.UI.TargetControlType(typeof(TextBox))]
    public class TextBoxWatermarkExtender : ExtenderControlBase
    {
        public string WatermarkText { get; set; }
    }
}
