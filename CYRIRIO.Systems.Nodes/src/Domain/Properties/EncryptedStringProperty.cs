/*
 * Stores a string as encrypted bytes in Value, together with its salt, and moves plain text only
 * through SecureString and short-lived buffers. SetValue draws a new salt, encrypts the UTF-8
 * bytes of the secret and overwrites Value. Decrypt passes the same Salt to the decrypter and
 * rebuilds a read-only SecureString. The salt must travel with Value, because decryption needs the
 * two together.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using System.Text;
using CYRIRIO.Common.Contracts.Encryption;
using CYRIRIO.Systems.Nodes.Services.Utilities;

namespace CYRIRIO.Systems.Nodes.Domain.Properties
{
    [KnownType(typeof(EncryptedStringProperty))]
    [Serializable()]
    public class EncryptedStringProperty : Property<Byte[]>
    {
        /// <summary>
        /// Serialized alongside Value and passed to both Encrypt and Decrypt.
        /// </summary>
        [DataMember]
        public Byte[] Salt { get; set; }

        public void SetValue(SecureString value, IBytesEncrypter encrypter)
        {
            Salt = SecureStringUtilities.GetSalt();
            SecureStringUtilities.RunOperationOnSecureString(value,
                c =>
                {
                    byte[] toEncrypt = Encoding.UTF8.GetBytes(c);
                    try
                    {
                        var encrypted = encrypter.Encrypt(toEncrypt, Salt);
                        Value = encrypted;
                    }
                    finally
                    {
                        // Wipes the plaintext bytes even if Encrypt throws. In that case Value is
                        // left unchanged, but Salt has already been replaced.
                        Array.Clear(toEncrypt, 0, toEncrypt.Length);
                    }
                });
        }

        public SecureString Decrypt(IBytesDecrypter decryptor)
        {
            byte[] decryptedBytes = null;
            SecureString secureString = null;
            try
            {
                decryptedBytes = decryptor.Decrypt(Value, Salt);
                char[] chars = null;

                try
                {
                    chars = Encoding.UTF8.GetChars(decryptedBytes);
                    secureString = new SecureString();
                    try
                    {
                        for (int i = 0; i < chars.Length; i++)
                            secureString.AppendChar(chars[i]);
                        return secureString;
                    }
                    finally
                    {
                        // Runs before the return reaches the caller, so the returned SecureString
                        // is already read-only.
                        secureString.MakeReadOnly();
                    }
                }
                finally
                {
                    if (chars != null)
                    {
                        Array.Clear(chars, 0, chars.Length);
                    }
                }
            }
            finally
            {
                // Clears the plaintext bytes and chars on every exit, including a decryption
                // failure.
                if (decryptedBytes != null)
                {
                    Array.Clear(decryptedBytes, 0, decryptedBytes.Length);
                }
            }
        }
    }
}
