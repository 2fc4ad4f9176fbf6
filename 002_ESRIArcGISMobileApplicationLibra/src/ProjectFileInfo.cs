using System;
using System.IO;
using System.Globalization;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	/// <summary>
	/// Provides information about project files managed by the ProjectManagerService class.
	/// </summary>
	public class ProjectFileInfo
	{
	    private const string m_projectFileExtension = ".amp";
        private string m_name;
        private FileInfo m_projectFile;
        private string m_directoryName;
        private StorageLocationInfo m_storageLocation;

		/// <summary>
		/// Initializes a new instance of the ProjectFileInfo class for the specified project file and storage location.
		/// </summary>
		/// <param name="projectFile">The project file.</param>
		/// <param name="storageLocation">The location where the project is stored.</param>
		internal ProjectFileInfo(FileInfo projectFile, StorageLocationInfo storageLocation)
		{
			if (projectFile == null)
			{
                throw new ArgumentNullException("projectFile");
			}

            m_projectFile = projectFile;
            // The name is the file name without its extension. For example, "Parcels.amp" gives
            // "Parcels".
            m_name = m_projectFile.Name.Substring(0, m_projectFile.Name.Length - m_projectFile.Extension.Length);
            m_directoryName = m_projectFile.DirectoryName;
            m_storageLocation = storageLocation;
		}

        /// <summary>
        /// Projects built this way have no storage location, and StorageLocation returns an empty
        /// string for them.
        /// </summary>
        internal ProjectFileInfo(FileInfo projectFile) : this(projectFile, null)
        {
        }

		/// <summary>
		/// Gets the project name.
		/// </summary>
		public string Name
		{
			get
			{
                return m_name;
			}
		}

		/// <summary>
		/// Gets the project file.
		/// </summary>
		public FileInfo ProjectFile
		{
			get
			{
                return m_projectFile;
			}
		}

		/// <summary>
		/// Gets the project directory path.
		/// </summary>
		public string DirectoryName
		{
			get
			{
                return m_directoryName;
			}
		}

		/// <summary>
		/// Gets the name of the location where the project is stored.
		/// </summary>
		public string StorageLocation
		{
			get
			{
                // A null location gives an empty string rather than null, so callers can display
                // the result directly.
                if (m_storageLocation == null)
                {
                    return string.Empty;
                }

				return m_storageLocation.DisplayName;
			}
		}

        /// <summary>
        /// Constructs the filename of a settings file for this project
        /// </summary>
        /// <param name="extension">The extension for the settings file</param>
        /// <returns>A string containing the fully qualified name of the settings file</returns>
        public string ConstructSettingsFileName(string extension)
        {
            // The settings file sits beside the project file and shares its base name. For
            // example, directory C:\Data, name Parcels and extension ".xml" give
            // C:\Data\Parcels.xml. The extension must include its leading dot, because none is
            // inserted. Path.Combine puts the separator of the system between them.
            return Path.Combine(m_directoryName, m_name + extension);
        }

        internal static string ProjectFileExtension
        {
            get
            {
                return m_projectFileExtension;
            }
        }
	}
}
