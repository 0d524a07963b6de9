/*
 * Holds open streams under generated Guid ids so callers can read, write, hash and release them in
 * separate calls. Each per-stream operation takes a lock object kept per id in _lockMap, and each
 * access calls Touch to extend that stream's deadline. A repeating timer, whose interval equals
 * the hold duration, sweeps expired entries through CloseStream. A stream can therefore live
 * almost twice that duration after its last touch. With five minutes, a stream touched just after
 * the 0:00 sweep expires after 5:00, is missed by the 5:00 sweep and is closed at 10:00.
 */
using System;
using System.IO;
using Batch.CYRIRIO.Domain.Services;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Linq;
using System.Timers;

namespace Batch.CYRIRIO.Services
{
    public class StreamManagementService : IStreamManagementService
    {
        Timer _timer;
        TimeSpan _holdStreamsOpenFor;
        /// <summary>
        /// Holds one lock object per stream id, created on first use by any method.
        /// </summary>
        ConcurrentDictionary<Guid, object> _lockMap = new ConcurrentDictionary<Guid, object>();
        ConcurrentDictionary<Guid, KeepAliveStream> _streamDict = new ConcurrentDictionary<Guid, KeepAliveStream>();

        public StreamManagementService(TimeSpan cleanupOpenStreamsAfter)
        {
            _holdStreamsOpenFor = cleanupOpenStreamsAfter;
            _timer = new Timer(cleanupOpenStreamsAfter.TotalMilliseconds);
            _timer.Elapsed += _timer_Elapsed;
            _timer.AutoReset = true;
            _timer.Enabled = true;
            _timer.Start();
        }

        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _cleanup();
        }

        private void _cleanup()
        {
            // ToArray takes a snapshot, so CloseStream can remove entries while this loop runs.
            var streamsToCleanUp = _streamDict.ToArray().Where(kvp => kvp.Value.ShouldBeCleanedUP());

            foreach(var kvp in streamsToCleanUp)
            {
                this.CloseStream(kvp.Key);
            }
        }

        public string GetStreamHash(Guid streamId)
        {
            var lockWith = _lockMap.GetOrAdd(streamId, x => new object());
            lock (lockWith)
            {
                KeepAliveStream stream;
                // An unknown id leaves stream null, so the Touch call throws a
                // NullReferenceException.
                _streamDict.TryGetValue(streamId, out stream);
                stream.Touch();
                using (var md5 = MD5.Create())
                {
                    // Hashing starts from position 0 and the stream is rewound afterwards, so the
                    // hash covers the whole stream and later reads start at the beginning.
                    if (stream.Stream.Position != 0)
                        stream.Stream.Position = 0;
                    var hash = Utilities.GetHashFromStream(md5, stream.Stream);
                    stream.Stream.Position = 0;
                    return hash;
                }
            }
        }

        public StreamToken AddStream(Stream stream, Guid? batchId)
        {
            Guid id = Guid.NewGuid();
            var lockWith = _lockMap.GetOrAdd(id, x => new object());
            KeepAliveStream ka;
            lock (lockWith)
            {
                ka = _streamDict.GetOrAdd(id, (Guid k) =>
                {
                    // The stream accepts WriteStreamChunk only if it reported CanWrite at
                    // registration.
                    return new KeepAliveStream(stream, _holdStreamsOpenFor, stream.CanWrite, batchId);
                });
                ka.Touch();
            }
            // Length is read once here, so later writes that grow the stream do not change this
            // token.
            var token = new StreamToken() { Length = stream.Length, StreamId = id, BatchId = batchId };
            return token;
        }

        public bool WriteStreamChunk(Guid streamId, long writeAtPosition, byte[] chunk)
        {
            var lockWith = _lockMap.GetOrAdd(streamId, x => new object());
            lock (lockWith)
            {
                try
                {
                    KeepAliveStream ka;
                    // A missing id leaves ka null; the resulting exception, like any other write
                    // failure, is caught and reported as false.
                    _streamDict.TryGetValue(streamId, out ka);
                    if (!ka.Writeable)
                    {
                        throw new Exception("Stream not writeable");
                    }
                    ka.Touch();
                    var stream = ka.Stream;

                    //this is here to try to guarantee the binary chunks are written in the correct order, 
                    var origPos = stream.Position;
                    if (origPos != writeAtPosition)
                    {
                        // Seeking to the caller's offset makes each chunk land at its own position
                        // whatever order chunks arrive in. For example, a 4096-byte chunk with
                        // writeAtPosition 8192 fills bytes 8192 to 12287.
                        stream.Seek(writeAtPosition, SeekOrigin.Begin);
                    }
                    stream.Write(chunk, 0, chunk.Length);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public byte[] GetStreamChunk(Guid streamId, long start, long length)
        {
            var lockWith = _lockMap.GetOrAdd(streamId, x => new object());
            lock (lockWith)
            {
                if (!_streamDict.TryGetValue(streamId, out var ka))
                    throw new Exception("Could not find stream");

                ka.Touch();
                var stream = ka.Stream;
                var origPosition = stream.Position;
                var length2 = stream.Length;

                if (origPosition != start)
                {
                    origPosition = stream.Seek(start, SeekOrigin.Begin);
                }
                // Clamps the request to the bytes remaining: with Length 10, start 8 and length 5,
                // actualLength is 2.
                var actualLength = origPosition + length > length2 ? length2 - origPosition : length;
                var buffer = new byte[actualLength];
                stream.Read(buffer, 0, (int)actualLength);
                return buffer;
            }
        }

        public bool CloseStream(Guid streamId)
        {
            var lockWith = _lockMap.GetOrAdd(streamId, x => new object());
            lock (lockWith)
            {
                // Returns false when the id is unknown or was already closed.
                if (_streamDict.TryRemove(streamId, out KeepAliveStream ka))
                {
                    ka.Dispose();
                    return true;
                }
                return false;
            }
        }

        public void Dispose()
        {
            // The timer is stopped first so that no sweep runs while the remaining streams are
            // closed.
            _timer.Stop();
            _timer.Dispose();
            var s = _streamDict.ToArray();
            foreach (var kvp in s)
            {
                this.CloseStream(kvp.Key);
            }
        }

        public Stream TakeStreamOwnership(Guid streamId)
        {
            var lockWith = _lockMap.GetOrAdd(streamId, x => new object());
            lock (lockWith)
            {
                // Removes the entry without disposing it, which hands the stream, and the duty to
                // dispose it, to the caller; a missing id throws.
                if (_streamDict.TryRemove(streamId, out KeepAliveStream ka))
                {
                    return ka.Stream;
                }
                else
                {
                    throw new Exception("Stream Missing");
                }
            }
        }

        public void CloseBatchStream(Guid batchId)
        {
            // Only entries whose BatchId equals batchId are closed; streams registered without a
            // batch id never match.
            var streams = _streamDict.ToArray().Where(kvp => kvp.Value?.BatchId == batchId);

            foreach (var kvp in streams)
            {
                CloseStream(kvp.Key);
            }
        }
    }
}
