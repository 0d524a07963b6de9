/*
 * Creates GUIDs whose leading fields follow the clock. The full 64-bit UTC tick count fills the
 * first three fields, two bytes come from an incremented counter, and six come from a
 * cryptographic random generator.
 */
using System;
using System.Security.Cryptography;
using System.Threading;

namespace CYRIRIO.Systems.Nodes.Utilities
{
    public static class CombGuid
    {
        private static int _sequenced;
        private static readonly RNGCryptoServiceProvider _random;
        private static readonly byte[] _buffer;

        #region Set up GuidStrategy
        static CombGuid()
        {
            _sequenced = (int)DateTime.UtcNow.Ticks;
            _random = new RNGCryptoServiceProvider();
            _buffer = new byte[6];

            // Installs NewCombGuid as the GUID strategy; this happens only once this class's
            // static constructor has run.
            GuidStrategy.Strategy = NewCombGuid;
        }

        public static Guid NewCombGuid()
        {
            var ticks = DateTime.UtcNow.Ticks;
            var seq = Interlocked.Increment(ref _sequenced);
            // The random buffer is shared across calls, so the lock keeps one call's bytes from
            // being overwritten before the Guid constructor copies them.
            lock (_buffer)
            {
                _random.GetBytes(_buffer);
                return new Guid((int)(ticks >> 32), (short)(ticks >> 16),
                        (short)(ticks), (byte)(seq >> 8), (byte)(seq),
                        _buffer[0], _buffer[1], _buffer[2], _buffer[3], _buffer[4], _buffer[5]);
            }
        }


        #endregion
    }
}
