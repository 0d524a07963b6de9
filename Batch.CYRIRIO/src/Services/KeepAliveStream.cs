/*
 * Wraps a stream with a sliding expiry deadline. Touch sets TimeoutBy to now plus keepOpenFor, and
 * ShouldBeCleanedUP reports true once that moment has passed. For example, a stream touched at
 * 10:00 with a five-minute window becomes eligible after 10:05.
 */
using System.IO;
using System.Security.Cryptography;
using System;

namespace Batch.CYRIRIO.Services
{
    public class KeepAliveStream:IDisposable
    {
        private TimeSpan _keepOpenFor;

        public KeepAliveStream(Stream stream, TimeSpan keepOpenFor, bool writeable = false, Guid? batchId = null)
        {
            Stream = stream;
            _keepOpenFor = keepOpenFor;
            Touch();
            Writeable = writeable;
            BatchId = batchId;
        }

        public DateTime TimeoutBy { get; set; }

        public Stream Stream { get; set; }

        public bool Writeable { get; }

        public Guid? BatchId { get; }

        public void Touch()
        {
            TimeoutBy = DateTime.UtcNow + _keepOpenFor;
        }

        public void Dispose()
        {
            // Disposing the wrapper also disposes the wrapped stream.
            Stream.Dispose();
        }

        public bool ShouldBeCleanedUP()
        {
            return TimeoutBy < DateTime.UtcNow;
        }
    }
}
