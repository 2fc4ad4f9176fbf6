// Stand-in for the maker's ControlInfo: a control's markup tag (or only its tag name) and type, from which an
// instance is made with the tag's attributes as its properties.
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;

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
            if (TagName != null && TagName.TrimStart().StartsWith("<"))
            {
                ESRI.ArcGIS.ADF.XmlHelper xml = new ESRI.ArcGIS.ADF.XmlHelper();
                foreach (Match attribute in Regex.Matches(TagName, "\\s([\\w:.-]+)=\"([^\"]*)\""))
                {
                    PropertyDescriptor property = TypeDescriptor.GetProperties(control)[attribute.Groups[1].Value];
                    if (property != null && !property.IsReadOnly)
                        property.SetValue(control, property.Converter.ConvertFromInvariantString(xml.Decode(attribute.Groups[2].Value)));
                }
            }
            else if (webControl != null && string.IsNullOrEmpty(webControl.ID))
                webControl.ID = TagName;
            return control;
        }
    }
}
