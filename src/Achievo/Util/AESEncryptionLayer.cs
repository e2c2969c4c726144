/*
 * Encrypts and decrypts strings with AES under a key derived from
 * AppConstants.ApiUrl.InstanceInfoData.EnvironmentKey through Rfc2898DeriveBytes (PBKDF2).
 * Encryption returns the Base64 ciphertext and the Base64 IV joined by ';', and decryption splits
 * that text back apart. Each call derives the key again, so a round trip works only while both
 * methods derive it from the same key value with the same salt, iteration count and length.
 */
using ALNERIO.Achievo.Constants;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace ALNERIO.Achievo.Util
{
    public static class AESEncryptionLayer
    {
        // Helper function for creating AES key
        private static byte[] CreateKey(string password, int keyBytes = 32)
        {
            const int Iterations = 300; // Number of iterations for hash calculation
            byte[] SaltStringBytes = new byte[]{ 0, 0, 0, 0, 0, 0, 0, 0 };

            // A fixed salt and iteration count make the same password always yield the same bytes,
            // which is how decryption rebuilds the encryption key without storing it.
            var keyGenerator = new Rfc2898DeriveBytes(password, SaltStringBytes, Iterations);

            // With the default 32 bytes this is a 256-bit AES key.
            var key = keyGenerator.GetBytes(keyBytes);
            return key;
        }

        // Method to encrypt Credential data
        public static string EncryptStringUsingAES(string plainText)
        {
            string IV = String.Empty;
            byte[] encrypted;
            byte[] SALT_KEY_BYTES = CreateKey(AppConstants.ApiUrl.InstanceInfoData.EnvironmentKey);
            using (Aes aes = Aes.Create())
            {
                // Aes.Create generates a fresh random IV, so encrypting the same text twice gives
                // different output and the IV has to travel with the ciphertext.
                ICryptoTransform iCrypt = aes.CreateEncryptor(SALT_KEY_BYTES, aes.IV);

                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, iCrypt, CryptoStreamMode.Write))
                    {
                        using (StreamWriter sw = new StreamWriter(cs))
                        {
                            sw.Write(plainText); //Write all data to the stream
                        }
                        // Read only after the StreamWriter is disposed, because disposing it also
                        // disposes the CryptoStream, which writes the final padded block.
                        encrypted = ms.ToArray();
                    }
                }

                IV = Convert.ToBase64String(aes.IV); //IV

            }
            // Base64 never contains ';', so the separator cannot be confused with payload
            // characters.
            return Convert.ToBase64String(encrypted) + ";" + IV;

        }

        // Method to decrypt Credential data
        public static string DecryptStringFromBytesAes(string encoded)
        {
            // Expects "ciphertext;iv". Input without a ';' has no list[1], and reading it throws.
            var list = encoded.Split(';');
            byte[] SALT_KEY_BYTES = CreateKey(AppConstants.ApiUrl.InstanceInfoData.EnvironmentKey);

           
            byte[] cipherText = Convert.FromBase64String(list[0]);
          
            string plaintext = null;
            using (Aes aes = Aes.Create())
            {
             
                aes.Key = SALT_KEY_BYTES;
                aes.IV = Convert.FromBase64String(list[1]);

                ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }

            return plaintext;

        }
    }
}
