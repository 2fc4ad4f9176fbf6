/*
 * Base for named data source settings: holds one changeable name and compares and equates
 * instances by that name alone, so every subclass sorts and matches by name only.
 */
using System;

[Serializable()]
public class DataSourceSettings : IComparable<DataSourceSettings>, IEquatable<DataSourceSettings>
{
    private string m_name = string.Empty;

    internal DataSourceSettings(string name)
    {
        m_name = name;
    }

    public string Name
    {
        get { return m_name; }
        set { m_name = value; }
    }

    #region IComparable<DataSourceSettings> Members

    /// <summary>
    /// Uses string.CompareTo, which compares by culture; a null other, or a null Name on either
    /// side, throws.
    /// </summary>
    public int CompareTo(DataSourceSettings other)
    {
        return this.Name.CompareTo(other.Name);
    }

    #endregion

    #region IEquatable<DataSourceSettings> Members

    public bool Equals(DataSourceSettings other)
    {
        return (this.CompareTo(other) == 0);
    }

    #endregion
}
