/*
 * Helpers for secret text: a random salt, and conversions between SecureString and plain strings
 * or char arrays. RunOperationOnSecureString shows the characters to a callback only while it
 * runs. Afterwards it zeroes both the unmanaged copy and the managed copy, even when the callback
 * throws. The two conversion methods produce or take an ordinary managed string.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace CYRIRIO.Systems.Nodes.Domain.Properties
{
    public static class SecureStringUtilities
    {
        public static byte[] GetSalt()
        {
            byte[] salt = new byte[32];
            using (var random = new RNGCryptoServiceProvider())
            {
                // Fills 32 bytes from a cryptographic generator, and GetNonZeroBytes keeps every
                // byte in the range 1 to 255.
                random.GetNonZeroBytes(salt);
            }
            return salt;
        }

        /// <summary>
        /// <see cref="!:https://stackoverflow.com/questions/818704/how-to-convert-securestring-to-system-string"/>
        /// </summary>
        #region RunOperationOnSecureString
        public static void RunOperationOnSecureString(this SecureString ss, Action<char[]> actionOnSecureString)
        {
            // Starting at Zero lets the outer finally free the buffer only when it was actually
            // allocated.
            IntPtr ptr = IntPtr.Zero;
            try
            {
                ptr = Marshal.SecureStringToBSTR(ss);
                if (ptr == IntPtr.Zero)
                    throw new InvalidOperationException("Unable to allocate necessary unmanaged resources.");

                char[] secureStringChars = new char[ss.Length];
                try
                {
                    // Pinning stops the garbage collector from moving the array while the
                    // unmanaged characters are copied into it.
                    GCHandle handle = GCHandle.Alloc(secureStringChars, GCHandleType.Pinned);
                    try
                    {
                        Marshal.Copy(ptr, secureStringChars, 0, ss.Length);
                    }
                    finally
                    {
                        handle.Free();
                    }

                    // The callback must not keep the array, because it is cleared as soon as the
                    // callback returns or throws.
                    actionOnSecureString(secureStringChars);
                }
                finally
                {
                    Array.Clear(secureStringChars, 0, secureStringChars.Length);
                }
            }
            finally
            {
                // ZeroFreeBSTR overwrites the unmanaged buffer before freeing it.
                if (ptr != IntPtr.Zero)
                    Marshal.ZeroFreeBSTR(ptr);
            }
        }
        #endregion

        /// <summary>
        /// <see cref="!:https://github.com/dotnet/corefx/issues/24797#issuecomment-371095561"/>
        /// </summary>
        #region SecureStringToString
        public static string SecureStringToString(this SecureString value)
        {
            // A null input gives a null result instead of an exception.
            if (value == null) { return null; }

            IntPtr valuePtr = Marshal.SecureStringToBSTR(value);
            try
            {
                // The result is an ordinary managed string, so it cannot be cleared from memory
                // afterwards.
                return Marshal.PtrToStringBSTR(valuePtr);
            }
            finally
            {
                Marshal.FreeBSTR(valuePtr);
            }
        }
        #endregion

        /// <summary>
        /// <see cref="!:https://stackoverflow.com/questions/13732300/converting-string-to-system-security-securestring"/>
        /// </summary>
        #region StringToSecureString
        public static SecureString StringToSecureString(this string value)
        {
            // Null, empty and whitespace-only input all return null rather than an empty
            // SecureString, so "   " gives null.
            if (string.IsNullOrWhiteSpace(value)) return null;

            // The SecureString is returned writable and belongs to the caller, who should dispose
            // it.
            SecureString securePassword = new SecureString();
            foreach (char t in value)
                securePassword.AppendChar(t);
            return securePassword;
        }
        #endregion
    }
}
