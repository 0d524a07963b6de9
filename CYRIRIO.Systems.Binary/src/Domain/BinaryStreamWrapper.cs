/*
 * Defines a common way to hand out a readable stream for a binary, with two implementations: one
 * downloads from a URI through WebClient and one wraps a stream the caller already has. Callers
 * get the stream with GetStreamSync or GetStreamAsync, may call Reset to rewind before reading
 * again where ResetPossible allows it, and dispose the wrapper when done. CloseOnDispose decides
 * whether disposing the wrapper also closes the stream. Both implementations keep the stream they
 * hand out in a field, so repeated gets return the same object while it is still readable.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using CYRIRIO.Common.Contracts;

namespace CYRIRIO.Systems.Binary.Domain
{
    public interface IBinaryStreamWrapper : System.IDisposable
    {
        System.IO.Stream GetStreamSync(CancellationToken? ct = null);
        Task<System.IO.Stream> GetStreamAsync(CancellationToken? ct = null);
        void Reset();
        bool ResetPossible { get; }
        bool CloseOnDispose { get; }
    }

    public class WebclientStreamWrapper : IBinaryStreamWrapper
    {
        private readonly WebClient wc;
        private readonly string _uri;
        private System.IO.Stream _stream;

        /// <summary>
        /// A network response stream cannot be rewound, so Reset does nothing and callers must not
        /// expect to read the content a second time.
        /// </summary>
        public bool ResetPossible { get; } = false;
        public bool CloseOnDispose { get; } = true;

        public WebclientStreamWrapper(string uri, Dictionary<string, string> headers = null)
        {
            wc = new WebClient();

            if (headers != null)
            {
                foreach (var kvp in headers)
                {
                    wc.Headers.Add(kvp.Key, kvp.Value);
                }
            }

            _uri = uri;
        }

        public void Dispose()
        {
            wc.Dispose();
            if (_stream != null && _stream.CanRead && CloseOnDispose)
            {
                _stream.Close();
                _stream.Dispose();
            }
        }

        public async Task<System.IO.Stream> GetStreamAsync(CancellationToken? ct = null)
        {
            // The cached stream is returned while it is still readable; once it has been closed,
            // the next call starts a new download of the same URI.
            if (_stream != null && _stream.CanRead) return _stream;
            _stream = await wc.OpenReadTaskAsync(new System.Uri(_uri));
            return _stream;
        }

        public System.IO.Stream GetStreamSync(CancellationToken? ct = null)
        {
            if (_stream != null && _stream.CanRead) return _stream;
            else return _stream = wc.OpenRead(_uri);
        }

        public void Reset()
        {
        }
    }

    public class StreamStreamWrapper : IBinaryStreamWrapper
    {
        private System.IO.Stream _stream;
        public bool ResetPossible { get; } = true;

        public bool CloseOnDispose { get; } = true;

        public StreamStreamWrapper(System.IO.Stream stream, bool closeOnDispose = true)
        {
            CloseOnDispose = closeOnDispose;
            // A caller-supplied stream can be rewound only if it is seekable, and a null stream
            // gives ResetPossible false.
            ResetPossible = stream != null && stream.CanSeek;
            _stream = stream;
        }


        public void Dispose()
        {
            // The field is cleared only when the wrapper actually closes the stream, so with
            // closeOnDispose false the caller keeps ownership and the wrapper still refers to it.
            if (_stream != null && _stream.CanRead && CloseOnDispose)
            {
                _stream.Dispose();
                _stream = null;
            }
        }

        public Task<System.IO.Stream> GetStreamAsync(CancellationToken? ct = null)
        {
            return Task.FromResult((System.IO.Stream)_stream);
        }

        public System.IO.Stream GetStreamSync(CancellationToken? ct = null)
        {
            return _stream;
        }

        public void Reset()
        {
            if (ResetPossible && _stream != null && _stream.CanRead) _stream.Position = 0;
        }
    }
}
