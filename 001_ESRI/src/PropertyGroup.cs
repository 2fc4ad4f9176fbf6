/*
 * Saves the property groups of a MultipleChoiceProperty to JSON and reads them back.
 * PropertyGroup.ToDictionary builds a nested dictionary of the group's ID, label, properties and
 * sub-groups, and FromDictionary rebuilds a group from that shape. MultipleChoiceProperty adds its
 * SelectedIndex and its groups to the members that Property.ToJSON writes, then reads them back in
 * FromJSON. When a group is rebuilt, PropertyPanel.PropertyFromJSON recreates each property as the
 * class named by its "Type".
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

/// <summary>
/// A group of properties (and of groups of its own) that a MultipleChoiceProperty shows for one of its choices.
/// </summary>
[Serializable]
public class PropertyGroup
{
    public PropertyGroup(string id, string label)
    {
        ID = id;
        Label = label;
    }

    public string ID { get; set; }
    public string Label { get; set; }
    /// <summary>
    /// Properties and SubProperties stay null until the first Add call, and ToDictionary leaves out
    /// the matching key while they are null.
    /// </summary>
    public List<Property> Properties { get; set; }
    public List<PropertyGroup> SubProperties { get; set; }

    public void AddProperty(Property property)
    {
        if (Properties == null)
            Properties = new List<Property>();
        Properties.Add(property);
    }

    public void AddPropertyGroup(PropertyGroup group)
    {
        if (SubProperties == null)
            SubProperties = new List<PropertyGroup>();
        SubProperties.Add(group);
    }

    internal Dictionary<string, object> ToDictionary()
    {
        JavaScriptSerializer serializer = new JavaScriptSerializer();
        Dictionary<string, object> json = new Dictionary<string, object>();
        json["ID"] = ID;
        json["Label"] = Label;
        if (Properties != null)
            json["Properties"] = Properties.ConvertAll(p => serializer.DeserializeObject(p.ToJSON()));
        if (SubProperties != null)
            json["SubProperties"] = SubProperties.ConvertAll(g => g.ToDictionary());
        return json;
    }

    internal static PropertyGroup FromDictionary(Dictionary<string, object> json)
    {
        // ID and Label are read with the dictionary indexer, so a missing key throws
        // KeyNotFoundException.
        PropertyGroup group = new PropertyGroup(json["ID"] as string, json["Label"] as string);
        object items;
        // JavaScriptSerializer returns JSON arrays as object[]. Any other value leaves the group
        // with no items.
        if (json.TryGetValue("Properties", out items) && items is object[])
            foreach (object item in (object[])items)
                group.AddProperty(PropertyPanel.PropertyFromJSON(item as Dictionary<string, object>));
        if (json.TryGetValue("SubProperties", out items) && items is object[])
            foreach (object item in (object[])items)
                group.AddPropertyGroup(FromDictionary((Dictionary<string, object>)item));
        return group;
    }
}

/// <summary>
/// A property with several choices, each showing its own group of properties; SelectedIndex is the chosen one.
/// </summary>
[Serializable]
public class MultipleChoiceProperty : Property
{
    private List<PropertyGroup> _propertyGroups = new List<PropertyGroup>();

    // used for deserialization
    public MultipleChoiceProperty() { }

    public MultipleChoiceProperty(string propertyID, string labelText, string helpText, int selectedIndex)
        : base(propertyID, labelText, string.Empty, helpText)
    {
        // The base value is empty because the choice is held in SelectedIndex.
        SelectedIndex = selectedIndex;
    }

    public int SelectedIndex { get; set; }

    public List<PropertyGroup> PropertyGroups
    {
        get { return _propertyGroups; }
    }

    protected override string GetAdditionalJSON()
    {
        // The trailing comma is needed because Property.ToJSON appends the value member right
        // after this text. For example, SelectedIndex 1 gives
        // "\"SelectedIndex\":1,\"PropertyGroups\":[...],".
        return string.Format("\"SelectedIndex\":{0},\"PropertyGroups\":{1},", SelectedIndex, serializer.Serialize(_propertyGroups.ConvertAll(g => g.ToDictionary())));
    }

    protected override void GetAdditionalFromJSONDictionary(Dictionary<string, object> dict)
    {
        if (dict.ContainsKey("SelectedIndex"))
            SelectedIndex = Convert.ToInt32(dict["SelectedIndex"]);
        // Groups are appended to the existing list. The parameterless constructor starts with an
        // empty list.
        object[] groups = dict.ContainsKey("PropertyGroups") ? dict["PropertyGroups"] as object[] : null;
        if (groups != null)
            foreach (object group in groups)
                _propertyGroups.Add(PropertyGroup.FromDictionary((Dictionary<string, object>)group));
    }
}
