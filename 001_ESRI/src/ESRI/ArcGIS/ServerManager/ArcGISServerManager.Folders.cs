/*
 * Manages folders of services through the store. The store keeps each folder's web settings as a
 * name/value list that is kept alongside the folder itself, so delete and rename also clear or
 * move that list. Renaming also rewrites the folder part of each service's name.
 */
using System;
using System.Collections.Generic;
using GisServer;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>The server's folders of services, and the web settings of each folder.</summary>
    public partial class ArcGISServerManager : IFolderManager
    {
        public string[] GetFolders()
        {
            return Store.GetFolders();
        }

        public void CreateFolder(string folderName)
        {
            Store.CreateFolder(folderName);
        }

        public void DeleteFolder(string folderName)
        {
            ServerStore store = Store;
            store.DeleteFolder(folderName);
            // Clears the deleted folder's stored settings, so a new folder with the same name
            // starts from the defaults.
            store.SetFolderProperties(folderName, new List<NameValue>());
        }

        public void RenameFolder(string oldName, string newName)
        {
            ServerStore store = Store;
            store.RenameFolder(oldName, newName);
            // Copies the settings before clearing the old entry; reversing these two lines would
            // copy an empty list.
            store.SetFolderProperties(newName, store.GetFolderProperties(oldName));
            store.SetFolderProperties(oldName, new List<NameValue>());
            // The services keep their folder-qualified names.
            foreach (ServiceConfiguration service in store.GetServices(newName))
            {
                // Keeps only the part after the last slash, so "Old/Roads" becomes "New/Roads"; a
                // name without a slash is used whole.
                service.Name = newName + "/" + service.Name.Substring(service.Name.LastIndexOf('/') + 1);
                store.UpdateService(service);
            }
        }

        public IFolderInfo GetFolderInfo(string folderName)
        {
            ServerStore store = Store;
            if (!store.FolderExists(folderName))
                throw new ArgumentException("No such folder: " + folderName);
            FolderInfo info = new FolderInfo(folderName);
            // Defaults first, then the stored values override them, so settings that were never
            // stored keep their defaults.
            info.SetDefault();
            foreach (NameValue property in store.GetFolderProperties(folderName))
                info.Properties[property.Name] = property.Value;
            return info;
        }

        public void UpdateFolderInfo(string name, ServiceCatalogMessageFormatEnum protocol, bool isEncrypted)
        {
            ServerStore store = Store;
            // Reading through GetFolderInfo keeps the defaults and other stored settings, and all
            // of them are written back. A missing folder throws here before anything is stored.
            FolderInfo info = (FolderInfo)GetFolderInfo(name);
            info.WebProtocol = protocol;
            info.WebEncrypted = isEncrypted;
            store.SetFolderProperties(name, ToList(info.Properties));
        }
    }
}
