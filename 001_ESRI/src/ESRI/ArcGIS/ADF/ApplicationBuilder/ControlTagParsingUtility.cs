using System.Security;
using System.Text.RegularExpressions;

namespace ESRI.ArcGIS.ADF.ApplicationBuilder
{
    /// <summary>
    /// Edits a control's markup tag ("&lt;prefix:Type ID=".." runat="server" Name="value" /&gt;") as text.
    /// </summary>
    public static class ControlTagParsingUtility
    {
        /// <summary>The tag with the property set to the value (added after the tag name when missing).</summary>
        public static string SetProperty(string controlTag, string propertyName, string value)
        {
            string attribute = propertyName + "=\"" + SecurityElement.Escape(value ?? string.Empty) + "\"";
            Regex existing = new Regex("\\s" + Regex.Escape(propertyName) + "=\"[^\"]*\"");
            if (existing.IsMatch(controlTag))
                return existing.Replace(controlTag, " " + attribute, 1);
            Match name = Regex.Match(controlTag, "^\\s*<[\\w:.]+");
            return name.Success ? controlTag.Insert(name.Length, " " + attribute) : controlTag;
        }
    }
}
