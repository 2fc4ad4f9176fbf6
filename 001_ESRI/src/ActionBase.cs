using System;
using System.Xml;

/// <summary>
/// An action that a web application's model runs when it is saved (for example copying or deleting a
/// folder). An ActionList keeps each action with its type name and creates it again from that name.
/// </summary>
[Serializable]
public abstract class ActionBase
{
    public virtual ActionType ActionType
    {
        get { return ActionType.UNDEFINED; }
    }

    /// <summary>Reads the action's values from its Action element.</summary>
    public abstract void ReadXml(XmlReader reader);

    /// <summary>Writes the action's values into its Action element.</summary>
    public abstract void WriteXml(XmlWriter writer);
}
