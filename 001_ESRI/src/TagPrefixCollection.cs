/*
 * Keeps an ordered list of TagPrefix entries, each with a name, namespace and assembly, and offers
 * lookups by name and namespace. Adding skips any entry whose name already exists, so a baseline
 * collection can be loaded first and later collections merged in without overriding it. The list
 * round-trips through both XML serialization and runtime serialization. For runtime serialization
 * it is flattened into a count plus indexed keys, and the deserialization constructor rebuilds it
 * from the same keys.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;

#region TagPrefixCollection

[Serializable]
public class TagPrefixCollection : IXmlSerializable, ISerializable
{
    public TagPrefixCollection() 
    {
        _tagPrefixes = new List<TagPrefix>();
    }

    public TagPrefixCollection(SerializationInfo info, StreamingContext context)
    {
        _tagPrefixes = new List<TagPrefix>();
        // Reads keys written by GetObjectData: with a count of 2 it reads Name0, Namespace0,
        // Assembly0, then Name1, Namespace1, Assembly1.
        int cnt = info.GetInt32("TagPrefixCount"); 
        for (int i = 0; i < cnt; i++)
        {
            string name  = info.GetString(string.Format("Name{0}", i));
            string namespace1 = info.GetString(string.Format("Namespace{0}", i));
            string assembly = info.GetString(string.Format("Assembly{0}", i));
            _tagPrefixes.Add(new TagPrefix(name, namespace1, assembly));
        }
    }

    public void AddTagPrefix(TagPrefix tfx)
    {
        // Name matching here is case-sensitive, unlike the namespace-based lookups, so "Esri" and
        // "esri" count as different names.
        TagPrefix tagPrefix = GetTagPrefixByName(tfx.Name);
        if(tagPrefix == null)
            _tagPrefixes.Add(tfx);
    }

    public void RemoveTagPrefix(TagPrefix tfx)
    {
        // List.Remove drops only the first equal element and does nothing when none matches.
        _tagPrefixes.Remove(tfx);   
    }

    public TagPrefix GetTagPrefixByName(string name)
    {
        TagPrefix retTFx = null;    
        foreach(TagPrefix tfx in _tagPrefixes)
        {
            // Returns the first match in insertion order, or null when none exists.
            if(string.Compare(tfx.Name, name) == 0)
            {
                retTFx = tfx;
                break;
            }
        }
        return retTFx;
    }

    public TagPrefix GetTagPrefixByNamespace(string nameSpace)
    {
        TagPrefix retTFx = null;
        foreach (TagPrefix tfx in _tagPrefixes)
        {
            if (string.Compare(tfx.Namespace, nameSpace, true) == 0)
            {
                retTFx = tfx;
                break;
            }
        }
        return retTFx;
    }

    public TagPrefix GetTagPrefixByNameAndNamespace(string name, string nameSpace)
    {
        TagPrefix retTFx = null;
        foreach (TagPrefix tfx in _tagPrefixes)
        {
            // Both comparisons ignore case, and the first entry matching both is returned.
            if (string.Compare(tfx.Name, name, true) == 0 && string.Compare(tfx.Namespace, nameSpace, true) == 0 )
            {
                retTFx = tfx;
                break;
            }
        }
        return retTFx;
    }

    public TagPrefix GetTagPrefixByNamespaceAndAssembly(string nameSpace, string assembly)
    {
        TagPrefix retTFx = null;
        foreach (TagPrefix tfx in _tagPrefixes)
        {
            // Matching compares the namespace only, ignoring case, and the first such entry is
            // returned.
            if (string.Compare(tfx.Namespace, nameSpace, true) == 0)
            {
                retTFx = tfx;
                break;
            }
        }
        return retTFx;
    }

    /// <summary>
    /// Method to incorporate additional tagprefix definitions from a separate coll
    /// because any additional definitions from the user config will have to be
    /// resolved after establishing baseline config file.
    /// </summary>
    /// <param name="coll"></param>
    public void IncorporateAdditionalTagPrefixes(TagPrefixCollection coll) 
    {
        if (coll != null)
        {
            // Entries go through AddTagPrefix one at a time, so any name already present keeps its
            // existing definition.
            foreach (TagPrefix tfx in coll.GetTagPrefixCollection())
            {
                AddTagPrefix(tfx); 
            }
        }
    }

    #region Properties

    private List<TagPrefix> _tagPrefixes;

    public List<TagPrefix> GetTagPrefixCollection()
    {
        // Returns the live list rather than a copy, so changes made by callers alter this
        // collection directly.
        return _tagPrefixes;
    }
    #endregion

    #region GetSchema

    public System.Xml.Schema.XmlSchema GetSchema()
    {
        // Returning null is the usual IXmlSerializable answer when no schema is supplied.
        return null;
    }

    #endregion

    #region ReadXml

    public void ReadXml(XmlReader reader)
    {
        // Any existing entries are replaced rather than merged.
        _tagPrefixes = new List<TagPrefix>();

        while (reader.Read())
        {
            // The first end tag ends the loop, and the extra Read moves the reader past it before
            // returning.
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                reader.Read();
                break;
            }

            // Each remaining node read starts a new entry that TagPrefix.ReadXml fills from the
            // reader's current position.
            TagPrefix tagPrefix = new TagPrefix();
            tagPrefix.ReadXml(reader);
            _tagPrefixes.Add(tagPrefix);
        }
    }

    #endregion

    #region WriteXml

    public void WriteXml(XmlWriter writer)
    {
        if(_tagPrefixes != null)
        {
            foreach(TagPrefix tfx in _tagPrefixes)
            {
                // Each entry is wrapped in its own TagPrefix element; no enclosing element is
                // written here.
                writer.WriteStartElement("TagPrefix");
                tfx.WriteXml(writer);
                writer.WriteEndElement(); 
            }
        }
    }

    #endregion

    #region ISerializable Members

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // A null list serializes as a count of zero, which the deserialization constructor reads
        // back as an empty list.
        int tagPrefixCount = _tagPrefixes == null ? 0 : _tagPrefixes.Count;
        info.AddValue("TagPrefixCount", tagPrefixCount);
        if (_tagPrefixes != null)
        {
            int i = 0;
            foreach (TagPrefix tfx in _tagPrefixes)
            {
                info.AddValue(string.Format("Name{0}",i), tfx.Name);
                info.AddValue(string.Format("Namespace{0}",i), tfx.Namespace);
                info.AddValue(string.Format("Assembly{0}",i), tfx.Assembly);
                i++; 
            }
        }
    }
    #endregion
}
#endregion
