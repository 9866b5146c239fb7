/*
 * Encrypts and decrypts strings with AES-256 in CBC mode, returning and taking Base64 text. Both
 * methods derive the same 32-byte key from the caller's password string and the fixed salt through
 * Rfc2898DeriveBytes, and use the same fixed IV. Encrypt zero-pads the data, and Decrypt strips
 * that padding by trimming trailing NUL characters. Text is encoded as UTF-8.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace QuaneTia.Core
{
    public static class Coder
    {
        private static readonly string SaltKey = "SALT_PLACEHOLDER";
        /// <summary>
        /// Used as the IV through its ASCII bytes, so it must stay exactly 16 ASCII characters to
        /// match the 128-bit block size.
        /// </summary>
        private static readonly string VIKey = "IV_PLACEHOLDER16";

        public static string Encrypt(string plainText, string PasswordHash)
        {
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);

            var keyBytes = new Rfc2898DeriveBytes(PasswordHash,
                Encoding.ASCII.GetBytes(SaltKey)).GetBytes(256 / 8);
            // Zero padding fills the last block with zero bytes, so "hello" (5 bytes) becomes one
            // 16-byte block and a 24-character Base64 string.
            var symmetricKey = new RijndaelManaged() { Mode = CipherMode.CBC, Padding = PaddingMode.Zeros };
            var encryptor = symmetricKey.CreateEncryptor(keyBytes, Encoding.ASCII.GetBytes(VIKey));

            byte[] cipherTextBytes;

            using (var memoryStream = new MemoryStream())
            {
                using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                    // Must run before ToArray, or the final padded block would still be held
                    // inside the CryptoStream and missing from the result.
                    cryptoStream.FlushFinalBlock();
                    cipherTextBytes = memoryStream.ToArray();
                    cryptoStream.Close();
                }
                memoryStream.Close();
            }
            return Convert.ToBase64String(cipherTextBytes);
        }

        public static string Decrypt(string encryptedText,string PasswordHash)
        {
            // Input that is not valid Base64 throws FormatException here, before any decryption is
            // attempted.
            var cipherTextBytes = Convert.FromBase64String(encryptedText);
            var keyBytes = new Rfc2898DeriveBytes(PasswordHash, Encoding.ASCII.GetBytes(SaltKey)).GetBytes(256 / 8);
            // No padding mode here, because Decrypt removes the zero padding itself at the end.
            var symmetricKey = new RijndaelManaged() { Mode = CipherMode.CBC, Padding = PaddingMode.None };

            var decryptor = symmetricKey.CreateDecryptor(keyBytes, Encoding.ASCII.GetBytes(VIKey));
            var memoryStream = new MemoryStream(cipherTextBytes);
            var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
            // Without padding removal the plaintext is as long as the ciphertext, so this buffer
            // is always large enough.
            var plainTextBytes = new byte[cipherTextBytes.Length];

            var decryptedByteCount = 0;
            int readCount;
            while ((readCount = cryptoStream.Read(plainTextBytes, decryptedByteCount, plainTextBytes.Length - decryptedByteCount)) > 0)
                decryptedByteCount += readCount;
            memoryStream.Close();
            cryptoStream.Close();
            // Trailing NUL characters are removed along with the padding, so a plaintext that
            // itself ends in NUL comes back without them.
            return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount).TrimEnd("\0".ToCharArray());
        }
    }
}
