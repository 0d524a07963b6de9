/*
 * Lazily opens a file for reading and keeps the open FileStream, so later gets and Reset work on
 * the same handle.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace CYRIRIO.Systems.Binary.Domain
{
    public class FileBinaryStreamWrapper : IBinaryStreamWrapper
    {
        private string _filename;
        private System.IO.FileStream _stream;

        public bool ResetPossible { get; } = true;

        public bool CloseOnDispose { get; } = true;

        public FileBinaryStreamWrapper(string fileName, bool closeOnDispose = true)
        {
            CloseOnDispose = closeOnDispose;
            _filename = fileName;
        }

        public void Dispose()
        {
            if (_stream != null && _stream.CanRead && CloseOnDispose)
            {
                _stream.Dispose();
                _stream = null;
            }
        }

        public Task<System.IO.Stream> GetStreamAsync(CancellationToken? ct = null)
        {
            // A stream that was closed elsewhere is replaced by a fresh open of the same path, so
            // the wrapper stays usable after its stream has been closed.
            if (_stream == null || !_stream.CanRead) _stream = File.OpenRead(_filename);
            return Task.FromResult((System.IO.Stream)_stream);
        }

        public System.IO.Stream GetStreamSync(CancellationToken? ct = null)
        {
            if (_stream == null || !_stream.CanRead) _stream = File.OpenRead(_filename);
            return _stream;
        }

        public void Reset()
        {
            // The position is set back to 0 only if the file has been opened; before the first get
            // there is nothing to reset.
            if (ResetPossible && _stream != null && _stream.CanRead) _stream.Position = 0;
        }
    }
}
