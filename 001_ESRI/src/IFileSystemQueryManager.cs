/*
 * Browses the network and the file system as strings: the current domain name, the servers in a
 * domain, the shares on a server, then the directories and files under a path, with GetFiles also
 * taking a list of file extensions.
 */
using System.Management;
using System.Web;
using System.DirectoryServices;
using System.Security.Principal;
using System.Security.AccessControl;


 public interface IFileSystemQueryManager
{
    string[] GetShares(string server);
    string[] GetDirectories(string path);
    string[] GetFiles(string path, string[] fileExts);
    string GetCurrentDomainName();
    string[] GetServers(string domain);

}
