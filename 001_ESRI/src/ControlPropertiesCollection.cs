using System;
using System.Collections.Generic;

/// <summary>
/// The properties that a page's markup sets on each web control, kept by control type and by the
/// control's position among the controls of that type, so that only those are written back.
/// </summary>
[Serializable]
public class ControlPropertiesCollection
{
    private readonly Dictionary<string, List<string>> _setProperties = new Dictionary<string, List<string>>();

    private static string KeyOf(Type controlType, int controlInstance)
    {
        return controlType.FullName + "#" + controlInstance;
    }

    public void AddADFWebControlProperty(Type controlType, int controlInstance, string propertyName)
    {
        List<string> properties;
        string key = KeyOf(controlType, controlInstance);
        if (!_setProperties.TryGetValue(key, out properties))
            _setProperties[key] = properties = new List<string>();
        if (!properties.Contains(propertyName))
            properties.Add(propertyName);
    }

    public bool HasADFWebControlPropertyBeenSet(Type controlType, int controlInstance, string propertyName)
    {
        List<string> properties;
        return _setProperties.TryGetValue(KeyOf(controlType, controlInstance), out properties) && properties.Contains(propertyName);
    }
}
