using System;
using System.Security.Cryptography;
using System.Text;

namespace AlvaDor.Encryption
{
    public static class Encryptor
    {
        /// <summary>
        /// Decrypts a key stored in configuration: base64 text of bytes protected with the machine's
        /// data protection key.
        /// </summary>
        public static string DecryptKey(string encryptedKey)
        {
            var clear = ProtectedData.Unprotect(Convert.FromBase64String(encryptedKey), null, DataProtectionScope.LocalMachine);
            return Encoding.UTF8.GetString(clear);
        }
    }
}
