using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Script.Serialization;

/// <summary>
/// A property shown in a property editor: its id, label, value and help text, sent to the browser
/// as a JSON object. Subclasses add members to that object and read them back.
/// </summary>
[Serializable]
public class Property
{
    protected JavaScriptSerializer serializer = new JavaScriptSerializer();

    private string _propertyID;
    private string _labelText;
    private string _value;
    private string _helpText;

    // used for deserialization
    public Property()
    {
    }

    public Property(string propertyID, string labelText, string value, string helpText)
    {
        _propertyID = propertyID;
        _labelText = labelText;
        _value = value;
        _helpText = helpText;
    }

    public string PropertyID
    {
        get { return _propertyID; }
        set { _propertyID = value; }
    }

    public string LabelText
    {
        get { return _labelText; }
        set { _labelText = value; }
    }

    /// <summary>The value as the property's text box shows it.</summary>
    public string TextBoxValue
    {
        get { return _value; }
        set { _value = value; }
    }

    public string HelpText
    {
        get { return _helpText; }
        set { _helpText = value; }
    }

    /// <summary>The property as a JSON object, with the type's name so that FromJSON can tell it.</summary>
    public string ToJSON()
    {
        StringBuilder sb = new StringBuilder("{");
        sb.AppendFormat("\"Type\":{0},", serializer.Serialize(GetType().Name));
        sb.AppendFormat("\"PropertyID\":{0},", serializer.Serialize(_propertyID));
        sb.AppendFormat("\"LabelText\":{0},", serializer.Serialize(_labelText));
        sb.AppendFormat("\"HelpText\":{0},", serializer.Serialize(_helpText));
        // The additional members end with a comma, so the value comes last.
        sb.Append(GetAdditionalJSON());
        sb.Append(GetValueAsJSON());
        sb.Append("}");
        return sb.ToString();
    }

    /// <summary>Reads the members that ToJSON wrote.</summary>
    public void FromJSON(string json)
    {
        Dictionary<string, object> dict = serializer.DeserializeObject(json) as Dictionary<string, object>;
        if (dict == null)
            return;
        if (dict.ContainsKey("PropertyID")) _propertyID = dict["PropertyID"] as string;
        if (dict.ContainsKey("LabelText")) _labelText = dict["LabelText"] as string;
        if (dict.ContainsKey("HelpText")) _helpText = dict["HelpText"] as string;
        GetAdditionalFromJSONDictionary(dict);
        GetValueFromJSONDictionary(dict);
    }

    protected virtual string GetAdditionalJSON()
    {
        return string.Empty;
    }

    protected virtual string GetValueAsJSON()
    {
        return string.Format("\"Value\":{0}", serializer.Serialize(_value));
    }

    protected virtual void GetAdditionalFromJSONDictionary(Dictionary<string, object> dict)
    {
    }

    protected virtual void GetValueFromJSONDictionary(Dictionary<string, object> dict)
    {
        if (dict != null && dict.ContainsKey("Value"))
            _value = Convert.ToString(dict["Value"]);
    }
}
