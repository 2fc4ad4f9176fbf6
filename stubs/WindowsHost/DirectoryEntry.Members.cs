// Stand-in for the Windows directory (see DirectoryEntry.cs): the class of an entry, its properties, its children and
// the members of a group, from the host accounts file (WinNT://) and the web server's metabase stand-in (IIS://).
using System;
using System.Collections;
using System.Collections.Generic;

namespace WindowsHost.DirectoryServices
{
    public partial class DirectoryEntry
    {
        /// <summary>"User", "Group" or "Computer" for WinNT entries (from the ",class" suffix, else from the accounts
        /// file); IIsWebService, IIsWebServer or IIsWebVirtualDir for IIS entries.</summary>
        public string SchemaClassName
        {
            get
            {
                if (IsIis)
                    return IisSchemaClassName;
                int comma = path.IndexOf(',');
                if (comma >= 0)
                {
                    string kind = path.Substring(comma + 1).Trim();
                    return kind.Length == 0 ? kind : char.ToUpperInvariant(kind[0]) + kind.Substring(1).ToLowerInvariant();
                }
                string[] segments = Segments;
                if (segments.Length > 1 && HostAccounts.UserExists(segments[segments.Length - 1], segments[0]))
                    return "User";
                return segments.Length > 1 ? "Group" : "Computer";
            }
        }

        public PropertyCollection Properties
        {
            get { return new PropertyCollection(IsIis ? IisProperties() : new Dictionary<string, object>()); }
        }

        public void Close() { }

        /// <summary>A computer's or the domain's children: the users and the groups of the accounts file.</summary>
        internal DirectoryEntry[] WinNTChildren()
        {
            List<DirectoryEntry> children = new List<DirectoryEntry>();
            if (Segments.Length != 1)
                return children.ToArray();
            foreach (string user in HostAccounts.GetUserNames())
                children.Add(new DirectoryEntry(WinNT + Name + "/" + user + ",user"));
            foreach (string group in HostAccounts.GetGroupNames())
                children.Add(new DirectoryEntry(WinNT + Name + "/" + group + ",group"));
            return children.ToArray();
        }

        private DirectoryEntry[] GroupMembers()
        {
            string[] segments = Segments;
            string domain = segments.Length > 1 ? segments[0] : HostAccounts.DomainName;
            List<DirectoryEntry> members = new List<DirectoryEntry>();
            foreach (string user in HostAccounts.GetMembers(Name))
                members.Add(new DirectoryEntry(WinNT + domain + "/" + user + ",user"));
            return members.ToArray();
        }
    }

    public partial class DirectoryEntries : IEnumerable
    {
        public IEnumerator GetEnumerator()
        {
            return (parent.IsIis ? parent.IisChildren() : parent.WinNTChildren()).GetEnumerator();
        }
    }

    /// <summary>The properties of an entry, by name.</summary>
    public class PropertyCollection
    {
        private readonly Dictionary<string, object> values;

        internal PropertyCollection(Dictionary<string, object> values)
        {
            this.values = values;
        }

        public PropertyValueCollection this[string name]
        {
            get
            {
                object value;
                values.TryGetValue(name, out value);
                return new PropertyValueCollection(value);
            }
        }
    }

    /// <summary>The value(s) of one property: a single value, or an object array when there are several.</summary>
    public class PropertyValueCollection
    {
        private readonly object value;

        internal PropertyValueCollection(object value)
        {
            this.value = value;
        }

        public object Value
        {
            get { return value; }
        }

        public int Count
        {
            get { return value == null ? 0 : value is object[] ? ((object[])value).Length : 1; }
        }

        public object this[int index]
        {
            get { return value is object[] ? ((object[])value)[index] : index == 0 && value != null ? value : throw new ArgumentOutOfRangeException("index"); }
        }
    }
}
