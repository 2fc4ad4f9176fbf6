using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Web.Script.Serialization;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

/// <summary>
/// A property editor: the browser shows its properties (sent as JSON, see Property.ToJSON) and sends a callback
/// when one is changed: "EventArg=propertyChange&amp;propertyID=..&amp;oldValue=..&amp;newValue=..&amp;properties=[..]"
/// (the properties as the browser holds them), which raises PropertyChange.
/// </summary>
public class PropertyPanel : ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl
{
    public delegate void PropertyChangeEventHandler(object sender, PropertyChangeEventArgs args);

    private List<Property> _properties = new List<Property>();

    public event PropertyChangeEventHandler PropertyChange;

    public List<Property> Properties
    {
        get { return _properties; }
        set { _properties = value ?? new List<Property>(); }
    }

    /// <summary>The properties as a JSON array.</summary>
    public string GetPropertiesAsJSON()
    {
        StringBuilder json = new StringBuilder("[");
        foreach (Property property in _properties)
            json.Append(json.Length > 1 ? "," : "").Append(property.ToJSON());
        return json.Append("]").ToString();
    }

    public override void RaiseCallbackEvent(string eventArgument)
    {
        base.RaiseCallbackEvent(eventArgument);
        NameValueCollection values = CallbackUtility.ParseStringIntoNameValueCollection(eventArgument);
        if (values["EventArg"] != "propertyChange" || PropertyChange == null)
            return;
        List<Property> properties = new List<Property>();
        object[] items = new JavaScriptSerializer().DeserializeObject(values["properties"] ?? "[]") as object[];
        foreach (object item in items ?? new object[0])
            properties.Add(PropertyFromJSON(item as Dictionary<string, object>));
        PropertyChange(this, new PropertyChangeEventArgs(values["propertyID"], values["oldValue"], values["newValue"], properties));
    }

    /// <summary>The property of a JSON object that Property.ToJSON wrote (its "Type" names the class).</summary>
    internal static Property PropertyFromJSON(Dictionary<string, object> json)
    {
        Type type = json != null && json.ContainsKey("Type") ? typeof(Property).Assembly.GetType(Convert.ToString(json["Type"])) : null;
        Property property = type != null && typeof(Property).IsAssignableFrom(type) ? (Property)Activator.CreateInstance(type) : new Property();
        property.FromJSON(new JavaScriptSerializer().Serialize(json));
        return property;
    }
}

/// <summary>A change of one property of a PropertyPanel, with all its properties.</summary>
public class PropertyChangeEventArgs : EventArgs
{
    public PropertyChangeEventArgs(string propertyID, string oldValue, string newValue, List<Property> properties)
    {
        PropertyID = propertyID;
        OldValue = oldValue;
        NewValue = newValue;
        Properties = properties;
    }

    public string PropertyID { get; private set; }
    public string OldValue { get; private set; }
    public string NewValue { get; private set; }
    public List<Property> Properties { get; private set; }
}
