// Stand-in for the maker's LayerFormat: how a layer's features are shown when found (a title and contents that
// name the layer's fields as {Field}), read and written as JSON by the layer format editor.
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Script.Serialization;

namespace ESRI.ArcGIS.ADF.Web.Display
{
    [Serializable]
    public class LayerFieldCollection : List<string>
    {
        public LayerFieldCollection() { }

        public LayerFieldCollection(IEnumerable<string> fields) : base(fields) { }

        /// <summary>Contents that show every field: "Name: {Name}", one a line (HTML breaks when asked).</summary>
        public string GetDefaultContents(bool html)
        {
            StringBuilder contents = new StringBuilder();
            foreach (string field in this)
                contents.AppendFormat("{0}{1}: {{{1}}}", contents.Length == 0 ? "" : (html ? "<br/>" : "\n"), field);
            return contents.ToString();
        }
    }

    [Serializable]
    public class LayerFormat
    {
        public LayerFormat()
        {
            Fields = new LayerFieldCollection();
        }

        public string Title { get; set; }
        /// <summary>The contents; null when they are the fields' default contents.</summary>
        public string Contents { get; set; }
        public LayerFieldCollection Fields { get; set; }

        public string ToJson()
        {
            Dictionary<string, object> json = new Dictionary<string, object>();
            json["Title"] = Title;
            json["Contents"] = Contents ?? Fields.GetDefaultContents(true);
            json["Fields"] = Fields;
            return new JavaScriptSerializer().Serialize(json);
        }

        public void FromJson(Dictionary<string, object> json)
        {
            if (json == null)
                return;
            object value;
            if (json.TryGetValue("Title", out value))
                Title = value as string;
            if (json.TryGetValue("Contents", out value))
                Contents = value as string;
            if (json.TryGetValue("Fields", out value) && value is object[])
                Fields = new LayerFieldCollection(Array.ConvertAll((object[])value, Convert.ToString));
        }
    }
}
