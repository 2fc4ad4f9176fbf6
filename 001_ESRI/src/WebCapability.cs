using System;

/// <summary>
/// One operation that a service or extension can offer over the web (for example "Map" or "Query"),
/// and whether it is enabled.
/// </summary>
[Serializable]
public class WebCapability
{
    public WebCapability()
    {
    }

    public WebCapability(string name, bool enabled)
    {
        Name = name;
        Enabled = enabled;
    }

    public string Name { get; set; }
    public bool Enabled { get; set; }
}
