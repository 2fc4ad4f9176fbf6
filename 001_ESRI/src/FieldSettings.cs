using System;

/// <summary>
/// A field of a mobile project's feature layer, as the mobile services step lists it: its name, its
/// .NET data type, whether the service keeps it read-only, the alias the mobile application shows,
/// and whether it is viewed and edited there. Two settings of one name are the same field.
/// </summary>
[Serializable]
public class FieldSettings
{
    public FieldSettings(string name)
    {
        Name = name;
    }

    /// <summary>A copy, for the lists of viewed and edited fields that the page builds from the layer's fields.</summary>
    public FieldSettings(FieldSettings other)
    {
        Name = other.Name;
        Alias = other.Alias;
        DataType = other.DataType;
        ReadOnly = other.ReadOnly;
        View = other.View;
        Edit = other.Edit;
    }

    public string Name { get; set; }
    public string Alias { get; set; }
    public Type DataType { get; set; }
    public bool ReadOnly { get; set; }
    public bool View { get; set; }
    public bool Edit { get; set; }

    /// <summary>Settings of the same field: the lists of viewed and edited fields hold copies, found by the name.</summary>
    public override bool Equals(object obj)
    {
        FieldSettings other = obj as FieldSettings;
        return other != null && other.Name == Name;
    }

    public override int GetHashCode()
    {
        return Name == null ? 0 : Name.GetHashCode();
    }
}
