using System;

/// <summary>
/// A field of a mobile project's feature layer: its name, its .NET data type and the alias the
/// mobile application shows.
/// </summary>
[Serializable]
public class FieldSettings
{
    public FieldSettings()
    {
    }

    public FieldSettings(string name, Type dataType, string alias)
    {
        Name = name;
        DataType = dataType;
        Alias = alias;
    }

    public string Name { get; set; }
    public Type DataType { get; set; }
    public string Alias { get; set; }
}
