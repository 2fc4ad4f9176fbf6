// Stand-in for the maker's configuration parameters of a resource (UIParameter) and their choices: a choice is
// text (StringChoice) or a parameter of its own (UIParameterChoice, whose text form is the parameter as JSON).
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace ESRI.ArcGIS.ADF.Web.UI.WebControls
{
    public class UIParameter
    {
        public UIParameter(bool required, string label, string help, string defaultValue)
        {
            Required = required;
            Label = label;
            Help = help;
            DefaultValue = defaultValue;
            ChoiceSelectedIndex = -1;
        }

        public bool Required { get; set; }
        public string Label { get; set; }
        public string Help { get; set; }
        public string DefaultValue { get; set; }
        /// <summary>The choices, each in its text form (see Choice.Parse).</summary>
        public string[] Choices { get; set; }
        public int ChoiceSelectedIndex { get; set; }
        public string Width { get; set; }
        public UIParameter[] SubParameters { get; set; }

        internal Dictionary<string, object> ToDictionary()
        {
            Dictionary<string, object> value = new Dictionary<string, object>();
            value["Required"] = Required;
            value["Label"] = Label;
            value["Help"] = Help;
            value["DefaultValue"] = DefaultValue;
            value["Choices"] = Choices;
            value["ChoiceSelectedIndex"] = ChoiceSelectedIndex;
            value["Width"] = Width;
            if (SubParameters != null)
                value["SubParameters"] = System.Array.ConvertAll(SubParameters, p => p.ToDictionary());
            return value;
        }

        internal static UIParameter FromDictionary(Dictionary<string, object> value)
        {
            UIParameter parameter = new UIParameter(value["Required"] is bool && (bool)value["Required"], value["Label"] as string, value["Help"] as string, value["DefaultValue"] as string);
            object[] choices = value["Choices"] as object[];
            parameter.Choices = choices == null ? null : System.Array.ConvertAll(choices, c => c as string);
            parameter.ChoiceSelectedIndex = System.Convert.ToInt32(value["ChoiceSelectedIndex"]);
            parameter.Width = value["Width"] as string;
            object subParameters;
            if (value.TryGetValue("SubParameters", out subParameters) && subParameters is object[])
                parameter.SubParameters = System.Array.ConvertAll((object[])subParameters, p => FromDictionary((Dictionary<string, object>)p));
            return parameter;
        }
    }

    public abstract class Choice
    {
        /// <summary>The choice of a text form: a parameter's JSON ("{...}") or plain text.</summary>
        public static Choice Parse(string text)
        {
            if (text != null && text.StartsWith("{"))
                return new UIParameterChoice { ChoiceParameter = UIParameter.FromDictionary((Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(text)) };
            return new StringChoice { Text = text };
        }
    }

    public class StringChoice : Choice
    {
        public string Text { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }

    public class UIParameterChoice : Choice
    {
        public UIParameter ChoiceParameter { get; set; }

        public override string ToString()
        {
            return new JavaScriptSerializer().Serialize(ChoiceParameter == null ? null : ChoiceParameter.ToDictionary());
        }
    }
}
