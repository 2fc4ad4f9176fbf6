// Stand-in for the toolkit's AlwaysVisibleControlExtender: keeps the target control at a side of the window.
using System.Web.UI;

namespace AjaxControlToolkit
{
    public enum HorizontalSide { Left, Center, Right }

    public enum VerticalSide { Top, Middle, Bottom }

    [TargetControlType(typeof(Control))]
    public class AlwaysVisibleControlExtender : ExtenderControlBase
    {
        public HorizontalSide HorizontalSide { get; set; }
        public VerticalSide VerticalSide { get; set; }
        public int HorizontalOffset { get; set; }
        public int VerticalOffset { get; set; }
    }
}
