// Stand-in for the Windows directory (see DirectoryEntry.cs): the changes made through WinNT:// entries - a new local
// user (Children.Add, SetPassword, Put, CommitChanges), a removed user, a user added to a group - written to the host
// accounts file (HostAccounts).
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace WindowsHost.DirectoryServices
{
    public partial class DirectoryEntry
    {
        private const int ErrorUserAlreadyExists = -2147022672;
        internal const int ErrorUserNotFound = -2147022675;

        /// <summary>The properties of a user not yet written (null for an existing entry).</summary>
        private Dictionary<string, string> newUser;

        internal DirectoryEntry NewChild(string name)
        {
            if (HostAccounts.UserExists(name, Name))
                throw new COMException("The account already exists: " + name, ErrorUserAlreadyExists);
            DirectoryEntry child = new DirectoryEntry(WinNT + string.Join("/", Segments) + "/" + name + ",user");
            child.newUser = new Dictionary<string, string>();
            return child;
        }

        /// <summary>"Add" on a group: the user that the given path names joins it. "SetPassword" and "Put" on a new
        /// user: kept until CommitChanges.</summary>
        private object InvokeChange(string methodName, object[] args)
        {
            if (methodName == "Add")
            {
                string[] member = new DirectoryEntry((string)args[0]).Segments;
                if (member.Length < 2 || !HostAccounts.AddToGroup(member[member.Length - 1], member[0], Name))
                    throw new COMException("The member could not be found: " + args[0], DirectoryEntry.ErrorUserNotFound);
                return null;
            }
            if (newUser == null)
                throw new COMException("Not a new user: " + path);
            if (methodName == "SetPassword")
                newUser["password"] = (string)args[0];
            else
                newUser[((string)args[0]).ToLowerInvariant()] = (string)args[1];
            return null;
        }

        public void CommitChanges()
        {
            if (newUser != null)
                HostAccounts.AddUser(Name, newUser);
            newUser = null;
        }
    }

    public partial class DirectoryEntries
    {
        public DirectoryEntry Add(string name, string schemaClassName)
        {
            return parent.NewChild(name);
        }

        public void Remove(DirectoryEntry entry)
        {
            if (!HostAccounts.DeleteUser(entry.Name))
                throw new COMException("The user name could not be found: " + entry.Name, DirectoryEntry.ErrorUserNotFound);
        }
    }
}
