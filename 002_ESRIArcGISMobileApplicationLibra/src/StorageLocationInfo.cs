/*
 * Describes a storage root by its full path and a display name. The root "\\" is shown as "Main
 * Memory", and any other path shows with its first character dropped. MainMemory is a shared
 * instance created on first access.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    internal class StorageLocationInfo
    {
        /// <summary>
        /// Passing null makes the chained constructor throw before this body runs, with the same
        /// parameter name.
        /// </summary>
        public StorageLocationInfo(DirectoryInfo rootDir)
            : this(rootDir != null ? rootDir.FullName : null)
        {
            if (rootDir == null)
                throw new ArgumentNullException("rootDir");
        }

        public StorageLocationInfo(string rootDir)
        {
            if (rootDir == null)
                throw new ArgumentNullException("rootDir");

            m_fullName = rootDir;
            if(m_fullName == "\\")
            {
                m_displayName = "Main Memory";
            }
            else
            {
            // Drops the leading separator, so "\\Storage Card" is shown as "Storage Card".
            m_displayName = rootDir.Remove(0, 1);
            }
        }

        private string m_fullName;
        private string m_displayName;
        private static StorageLocationInfo m_mainMemory;

        /// <summary>
        /// StorageLocation info that represents system memory.
        /// </summary>
        public static StorageLocationInfo MainMemory
        {
            get
            {
                // Created on first access and reused afterwards.
                if (m_mainMemory == null)
                {
                    m_mainMemory = new StorageLocationInfo("\\");
                }
                return m_mainMemory;
            }
        }

        public string FullName
        {
            get { return m_fullName; }
        }

        public string DisplayName
        {
            get { return m_displayName; }
        }

        public override string ToString()
        {
            // Returns the full path rather than DisplayName, so controls that call ToString show
            // the path.
            return this.FullName;
        }
    }
}
