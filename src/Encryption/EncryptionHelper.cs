using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Utilities.Encryption
{
    public static class EncryptionHelper
    {
        /// <summary>
        /// Decrypt reverses this only with the same password, salt, iterations, hashAlgorithm and
        /// KeySize. Null or empty text returns an empty string, so it never reaches key derivation.
        /// </summary>
        public static string Encrypt(string textToEncrypt, string password, string salt, int iterations = 2, string hashAlgorithm = "SHA1", int KeySize = 256)
        {
            if(string.IsNullOrEmpty(textToEncrypt))
            {
                return string.Empty;
            }

            // Convert strings into byte arrays.

            byte[] initVectorBytes = new byte[16];

            // Hashing turns a salt of any length into 16 bytes. Decrypt must hash the same UTF-16
            // bytes, or the derived key differs.
            byte[] saltValueBytes = MD5.Create().ComputeHash(Encoding.Unicode.GetBytes(salt));
                                                                                               // Convert our plaintext into a byte array.
                                                                                               // Let us assume that plaintext contains UTF8-encoded characters.
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(textToEncrypt);

            // First, we must create a password, from which the key will be derived.
            byte[] keyBytes = new PasswordDeriveBytes(password, saltValueBytes, hashAlgorithm, iterations).GetBytes(KeySize / 8);

            // Create uninitialized Rijndael encryption object.
            RijndaelManaged symmetricKey = new RijndaelManaged();
            // CBC and PKCS7 here must match the settings in Decrypt. PKCS7 always adds 1 to 16
            // bytes, so 5 UTF-8 bytes become 16 cipher bytes (24 Base64 characters) and 16 bytes
            // become 32.
            symmetricKey.Mode = CipherMode.CBC;
            symmetricKey.Padding = PaddingMode.PKCS7;

            // It is reasonable to set encryption mode to Cipher Block Chaining
            // (CBC). Use default options for other Symmetric Key parameters.

            // Generate encryptor from the existing key bytes and initialization 
            // vector. Key size will be defined based on the number of the key 
            // bytes.
            byte[] cipherTextBytes = default(byte[]);
            // KeySize / 8 gives the key length in bytes: 256 gives 32. Rijndael only accepts 128,
            // 192 or 256 bits.
            using (ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes))
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // Define memory stream which will be used to hold encrypted data.
                    // Define cryptographic stream (always use Write mode for encryption).
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        // Start encrypting.
                        cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);                    
                        // Finish encrypting.
                        cryptoStream.FlushFinalBlock();

                        // Convert our encrypted data from a memory stream into a byte array.
                        cipherTextBytes = memoryStream.ToArray();

                        // Close both streams.
                        memoryStream.Close();
                        cryptoStream.Close();
                    }
                }
            }

            // Clear Rijndael properties
            symmetricKey.Clear();

            // Convert encrypted data into a base64-encoded string.
            return Convert.ToBase64String(cipherTextBytes);
        }

        // Decrypt Function
        public static string Decrypt(string textToDecrypt, string password, string salt, int iterations = 2, string hashAlgorithm = "SHA1", int KeySize = 256)
        {
            // Any failure returns an empty string, such as bad Base64, a wrong key or a padding
            // mismatch. Callers cannot tell that apart from empty input.
            try
            {
                if(string.IsNullOrEmpty(textToDecrypt))
                {
                    return string.Empty;
                }

            // Convert strings defining encryption key characteristics into byte
            // arrays.
            byte[] initVectorBytes = new byte[16];

            // This must match Encrypt's salt hashing exactly.
            byte[] saltValueBytes = MD5.Create().ComputeHash(Encoding.Unicode.GetBytes(salt));

            // Convert our ciphertext into a byte array.
            byte[] cipherTextBytes = Convert.FromBase64String(textToDecrypt);

            // First, we must create a password, from which the key will be
            // derived. This password will be generated from the specified
            // passphrase and salt value. The password will be created using
            // the specified hash algorithm. Password creation can be done in
            // several iterations.
            byte[] keyBytes = new PasswordDeriveBytes(password, saltValueBytes, hashAlgorithm, iterations).GetBytes(KeySize / 8);

            // Create uninitialized Rijndael encryption object.
            RijndaelManaged symmetricKey = new RijndaelManaged();
            symmetricKey.Mode = CipherMode.CBC;
            symmetricKey.Padding = PaddingMode.PKCS7;

            // It is reasonable to set encryption mode to Cipher Block Chaining
            // (CBC). Use default options for other Rijndael parameters.

            // Generate decryptor from the existing key bytes and initialization
            // vector. Key size will be defined based on the number of the key
            // bytes.
            byte[] plainTextBytes = new byte[cipherTextBytes.Length];
            // The plaintext is always shorter than the ciphertext once padding is stripped, so a
            // buffer of cipher length is enough. Only the first decryptedByteCount bytes are
            // valid.
            int decryptedByteCount = 0;
            using (ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes))
            {
                // Define memory stream containing encrypted data.
                using (MemoryStream memoryStream = new MemoryStream(cipherTextBytes))
                {
                    // Define cryptographic stream (always use Read mode for decryption).
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        // Start decrypting; a read may return fewer bytes than asked, so read until
                        // the stream ends.
                        int bytesRead;
                        // Read returns 0 only at the end of the stream, after the final block's
                        // padding is checked.
                        while ((bytesRead = cryptoStream.Read(plainTextBytes, decryptedByteCount, plainTextBytes.Length - decryptedByteCount)) > 0)
                        {
                            decryptedByteCount += bytesRead;
                        }

                        // Close both streams.
                        memoryStream.Close();
                        cryptoStream.Close();
                    }
                }
            }
            // Clear Rijndael properties
            symmetricKey.Clear();

            // Return decrypted string.   
            return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
        }
        catch
            {
                return string.Empty;
            }
        }
    }
}
