/*
 * Manages the server's directories, which live in the store as ServerDirectory records whose Type
 * and CleaningMode are plain strings. Helpers translate between those strings and
 * DirectoryTypeEnum or ServerDirectoryCleaningModeEnum. One store list serves two explicit
 * interface implementations: input directories for IDirectoryManager, and output, cache and jobs
 * directories for IServerDirectoryManager. Adding, updating and deleting all go through
 * Store.UpdateDirectories and find entries with SamePath. Paths therefore match across slash
 * style, trailing separators and case, and one path can be held by only one directory of any type.
 */
using System;
using System.Collections.Generic;
using GisServer;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>
    /// The server's directories: output, cache and jobs directories with their URLs and cleaning
    /// (IServerDirectoryManager), and input directories, where the resources services publish lie
    /// (IDirectoryManager).
    /// </summary>
    public partial class ArcGISServerManager : IServerDirectoryManager, IDirectoryManager
    {
        /// <summary>
        /// The store's spelling of each directory type; TypeOf reads this table backwards, and
        /// ToStoreDirectory reads it forwards.
        /// </summary>
        private static readonly Dictionary<DirectoryTypeEnum, string> StoreTypes = new Dictionary<DirectoryTypeEnum, string>
        {
            { DirectoryTypeEnum.Output, "output" }, { DirectoryTypeEnum.Cache, "cache" },
            { DirectoryTypeEnum.Jobs, "jobs" }, { DirectoryTypeEnum.InputDir, "input" }
        };

        /// <summary>
        /// Matches store strings without regard to case, so "Output" and "output" both give
        /// DirectoryTypeEnum.Output.
        /// </summary>
        private static DirectoryTypeEnum TypeOf(string storeType)
        {
            foreach (KeyValuePair<DirectoryTypeEnum, string> pair in StoreTypes)
                if (string.Equals(pair.Value, storeType, StringComparison.OrdinalIgnoreCase))
                    return pair.Key;
            // Any unknown or null store type becomes Undefined, and DirectoriesOf then hides that
            // directory from both interfaces.
            return DirectoryTypeEnum.Undefined;
        }

        /// <summary>
        /// Reads the store's cleaning mode: null, empty or "none" gives None, "sliding" gives
        /// Sliding, and any other text, such as "maxFileAge", gives Absolute.
        /// </summary>
        private static ServerDirectoryCleaningModeEnum CleaningModeOf(string mode)
        {
            if (string.IsNullOrEmpty(mode) || string.Equals(mode, "none", StringComparison.OrdinalIgnoreCase))
                return ServerDirectoryCleaningModeEnum.None;
            if (string.Equals(mode, "sliding", StringComparison.OrdinalIgnoreCase))
                return ServerDirectoryCleaningModeEnum.Sliding;
            return ServerDirectoryCleaningModeEnum.Absolute;
        }

        private static string StoreCleaningMode(ServerDirectoryCleaningModeEnum mode)
        {
            // The reverse of CleaningModeOf, so Absolute is written as "maxFileAge" and reads back
            // as Absolute on the next load.
            return mode == ServerDirectoryCleaningModeEnum.None ? "none" : mode == ServerDirectoryCleaningModeEnum.Sliding ? "sliding" : "maxFileAge";
        }

        /// <summary>
        /// Passing true gives only input directories; false gives output, cache and jobs. Both
        /// leave out records whose type is unrecognised.
        /// </summary>
        private List<ServerDirectory> DirectoriesOf(ServerStore store, bool input)
        {
            return store.Directories.FindAll(d => (TypeOf(d.Type) == DirectoryTypeEnum.InputDir) == input && TypeOf(d.Type) != DirectoryTypeEnum.Undefined);
        }

        #region IServerDirectoryManager

        IServerDirectoryInfo[] IDirectoryManagement<IServerDirectoryInfo>.GetDirectories()
        {
            ServerStore store = Store;
            // Each record is converted on every call, so the infos returned are new objects;
            // changing them does not change the store.
            return DirectoriesOf(store, false).ConvertAll(d => (IServerDirectoryInfo)ToServerDirectoryInfo(store, d)).ToArray();
        }

        IServerDirectoryInfo[] IDirectoryManagement<IServerDirectoryInfo>.GetDirectories(DirectoryTypeEnum dirType)
        {
            ServerStore store = Store;
            // Asking for InputDir or Undefined returns an empty array, because
            // DirectoriesOf(store, false) has already dropped those types.
            return DirectoriesOf(store, false).FindAll(d => TypeOf(d.Type) == dirType).ConvertAll(d => (IServerDirectoryInfo)ToServerDirectoryInfo(store, d)).ToArray();
        }

        void IDirectoryManagement<IServerDirectoryInfo>.DeleteDirectory(string dirPath)
        {
            // Deletes by path alone, so it removes whatever directory holds that path, of any
            // type.
            DeleteStoreDirectory(dirPath);
        }

        bool IDirectoryManagement<IServerDirectoryInfo>.CanAddDirectory(DirectoryTypeEnum dirType)
        {
            // Input directories are managed only through IDirectoryManager, and this interface
            // refuses them.
            return dirType != DirectoryTypeEnum.InputDir && dirType != DirectoryTypeEnum.Undefined;
        }

        bool IDirectoryManagement<IServerDirectoryInfo>.CanDeleteDirectory(DirectoryTypeEnum dirType)
        {
            return dirType != DirectoryTypeEnum.InputDir && dirType != DirectoryTypeEnum.Undefined;
        }

        /// <summary>
        /// ToStoreDirectory throws for a type missing from StoreTypes; AddStoreDirectory throws if
        /// the path is already used by any directory.
        /// </summary>
        void IDirectoryManagement<IServerDirectoryInfo>.AddDirectory(IServerDirectoryInfo directoryInfo)
        {
            AddStoreDirectory(ToStoreDirectory(directoryInfo));
        }

        /// <summary>
        /// The update replaces the whole record found by path, so every field of the info is
        /// written, not only the changed ones.
        /// </summary>
        void IDirectoryManagement<IServerDirectoryInfo>.UpdateDirectory(IServerDirectoryInfo directoryInfo)
        {
            UpdateStoreDirectory(ToStoreDirectory(directoryInfo));
        }

        bool IDirectoryManagement<IServerDirectoryInfo>.IsDirectoryInUse(string dirPath, DirectoryTypeEnum dirType, IServiceInfo[] currentServices)
        {
            return IsInUse(dirPath, dirType, currentServices);
        }

        #endregion

        #region IDirectoryManager

        IDirectoryInfo[] IDirectoryManagement<IDirectoryInfo>.GetDirectories()
        {
            // Paths are returned as stored, without Store.Resolve, unlike GetShares, which
            // resolves them.
            return DirectoriesOf(Store, true).ConvertAll(d => (IDirectoryInfo)new DirectoryInfoBase { Type = DirectoryTypeEnum.InputDir, Path = d.Path }).ToArray();
        }

        IDirectoryInfo[] IDirectoryManagement<IDirectoryInfo>.GetDirectories(DirectoryTypeEnum dirType)
        {
            // Every other type gives an empty array rather than an error.
            return dirType == DirectoryTypeEnum.InputDir ? ((IDirectoryManagement<IDirectoryInfo>)this).GetDirectories() : new IDirectoryInfo[0];
        }

        void IDirectoryManagement<IDirectoryInfo>.DeleteDirectory(string dirPath)
        {
            DeleteStoreDirectory(dirPath);
        }

        bool IDirectoryManagement<IDirectoryInfo>.CanAddDirectory(DirectoryTypeEnum dirType)
        {
            return dirType == DirectoryTypeEnum.InputDir;
        }

        bool IDirectoryManagement<IDirectoryInfo>.CanDeleteDirectory(DirectoryTypeEnum dirType)
        {
            return dirType == DirectoryTypeEnum.InputDir;
        }

        void IDirectoryManagement<IDirectoryInfo>.AddDirectory(IDirectoryInfo directoryInfo)
        {
            // Input directories are always stored with cleaning mode "none" and no URL or
            // description.
            AddStoreDirectory(new ServerDirectory { Type = "input", Path = directoryInfo.Path, CleaningMode = "none" });
        }

        void IDirectoryManagement<IDirectoryInfo>.UpdateDirectory(IDirectoryInfo directoryInfo)
        {
            // Replaces the record that has the same path; an input directory cannot be moved to
            // another path this way, because the path is also the lookup key.
            UpdateStoreDirectory(new ServerDirectory { Type = "input", Path = directoryInfo.Path, CleaningMode = "none" });
        }

        bool IDirectoryManagement<IDirectoryInfo>.IsDirectoryInUse(string dirPath, DirectoryTypeEnum dirType, IServiceInfo[] currentServices)
        {
            return IsInUse(dirPath, dirType, currentServices);
        }

        #endregion

        private static ServerDirectoryInfo ToServerDirectoryInfo(ServerStore store, ServerDirectory directory)
        {
            return new ServerDirectoryInfo
            {
                Type = TypeOf(directory.Type), Path = directory.Path, Url = directory.Url,
                CleaningMode = CleaningModeOf(directory.CleaningMode), MaxFileAge = directory.MaxFileAge,
                Description = directory.Description
            };
        }

        private static ServerDirectory ToStoreDirectory(IServerDirectoryInfo info)
        {
            string type;
            // Fails for Undefined, the one enum value that has no store spelling.
            if (!StoreTypes.TryGetValue(info.Type, out type))
                throw new ArgumentException("Not a server directory type: " + info.Type);
            return new ServerDirectory
            {
                Type = type, Path = info.Path, Url = info.Url, CleaningMode = StoreCleaningMode(info.CleaningMode),
                MaxFileAge = info.MaxFileAge, Description = info.Description
            };
        }

        /// <summary>
        /// Compares paths after turning backslashes into slashes, dropping trailing slashes and
        /// ignoring case, so "C:\gis\out\" equals "c:/gis/out". Null is treated as empty.
        /// </summary>
        private static bool SamePath(string a, string b)
        {
            return string.Equals((a ?? "").Replace('\\', '/').TrimEnd('/'), (b ?? "").Replace('\\', '/').TrimEnd('/'), StringComparison.OrdinalIgnoreCase);
        }

        private void AddStoreDirectory(ServerDirectory directory)
        {
            Store.UpdateDirectories(directories =>
            {
                // The duplicate check covers every directory type, so a folder already registered
                // as output cannot also be added as input.
                if (directories.Exists(d => SamePath(d.Path, directory.Path)))
                    throw new ArgumentException("The directory is already a server directory: " + directory.Path);
                directories.Add(directory);
            });
        }

        private void UpdateStoreDirectory(ServerDirectory directory)
        {
            Store.UpdateDirectories(directories =>
            {
                // The first record with a matching path is replaced; a missing path throws instead
                // of adding a new record.
                int index = directories.FindIndex(d => SamePath(d.Path, directory.Path));
                if (index < 0)
                    throw new ArgumentException("No such server directory: " + directory.Path);
                directories[index] = directory;
            });
        }

        private void DeleteStoreDirectory(string path)
        {
            Store.UpdateDirectories(directories =>
            {
                // RemoveAll drops every record with a matching path; finding none throws, so
                // deleting the same path twice fails the second time.
                if (directories.RemoveAll(d => SamePath(d.Path, path)) == 0)
                    throw new ArgumentException("No such server directory: " + path);
            });
        }

        /// <summary>Whether a service's output, cache or jobs directory, or (for input) its resource, is in the directory.</summary>
        private static bool IsInUse(string dirPath, DirectoryTypeEnum dirType, IServiceInfo[] services)
        {
            // No service list means nothing is treated as using the directory.
            if (services == null)
                return false;
            // The service properties to check for each directory type. InputDir, and any other
            // type, falls through to the resource path properties.
            string[] names = dirType == DirectoryTypeEnum.Output ? new[] { "OutputDir" }
                : dirType == DirectoryTypeEnum.Cache ? new[] { "CacheDir", "SOMCacheDir" }
                : dirType == DirectoryTypeEnum.Jobs ? new[] { "JobsDirectory" }
                : new[] { "FilePath", "Path", "MapFile", "LocatorWorkspacePath" };
            // The trailing slash keeps a sibling from matching: with dirPath "C:/out", the value
            // "C:/output/x" does not start with "C:/out/", while "C:/out/x" does.
            string prefix = (dirPath ?? "").Replace('\\', '/').TrimEnd('/') + "/";
            foreach (IServiceInfo service in services)
                foreach (string name in names)
                {
                    // A missing property reads as empty and is skipped by the length test below.
                    string value = (service.getProperty(name) ?? "").Replace('\\', '/');
                    // Matches either the directory itself, by SamePath, or anything below it, by
                    // prefix; the first hit returns true.
                    if (value.Length > 0 && (SamePath(value, dirPath) || value.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)))
                        return true;
                }
            return false;
        }
    }
}
