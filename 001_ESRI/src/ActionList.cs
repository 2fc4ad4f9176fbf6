/*
 * Holds an ordered list of ActionBase objects that can be saved and restored through XML
 * serialization and through .NET runtime serialization. WriteXml emits one Actions element with an
 * Action child per item, tagged with the item's assembly-qualified type name. ReadXml uses that
 * name to recreate each item and then lets the item read its own content. GetObjectData and the
 * serialization constructor pair up through an ActionsCount entry and the keys Action0, Action1
 * and so on, so both sides must keep the same key names.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Schema;
using System.Xml.Serialization;

[Serializable]
public class ActionList : System.Collections.Generic.List<ActionBase>, IXmlSerializable, ISerializable
{
    public ActionList()
    {
    }

    /// <summary>
    /// Reads entries in index order, so the list keeps the order GetObjectData wrote. Null entries
    /// are skipped, so three stored entries with one null give a list of two.
    /// </summary>
    public ActionList(SerializationInfo info, StreamingContext context)
    {
        int count = info.GetInt32("ActionsCount");
        for (int i = 0; i < count; i++)
        {
            ActionBase action = (ActionBase)info.GetValue(string.Format("Action{0}", i), typeof(ActionBase));
            if (action != null)
                this.Add(action);
        }
    }

    /// <summary>Adds an action of a group of actions (the list keeps them in the order they are added).</summary>
    public void Add(ActionBase action, ActionCategory category)
    {
        Add(action);
    }

    #region IXmlSerializable Members

    public XmlSchema GetSchema()
    {
        return null;
    }

    public void ReadXml(System.Xml.XmlReader reader)
    {
        if (!reader.IsEmptyElement)
        {
            reader.ReadStartElement("Actions");
            ActionBase action = null;

            // Loops while the reader sits on an Action element and stops at the first sibling with
            // any other name. Each type is resolved from the name WriteXml wrote, so that type
            // needs a public parameterless constructor for Activator.CreateInstance.
            while (reader.Name == "Action")
            {
                // Create the action with the info from the Type attribute
                Type actionType = Type.GetType(reader.GetAttribute("Type"));
                action = (ActionBase)Activator.CreateInstance(actionType);

                action.ReadXml(reader);

                if (action != null)
                {
                    Add(action);
                }
                // Moves one node past where the action's own ReadXml left the reader, so the loop
                // tests the next element's name.
                reader.Read();
            }
        }
        // Consumes the closing Actions tag, or the whole element when it was written empty.
        reader.Read();
    }

    public void WriteXml(System.Xml.XmlWriter writer)
    {
        if (writer != null)
        {
            writer.WriteStartElement("Actions");

            foreach (ActionBase action in this)
            {
                writer.WriteStartElement("Action");
                writer.WriteAttributeString("Type", action.GetType().AssemblyQualifiedName);

                action.WriteXml(writer);

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }
    }

    #endregion

    #region ISerializable Members

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        int i = 0;
        // The count is written first so the constructor knows how many numbered keys to read.
        info.AddValue("ActionsCount", this.Count);
        foreach (ActionBase action in this)
        {
            info.AddValue(string.Format("Action{0}", i), action);
            i++;
        }
    }

    #endregion
}
