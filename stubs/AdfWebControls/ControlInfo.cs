// Stand-in for the maker's ControlInfo: a control's tag name and type, from which an instance is made.
using System;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public class ControlInfo
    {
        public ControlInfo(string tagName, Type controlType)
        {
            TagName = tagName;
            ControlType = controlType;
        }

        public string TagName { get; private set; }
        public Type ControlType { get; private set; }

        public object CreateInstance()
        {
            object control = Activator.CreateInstance(ControlType);
            System.Web.UI.Control webControl = control as System.Web.UI.Control;
            if (webControl != null && string.IsNullOrEmpty(webControl.ID))
                webControl.ID = TagName;
            return control;
        }
    }
}
