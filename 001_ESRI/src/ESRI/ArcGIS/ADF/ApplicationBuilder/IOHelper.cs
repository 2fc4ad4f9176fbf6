using System;
using System.IO;

namespace ESRI.ArcGIS.ADF.ApplicationBuilder
{
    abstract class IOHelper
    {
        /// <summary>
        /// Copies without overwriting. If any target file already exists, File.Copy throws and the
        /// copy stops partway.
        /// </summary>
        public static void CopyDirectoryContents(string sourceDir, string destDir, bool recursiveCopy)
        {
            CopyDirectoryContents(sourceDir, destDir, recursiveCopy, false);
        }
        /// <summary>
        /// Copies the files of sourceDir into destDir and, when asked, its subfolders too. destDir
        /// must already exist and must end with a backslash, because subfolder paths are built by
        /// plain string concatenation.
        /// </summary>
        public static void CopyDirectoryContents(string sourceDir, string destDir,
                                                 bool recursiveCopy, bool overwriteFiles)
        {
            // Get all files in this directory
            string[] files = Directory.GetFiles(sourceDir);
            // Copy all from the source directory (sourceDir) to the new destination directory (destDir)
            foreach (string file in files)
            {
                // The file name is taken after the last separator. For "C:\a\b.txt" the name is "b.txt".
                int slashLastIndex = file.LastIndexOfAny(new char[] { '\\', '/' });
                string fileName = file.Substring(slashLastIndex + 1);
                // Check to see if we will overwrite the files or not
                if ( overwriteFiles )
                    if ( File.Exists(Path.Combine(destDir, fileName)))
                        File.Delete(Path.Combine(destDir, fileName));
                File.Copy(file, Path.Combine(destDir, fileName));
            }
            // If searching in directories, does the search
            if (recursiveCopy)
            {
                // Get all of the directories in the directory
                string[] dirs = Directory.GetDirectories(sourceDir);
                // If there are any directories, recursively copy them and their contents.
                if (dirs.Length > 0)
                {
                    foreach (string dir in dirs)
                    {
                        int lastSlashIndex = dir.LastIndexOfAny(new char[] { '\\', '/' });
                        // A trailing backslash is appended so the result can be joined again by
                        // concatenation. For destDir "D:\out\" and folder "img", the new path is
                        // "D:\out\img\".
                        string dirName = dir.Substring(lastSlashIndex + 1) + "\\";
                        // CreateDirectory does nothing if the folder already exists, so a repeated
                        // copy does not fail here.
                        Directory.CreateDirectory(destDir + dirName);
                        CopyDirectoryContents(dir, destDir + dirName, true, overwriteFiles);
                    }
                }
            }
        }
    }
}
