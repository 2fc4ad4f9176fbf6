/*
 * Records SHA-1 hashes of an .aspx page and its code-behind file, then later reports whether
 * either file's text has changed. HashAspxFile writes each hash as Base64 into a fixed-name file
 * in a folder, and HasAspxFilesModified recomputes the hashes and compares them with those files,
 * so both calls must be given the same folder.
 */
namespace ESRI.ArcGIS.ADF.ApplicationBuilder
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Security.Permissions;
    using System.Text;

    public abstract class AspxFileVerification
    {
        private const string AspxHashFileName = "aspxHash";
        private const string AspxCodeBehindHashFileName = "aspxCodeBehindHash";

        protected AspxFileVerification()
        {
        }

        /// <summary>
        /// The decoded text is hashed as UTF-16, so a UTF-8 file with or without a byte-order mark
        /// gives the same hash.
        /// </summary>
        private static byte[] GenerateHash(string fileToHash)
        {
            new FileIOPermission(FileIOPermissionAccess.Read, fileToHash).Demand();

            string fileContents;
            using (StreamReader reader = new StreamReader(fileToHash))
            {
                fileContents = reader.ReadToEnd();
            }

            byte[] contentBytes = new UnicodeEncoding().GetBytes(fileContents);
            return new SHA1Managed().ComputeHash(contentBytes);
        }

        private static void SaveHashToFile(byte[] hashValue, string savedHashFile)
        {
            new FileIOPermission(FileIOPermissionAccess.Write, savedHashFile).Demand();

            using (StreamWriter writer = new StreamWriter(savedHashFile, false))
            {
                writer.Write(Convert.ToBase64String(hashValue));
            }
        }

        public static void HashAspxFile(string aspxFilePath, string aspxCodeBehindFile, string destinationPath)
        {
            // Folder and file name are joined by concatenation, so a trailing backslash is added
            // first: C:\site gives C:\site\aspxHash.
            if (!destinationPath.EndsWith("\\"))
                destinationPath += "\\";

            // An empty or null path skips that file and leaves any older hash file in place.
            if (!string.IsNullOrEmpty(aspxFilePath))
                SaveHashToFile(GenerateHash(aspxFilePath), destinationPath + AspxHashFileName);

            if (!string.IsNullOrEmpty(aspxCodeBehindFile))
                SaveHashToFile(GenerateHash(aspxCodeBehindFile), destinationPath + AspxCodeBehindHashFileName);
        }

        public static bool HasAspxFilesModified(string aspxFile, string aspxCodeBehindFile, string hashFilePath)
        {
            if (!hashFilePath.EndsWith("\\"))
                hashFilePath = string.Format("{0}\\", hashFilePath);

            // The code-behind file is hashed only when the .aspx check finds no change.
            return HasFileChanged(aspxFile, hashFilePath + AspxHashFileName)
                || HasFileChanged(aspxCodeBehindFile, hashFilePath + AspxCodeBehindHashFileName);
        }

        private static bool HasFileChanged(string fileToCheck, string savedHashFile)
        {
            // A missing file name or a missing saved hash counts as unchanged, not as an error.
            if (string.IsNullOrEmpty(fileToCheck) || !File.Exists(savedHashFile))
                return false;

            byte[] currentHash = GenerateHash(fileToCheck);
            new FileIOPermission(FileIOPermissionAccess.Read, savedHashFile).Demand();

            string savedHashText;
            using (StreamReader reader = new StreamReader(savedHashFile))
            {
                savedHashText = reader.ReadToEnd();
            }

            byte[] savedHash = Convert.FromBase64String(savedHashText);
            // Saved and current hashes are both 20-byte SHA-1 values when the saved file was
            // written by HashAspxFile.
            for (int index = 0; index < savedHash.Length; index++)
            {
                if (savedHash[index] != currentHash[index])
                    return true;
            }
            return false;
        }
    }
}
