/*
 * Turns strings into Base64 AES ciphertext and back, using a 128-bit key and block in CBC mode
 * with PKCS7 padding. Both methods derive the key from the password in the same way and share one
 * fixed IV, so text encrypted with a password decrypts only with that same password.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace ESRI.ArcGIS.TokenService
{
    public class AesEncryptor
    {
        /// <summary>
        /// Shared by Encrypt and Decrypt; changing it makes earlier ciphertext undecryptable.
        /// </summary>
        private static byte[] m_IV = new byte[] {1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16};

        public static string Encrypt(string text, string password)
        {
            RijndaelManaged myRijndael = new RijndaelManaged();
            myRijndael.Mode = CipherMode.CBC;
            myRijndael.Padding = PaddingMode.PKCS7;
            myRijndael.KeySize = 128;
            myRijndael.BlockSize = 128;
            byte[] keyBytes = Encoding.UTF8.GetBytes(password);
            int keyLen = keyBytes.Length;
            // The key is the password's UTF-8 bytes, cut or zero-padded to 16. A 20-byte password
            // keeps its first 16 bytes and a 3-byte one is followed by 13 zero bytes, so passwords
            // that share their first 16 bytes give the same key.
            byte[] key = new byte[16];
            if (keyLen > key.Length)
            {
                keyLen = key.Length;
            }
            Array.Copy(keyBytes, key, keyLen);
            myRijndael.Key = key;
            myRijndael.IV = m_IV;
            ICryptoTransform encryptor = myRijndael.CreateEncryptor();
            byte[] toEncrypt = Encoding.UTF8.GetBytes(text);
            byte[] encrypted = encryptor.TransformFinalBlock(toEncrypt, 0, toEncrypt.Length);
            return Convert.ToBase64String(encrypted);
        }

        public static string Decrypt(string text, string password)
        {
            RijndaelManaged myRijndael = new RijndaelManaged();
            myRijndael.Mode = CipherMode.CBC;
            myRijndael.Padding = PaddingMode.PKCS7;
            myRijndael.KeySize = 128;
            myRijndael.BlockSize = 128;
            // Parsed before the try block, so malformed Base64 throws to the caller instead of
            // returning an empty string.
            byte[] encrypted = Convert.FromBase64String(text);
            byte[] keyBytes = Encoding.UTF8.GetBytes(password);
            int keyLen = keyBytes.Length;
            byte[] key = new byte[16];
            if (keyLen > key.Length)
            {
                keyLen = key.Length;
            }
            Array.Copy(keyBytes, key, keyLen);
            myRijndael.Key = key;
            myRijndael.IV = m_IV; 
            try
            {
                ICryptoTransform decryptor = myRijndael.CreateDecryptor();
                byte[] decrypted = decryptor.TransformFinalBlock(encrypted, 0, encrypted.Length);
                return Encoding.UTF8.GetString(decrypted);
            }
            catch (Exception e)
            {
            }

            // Reached when decryption fails for any reason, such as a different key or bad
            // padding; callers get an empty string rather than an exception.
            return "";
        }
    }
}
