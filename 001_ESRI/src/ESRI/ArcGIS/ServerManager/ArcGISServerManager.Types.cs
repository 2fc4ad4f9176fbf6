/*
 * Reads the server object types the store lists and presents them as type objects, extension infos
 * and file extension lists. Each type record holds comma-separated file extensions and
 * capabilities; FileExtensionsOf and CreateExtensionInfo split them and trim each piece. FindType
 * searches each type and then that type's extensions, with names compared without regard to case.
 * CreateExtensionInfo picks a specialised ExtensionInfo class by exact name and gives it the
 * type's capabilities, all off.
 */
using System;
using System.Collections.Generic;
using GisServer;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>
    /// The types of server objects the server runs, their extensions and the file extensions of the
    /// resources each publishes.
    /// </summary>
    public partial class ArcGISServerManager : IExtensionManager, IServerObjectTypeFileExtensionsProvider
    {
        public List<IServerObjectType> GetServerObjectTypes()
        {
            List<IServerObjectType> types = new List<IServerObjectType>();
            foreach (ServerObjectTypeInfo type in Store.Types)
            {
                ServerObjectType result = new ServerObjectType();
                result.Name = type.Name;
                // An empty display name falls back to the type name, and the name also fills the
                // CLSID.
                result.DisplayName = string.IsNullOrEmpty(type.DisplayName) ? type.Name : type.DisplayName;
                result.Description = type.Description;
                result.CLSID = type.Name;
                // Every type is reported with high isolation.
                result.IsolationLevel = ServerIsolationLevelEnum.High;
                result.FileExtensions = FileExtensionsOf(type);
                foreach (ServerObjectTypeInfo extension in type.Extensions)
                    result.EnabledExtensions.Add(CreateExtensionInfo(extension, extension.Name));
                types.Add(result);
            }
            // Sort uses the default comparer of ServerObjectType; if that type is not comparable,
            // List.Sort throws InvalidOperationException.
            types.Sort();
            return types;
        }

        public IExtensionInfo CreateNewExtensionInfo(string extensionName)
        {
            ServerObjectTypeInfo type = FindType(Store, extensionName);
            // A name the store does not know gets a record holding only that name, so the info
            // class is still chosen by the name.
            return CreateExtensionInfo(type ?? new ServerObjectTypeInfo { Name = extensionName }, extensionName);
        }

        public List<string> GetFileExtensionsForServerObjectType(string typeName)
        {
            ServerObjectTypeInfo type = FindType(Store, typeName);
            return type == null ? new List<string>() : FileExtensionsOf(type);
        }

        /// <summary>The type that publishes files of an extension (".mxd" or "mxd"), or null.</summary>
        public string GetServerObjectTypeForFileExtension(string fileExtension)
        {
            // Reduces any leading dots to one: "mxd", ".mxd" and "..mxd" all become ".mxd", and
            // null becomes ".".
            string extension = "." + (fileExtension ?? string.Empty).TrimStart('.');
            // The first type in store order that lists the extension wins, compared without regard
            // to case.
            foreach (ServerObjectTypeInfo type in Store.Types)
                if (FileExtensionsOf(type).Exists(e => string.Equals(e, extension, StringComparison.OrdinalIgnoreCase)))
                    return type.Name;
            return null;
        }

        public List<string> GetPublishableFileExtensions()
        {
            List<string> extensions = new List<string>();
            foreach (ServerObjectTypeInfo type in Store.Types)
                extensions.AddRange(FileExtensionsOf(type));
            return extensions;
        }

        public Dictionary<string, List<string>> GetServerObjectTypeFileExtensionMapping()
        {
            Dictionary<string, List<string>> mapping = new Dictionary<string, List<string>>();
            foreach (ServerObjectTypeInfo type in Store.Types)
                mapping[type.Name] = FileExtensionsOf(type);
            return mapping;
        }

        private static List<string> FileExtensionsOf(ServerObjectTypeInfo type)
        {
            List<string> extensions = new List<string>();
            // For example, " .mxd, ,.pmf" yields ".mxd" and ".pmf"; empty pieces are dropped.
            foreach (string extension in (type.FileExtensions ?? string.Empty).Split(','))
                if (extension.Trim().Length > 0)
                    extensions.Add(extension.Trim());
            return extensions;
        }

        /// <summary>A server object type or extension type by name, or null.</summary>
        private static ServerObjectTypeInfo FindType(ServerStore store, string name)
        {
            foreach (ServerObjectTypeInfo type in store.Types)
            {
                // The search runs in store order and checks one type's extensions before the next
                // type, so an extension of an earlier type beats a later type of the same name.
                if (string.Equals(type.Name, name, StringComparison.OrdinalIgnoreCase))
                    return type;
                foreach (ServerObjectTypeInfo extension in type.Extensions)
                    if (string.Equals(extension.Name, name, StringComparison.OrdinalIgnoreCase))
                        return extension;
            }
            return null;
        }

        /// <summary>A server object type by name; an unknown type has no extensions or capabilities.</summary>
        private static ServerObjectTypeInfo TypeOf(ServerStore store, string name)
        {
            return FindType(store, name) ?? new ServerObjectTypeInfo { Name = name };
        }

        /// <summary>The extension info class for a type, with its capabilities (none enabled yet).</summary>
        private static ExtensionInfo CreateExtensionInfo(ServerObjectTypeInfo type, string name)
        {
            ExtensionInfo info;
            // The switch is case-sensitive, so "mapserver" gets a plain ExtensionInfo even when
            // FindType matched it.
            switch (name)
            {
                case "KmlServer": info = new KMLExtensionInfo(name); break;
                case "MobileServer": info = new MobileExtensionInfo(name); break;
                case "MapServer": info = new MapServerExtensionInfo(name); break;
                case "GeocodeServer": info = new GeocodeServerExtensionInfo(name); break;
                case "NAServer": info = new NAExtensionInfo(name); break;
                default: info = new ExtensionInfo(name); break;
            }
            if (!string.IsNullOrEmpty(type.DisplayName))
                info.DisplayName = type.DisplayName;
            // Each listed capability is added switched off; callers enable them by name
            // afterwards.
            foreach (string capability in (type.Capabilities ?? string.Empty).Split(','))
                if (capability.Trim().Length > 0)
                    info.WebCapabilities.Add(new WebCapability(capability.Trim(), false));
            return info;
        }
    }
}
