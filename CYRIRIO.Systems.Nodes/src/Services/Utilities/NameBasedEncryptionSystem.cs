/*
 * Adapts name-keyed encryption to the byte encrypter and decrypter interfaces. Each call fetches a
 * key from the key management system by the name fixed at construction. It then hands the key, the
 * data and the salt to the injected encrypt or decrypt implementation.
 */
using System;
using CYRIRIO.Common.Contracts.Encryption;

namespace CYRIRIO.Systems.Nodes.Services.Utilities
{
    public class NameBasedEncryptionSystem : IBytesEncrypter, IBytesDecrypter
    {
        private readonly IEncryptBytes _encr;
        private readonly IDecryptBytes _decr;
        private readonly IKeyManagementSystem _kms;
        private readonly string _name;

        public NameBasedEncryptionSystem(string name, IEncryptBytes encr, IDecryptBytes decr, IKeyManagementSystem kms)
        {
            _encr = encr;
            _decr = decr;
            _kms = kms;
            _name = name;
        }
        public byte[] Decrypt(byte[] encryptedBytes, byte[] salt = null)
        {
            var key = _kms.GetDecryptionKeyByName(_name);
            return _decr.Decrypt(key, encryptedBytes, salt);
        }

        public byte[] Encrypt(byte[] dataToEncrypt, byte[] salt = null)
        {
            byte[] key = null;
            try
            {
                key = _kms.GetEncryptionKeyByName(_name);
                return _encr.Encrypt(key, dataToEncrypt, salt);
            }
            finally
            {
                // Zeroes the fetched key even when encryption throws. The null check covers a key
                // lookup that failed.
                if (key != null)
                    Array.Clear(key, 0, key.Length);
            }
        }
    }
}
