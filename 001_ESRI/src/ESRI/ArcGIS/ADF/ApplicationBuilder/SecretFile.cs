/*
 * Encrypts a string into a file with a symmetric algorithm and decrypts it back. SaveSensitiveData
 * makes a fresh key and IV on each call for Triple DES or Rijndael, keeps them in Key and IV, and
 * writes the UTF-16 bytes of the text through a CryptoStream. ReadSensitiveData decrypts the file
 * with whatever Key and IV the instance holds at that moment. A read therefore succeeds only with
 * the key and IV of the last save, either from the same instance or copied in through the
 * properties.
 */
namespace ESRI.ArcGIS.ADF.ApplicationBuilder
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Security.Permissions;
    using System.Text;

    public class SecretFile
    {
        private SymmetricAlgorithm symmetricAlgorithm;
        private string path;
        /// <summary>
        /// Stay null until a save generates them or a caller sets them through Key and IV.
        /// </summary>
        private byte[] savedKey = null;
        private byte[] savedIV = null;

        public SecretFile(SymmetricAlgorithm algorithm, string fileName)
        {
            symmetricAlgorithm = algorithm;
            path = fileName;
        }

        public byte[] Key
        {
            get { return savedKey; }
            set { savedKey = value; }
        }

        public byte[] IV
        {
            get { return savedIV; }
            set { savedIV = value; }
        }

        public void SaveSensitiveData(string sensitiveData)
        {
            byte[] dataBytes = Encoding.Unicode.GetBytes(sensitiveData);
            new FileIOPermission(FileIOPermissionAccess.Write, path).Demand();

            // FileMode.Create truncates an existing file, so each save replaces the previous
            // ciphertext along with the previous key and IV.
            FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write);
            GenerateSecretKey();
            GenerateSecretInitVector();

            ICryptoTransform encryptor = symmetricAlgorithm.CreateEncryptor(savedKey, savedIV);
            CryptoStream cryptoStream = new CryptoStream(fileStream, encryptor, CryptoStreamMode.Write);
            cryptoStream.Write(dataBytes, 0, dataBytes.Length);
            // Closing the CryptoStream writes the final padded block before the file stream is
            // closed.
            cryptoStream.Close();
            encryptor.Dispose();
            fileStream.Close();
        }

        public string ReadSensitiveData()
        {
            new FileIOPermission(FileIOPermissionAccess.Read, path).Demand();

            FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
            BinaryReader binaryReader = new BinaryReader(fileStream);

            Console.WriteLine("---------- Encrypted Data ---------");
            byte[] encryptedBytes = binaryReader.ReadBytes(Convert.ToInt32(binaryReader.BaseStream.Length));
            Console.WriteLine(new string(Encoding.Unicode.GetChars(encryptedBytes)));
            Console.WriteLine("---------- Encrypted Data ---------\r\n");

            // Rewinds after the raw read so decryption starts again at the first ciphertext byte.
            fileStream.Seek(0L, SeekOrigin.Begin);
            ICryptoTransform decryptor = symmetricAlgorithm.CreateDecryptor(savedKey, savedIV);
            CryptoStream cryptoStream = new CryptoStream(fileStream, decryptor, CryptoStreamMode.Read);
            StreamReader streamReader = new StreamReader(cryptoStream, new UnicodeEncoding());

            string decryptedData = streamReader.ReadToEnd();

            binaryReader.Close();
            streamReader.Close();
            cryptoStream.Close();
            decryptor.Dispose();
            fileStream.Close();
            return decryptedData;
        }

        private void GenerateSecretKey()
        {
            // Triple DES gets a 192-bit key and Rijndael a 256-bit one; any other algorithm leaves
            // savedKey unchanged, so the save uses the value last set through Key.
            TripleDESCryptoServiceProvider tripleDes = symmetricAlgorithm as TripleDESCryptoServiceProvider;
            if (tripleDes != null)
            {
                tripleDes.KeySize = 192;
                tripleDes.GenerateKey();
                savedKey = tripleDes.Key;
                return;
            }

            RijndaelManaged rijndael = symmetricAlgorithm as RijndaelManaged;
            if (rijndael != null)
            {
                rijndael.KeySize = 256;
                rijndael.GenerateKey();
                savedKey = rijndael.Key;
            }
        }

        private void GenerateSecretInitVector()
        {
            // The IV length follows the block size: 8 bytes for Triple DES, 16 for Rijndael's
            // default 128-bit block; other algorithms keep the IV last set through the property.
            TripleDESCryptoServiceProvider tripleDes = symmetricAlgorithm as TripleDESCryptoServiceProvider;
            if (tripleDes != null)
            {
                tripleDes.GenerateIV();
                savedIV = tripleDes.IV;
                return;
            }

            RijndaelManaged rijndael = symmetricAlgorithm as RijndaelManaged;
            if (rijndael != null)
            {
                rijndael.GenerateIV();
                savedIV = rijndael.IV;
            }
        }
    }
}
