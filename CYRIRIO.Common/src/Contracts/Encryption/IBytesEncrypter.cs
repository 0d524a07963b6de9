/*
 * Contracts for encrypting and decrypting byte arrays with an optional salt, for doing so with a
 * key given on each call, and for looking up encryption and decryption keys by name.
 */
namespace CYRIRIO.Common.Contracts.Encryption
{
    public interface IBytesEncrypter
    {
        byte[] Encrypt(byte[] dataToEncrypt, byte[] salt = null);
    }

    public interface IBytesDecrypter
    {
        byte[] Decrypt(byte[] encryptedBytes, byte[] salt = null);
    }

    public interface IEncryptBytes
    {
        byte[] Encrypt(byte[] key, byte[] data, byte[] salt);
    }

    public interface IDecryptBytes
    {
        byte[] Decrypt(byte[] key, byte[] data, byte[] salt);
    }

    public interface IKeyManagementSystem
    {
        byte[] GetEncryptionKeyByName(string name);
        byte[] GetDecryptionKeyByName(string name);
    }
}
