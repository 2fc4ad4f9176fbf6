// Stand-in for the Windows directory (ADSI "WinNT://" paths), which does not exist here: computers, the domain,
// users and their groups come from the host accounts file (HostAccounts). Called members only.
using System;
using System.Runtime.InteropServices;

namespace WindowsHost.DirectoryServices
{
    public partial class DirectoryEntry
    {
        private const string WinNT = "WinNT://";
        private string path = "";

        public DirectoryEntry() { }

        public DirectoryEntry(string path)
        {
            Path = path;
        }

        /// <summary>Wraps an entry that Invoke returned.</summary>
        public DirectoryEntry(object adsObject)
            : this(((DirectoryEntry)adsObject).Path)
        {
        }

        public string Path
        {
            get { return path; }
            set { path = value ?? ""; }
        }

        /// <summary>The path's segments after the provider: domain[/computer-or-user].</summary>
        private string[] Segments
        {
            get
            {
                string rest;
                if (path.StartsWith(WinNT, StringComparison.OrdinalIgnoreCase))
                    rest = path.Substring(WinNT.Length);
                else if (IsIis)
                    rest = path.Substring(Iis.Length);
                else
                    throw new COMException("Unknown directory provider: " + path);
                int comma = rest.IndexOf(',');
                if (comma >= 0)
                    rest = rest.Substring(0, comma);
                return rest.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        public string Name
        {
            get
            {
                string[] segments = Segments;
                return segments.Length == 0 ? "" : segments[segments.Length - 1];
            }
        }

        /// <summary>A computer's parent is the host's domain; the domain has none.</summary>
        public DirectoryEntry Parent
        {
            get
            {
                string[] segments = Segments;
                string domain = HostAccounts.DomainName;
                if (segments.Length == 1 && !string.Equals(segments[0], domain, StringComparison.OrdinalIgnoreCase))
                    return new DirectoryEntry(WinNT + domain);
                if (segments.Length > 1)
                    return new DirectoryEntry(WinNT + string.Join("/", segments, 0, segments.Length - 1));
                return null;
            }
        }

        public DirectoryEntries Children
        {
            get { return new DirectoryEntries(this); }
        }

        /// <summary>"groups" on a user entry: the groups the accounts file gives the user; "members" on a group
        /// entry: the users the accounts file puts in the group.</summary>
        public object Invoke(string methodName, params object[] args)
        {
            if (methodName == "members")
                return GroupMembers();
            if (methodName == "Add" || methodName == "SetPassword" || methodName == "Put")
                return InvokeChange(methodName, args);
            if (methodName != "groups")
                throw new COMException("Unknown directory method: " + methodName);
            string[] segments = Segments;
            string domain = segments.Length > 1 ? segments[0] : null;
            string[] groups = HostAccounts.GetGroups(Name, domain);
            DirectoryEntry[] entries = new DirectoryEntry[groups.Length];
            for (int i = 0; i < groups.Length; i++)
                entries[i] = new DirectoryEntry(WinNT + HostAccounts.DomainName + "/" + groups[i] + ",group");
            return entries;
        }
    }

    public partial class DirectoryEntries
    {
        private readonly DirectoryEntry parent;

        internal DirectoryEntries(DirectoryEntry parent)
        {
            this.parent = parent;
        }

        public DirectoryEntry Find(string name, string schemaClassName)
        {
            if (parent.IsIis)
                return parent.IisFind(name);
            if (schemaClassName == "user" && !HostAccounts.UserExists(name, parent.Name))
                throw new COMException("The user name could not be found: " + name);
            return new DirectoryEntry(parent.Path.TrimEnd('/') + "/" + name);
        }
    }
}
