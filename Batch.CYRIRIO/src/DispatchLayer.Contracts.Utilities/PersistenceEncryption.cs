/*
 * Encrypts text under a password and reverses it. Each encryption draws a fresh random salt,
 * derives a 256-bit AES key from the password and salt through _create, and emits base64 of salt,
 * IV and cipher text in that order. Decryption reads the same layout back and derives the key
 * again from the stored salt, so both directions must share SaltSize, Iterations and the key
 * length.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DispatchLayer.Contracts.Utilities
{
    /// <summary>
    /// Text kept encrypted with a password: AES-256 with a key derived from the password (PBKDF2) and a salt and IV of its own,
    /// stored as base64 of salt, IV and cipher text.
    /// </summary>
    public static class PersistenceEncryption
    {
        private const int SaltSize = 16;
        private const int Iterations = 10000;

        public static string SimpleEncryptToBase64WithPassword(string text, string pwd)
        {
            var salt = new byte[SaltSize];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(salt);
            using (var aes = _create(pwd, salt))
            {
                aes.GenerateIV();
                using (var ms = new MemoryStream())
                {
                    ms.Write(salt, 0, salt.Length);
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var bytes = Encoding.UTF8.GetBytes(text);
                        cs.Write(bytes, 0, bytes.Length);
                    }
                    // This runs after the CryptoStream is disposed, which writes the final padded
                    // block, and ToArray still works on the closed MemoryStream. For "abc" the
                    // output is 16 salt + 16 IV + 16 cipher bytes = 48 bytes, or 64 base64
                    // characters.
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        public static string SimpleDecryptBase64StringWithPassword(string b64, string pwd)
        {
            var data = Convert.FromBase64String(b64);
            var salt = new byte[SaltSize];
            Array.Copy(data, salt, SaltSize);
            using (var aes = _create(pwd, salt))
            {
                var iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, SaltSize, iv, 0, iv.Length);
                aes.IV = iv;
                // AES uses a 128-bit block, so the IV is 16 bytes and the cipher text starts at
                // byte 32.
                var offset = SaltSize + iv.Length;
                using (var cs = new CryptoStream(new MemoryStream(data, offset, data.Length - offset), aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (var reader = new StreamReader(cs, Encoding.UTF8))
                    return reader.ReadToEnd();
            }
        }

        private static Aes _create(string pwd, byte[] salt)
        {
            var aes = Aes.Create();
            using (var kdf = new Rfc2898DeriveBytes(pwd, salt, Iterations))
                aes.Key = kdf.GetBytes(32);
            return aes;
        }
    }
}
