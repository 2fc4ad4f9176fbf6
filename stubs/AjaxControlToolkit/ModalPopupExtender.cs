// Stand-in for the toolkit's ModalPopupExtender: shows a panel as a modal dialog when the target control is clicked.
using System.Web.UI;

namespace AjaxControlToolkit
{
    [TargetControlType(typeof(Control))]
    public class ModalPopupExtender : ExtenderControlBase
    {
        public string PopupControlID { get; set; }
        public string OkControlID { get; set; }
        public string CancelControlID { get; set; }
        public string OnOkScript { get; set; }
        public string OnCancelScript { get; set; }
        public string BackgroundCssClass { get; set; }
        public int X { get; set; } = -1;
        public int Y { get; set; } = -1;
    }
}
