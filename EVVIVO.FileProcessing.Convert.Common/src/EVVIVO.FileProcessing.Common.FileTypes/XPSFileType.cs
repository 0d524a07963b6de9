/*
 * Wraps an XPS document stream and an optional metadata dictionary, always reporting the fixed XPS
 * mime type and returning the same stream it was given. Disposing the instance disposes that
 * stream, so callers must finish reading from GetStream first.
 */
namespace EVVIVO.FileProcessing.Common.FileTypes
{
    using System.Collections.Generic;
    using System.IO;

    public class XPSFileType : IXPSFileType
    {
        public const string MimeType = "application/vnd.ms-xpsdocument";
        private Stream _containerStream;
        private Dictionary<string, string> _metadata = new Dictionary<string, string>();

        public XPSFileType(Stream stream, Dictionary<string, string> metadata)
        {
            _containerStream = stream;
            _metadata = metadata;
        }

        /// <summary>
        /// Leaves the field's initial empty dictionary in place, so GetMetadata returns an empty
        /// map here.
        /// </summary>
        public XPSFileType(Stream stream)
        {
            _containerStream = stream;
        }

        public Dictionary<string, string> GetMetadata()
        {
            return _metadata;
        }

        public string GetMimeType()
        {
            return MimeType;
        }

        public Stream GetStream()
        {
            return _containerStream;
        }

        public void Dispose()
        {
            _containerStream.Dispose();
        }
    }
}
