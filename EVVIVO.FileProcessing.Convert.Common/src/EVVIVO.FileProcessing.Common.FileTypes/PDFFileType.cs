/*
 * Holds a stream and a string metadata map under the application/pdf MIME type; Dispose disposes
 * the held stream, so the wrapper owns it.
 */
using System.Collections.Generic;
using System.IO;

namespace EVVIVO.FileProcessing.Common.FileTypes {
    public class PDFFileType : IPDFFileType {
        /// <summary>
        /// FileTypeLocator switches on this same literal, so change both together.
        /// </summary>
        public const string MimeType = "application/pdf";

        private Stream _containerStream;

        /// <summary>
        /// Empty unless the two-argument constructor stores the caller's dictionary, by reference,
        /// in its place.
        /// </summary>
        private Dictionary<string, string> _metadata = new Dictionary<string, string>();

        public PDFFileType(Stream stream, Dictionary<string, string> metadata) {
            _containerStream = stream;
            _metadata = metadata;
        }

        public PDFFileType(Stream stream) {
            _containerStream = stream;
        }

        public Dictionary<string, string> GetMetadata() {
            return _metadata;
        }

        public string GetMimeType() {
            return MimeType;
        }

        public Stream GetStream() {
            return _containerStream;
        }

        public void Dispose() {
            _containerStream.Dispose();
        }
    }
}
