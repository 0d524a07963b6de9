/*
 * Translates file names into MIME type strings, and MIME type strings into stream wrappers,
 * concrete wrapper classes, the interfaces those classes implement, or empty typed lists. Each
 * method is an independent switch on exact strings with no shared state. Each throws
 * ArgumentException for any value it does not list, so supporting a new format means adding a case
 * to every switch. Every MIME string GetMimeTypeFromName can return is accepted by all four
 * MIME-keyed methods, so its output can be passed straight to any of them.
 */
using EVVIVO.FileProcessing.Common.FileTypes;
using System;
using System.Collections.Generic;
using System.IO;

namespace EVVIVO.FileProcessing.Common {
    public class FileTypeLocator : IFileTypeLocator {
        /// <summary>
        /// Wraps the stream in a new instance of the matching class through its one-argument
        /// constructor, so metadata starts as an empty dictionary. The returned object owns the
        /// stream: disposing it disposes the stream passed in here.
        /// </summary>
        public IFileType GetFileType(string mimeType, Stream stream) {
            // Matching is ordinal and case-sensitive with no trimming, so "Image/BMP" or
            // "text/html; charset=utf-8" falls to default. A null mimeType also reaches default.
            switch (mimeType) {
                case "image/bmp":
                    return new BMPFileType(stream);

                case "application/msword":
                    return new DOCFileType(stream);

                case "application/vnd.openxmlformats-officedocument.wordprocessingml.document":
                    return new DOCXFileType(stream);

                case "message/rfc822":
                    return new EMLFileType(stream);

                case "text/html":
                    return new HTMLFileType(stream);

                case "image/jpeg":
                    return new JPGFileType(stream);

                case "application/vnd.ms-outlook":
                    return new MSGFileType(stream);

                case "application/pdf":
                    return new PDFFileType(stream);

                case "image/png":
                    return new PNGFileType(stream);

                case "application/vnd.ms-powerpoint":
                    return new PPTFileType(stream);

                case "application/vnd.openxmlformats-officedocument.presentationml.presentation":
                    return new PPTXFileType(stream);

                case "application/rtf":
                    return new RTFFileType(stream);

                case "image/tiff":
                    return new TIFFileType(stream);

                case "text/plain":
                    return new TXTFileType(stream);

                case "application/vnd.ms-excel":
                    return new XLSFileType(stream);

                case "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet":
                    return new XLSXFileType(stream);

                case "application/xml":
                    return new XMLFileType(stream);

                // Only this switch lists the XPS MIME type. GetMimeTypeFromName has no extension
                // that produces it, and the two Type-returning methods and GetFileTypeList throw
                // for it, so it arrives here only as a MIME string from elsewhere.
                case "application/vnd.ms-xpsdocument":
                    return new XPSFileType(stream);

                case "image/gif":
                    return new GIFFileType(stream);

                default:
                    // The message names the rejected string; this one says "mime type" while the
                    // other MIME-keyed methods say "file type", which matters when searching logs.
                    throw new ArgumentException(string.Format("Unsupported mime type found. {0}", mimeType));
            }
        }

        /// <summary>
        /// Derives the MIME type from the extension alone, never the content. Path.GetExtension
        /// keeps the last dot onward, so "scan.final.TIFF" gives ".TIFF", which is lowered to
        /// ".tiff" and returns image/tiff. A name without an extension yields an empty string and
        /// throws ArgumentException. A null fileName fails with NullReferenceException at ToLower
        /// instead.
        /// </summary>
        public string GetMimeTypeFromName(string fileName) {
            string extension = Path.GetExtension(fileName)
                .ToLower();

            // Some extensions share one result: .jpg and .jpeg, .htm and .html, and .tif and .tiff
            // each map to a single MIME string.
            switch (extension) {
                case ".jpg":
                case ".jpeg":
                    return "image/jpeg";

                case ".bmp":
                    return "image/bmp";

                case ".doc":
                    return "application/msword";

                case ".docx":
                    return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";

                case ".html":
                case ".htm":
                    return "text/html";

                case ".txt":
                    return "text/plain";

                case ".rtf":
                    return "application/rtf";

                case ".png":
                    return "image/png";

                case ".xml":
                    return "application/xml";

                case ".eml":
                    return "message/rfc822";

                case ".msg":
                    return "application/vnd.ms-outlook";

                case ".tif":
                case ".tiff":
                    return "image/tiff";

                case ".pdf":
                    return "application/pdf";

                case ".gif":
                    return "image/gif";

                case ".xls":
                    return "application/vnd.ms-excel";

                case ".xlsx":
                    return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";

                case ".ppt":
                    return "application/vnd.ms-powerpoint";

                case ".pptx":
                    return "application/vnd.openxmlformats-officedocument.presentationml.presentation";

                default:
                    // The message carries the lowered extension, for example "Unsupported file
                    // type found. .zip".
                    throw new ArgumentException(string.Format("Unsupported file type found. {0}", extension));
            }
        }

        /// <summary>
        /// Returns the concrete class GetFileType would construct for the same string, for example
        /// "image/png" gives typeof(PNGFileType), without creating an instance or needing a stream.
        /// It has the same 18 cases as the next two methods.
        /// </summary>
        public Type GetConcreteFileTypeFromMimeType(string mimeType) {
            switch (mimeType) {
                case "image/jpeg":
                    return (typeof(JPGFileType));

                case "image/bmp":
                    return (typeof(BMPFileType));

                case "application/msword":
                    return (typeof(DOCFileType));

                case "application/vnd.openxmlformats-officedocument.wordprocessingml.document":
                    return (typeof(DOCXFileType));

                case "text/html":
                    return (typeof(HTMLFileType));

                case "text/plain":
                    return (typeof(TXTFileType));

                case "application/rtf":
                    return (typeof(RTFFileType));

                case "image/png":
                    return (typeof(PNGFileType));

                case "application/xml":
                    return (typeof(XMLFileType));

                case "message/rfc822":
                    return (typeof(EMLFileType));

                case "application/vnd.ms-outlook":
                    return (typeof(MSGFileType));

                case "image/tiff":
                    return (typeof(TIFFileType));

                case "application/pdf":
                    return (typeof(PDFFileType));

                case "application/vnd.ms-excel":
                    return (typeof(XLSFileType));

                case "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet":
                    return (typeof(XLSXFileType));

                case "application/vnd.ms-powerpoint":
                    return (typeof(PPTFileType));

                case "application/vnd.openxmlformats-officedocument.presentationml.presentation":
                    return (typeof(PPTXFileType));

                case "image/gif":
                    return (typeof(GIFFileType));

                default:
                    throw new ArgumentException(string.Format("Unsupported file type found. {0}", mimeType));
            }
        }

        /// <summary>
        /// Has the same cases as GetConcreteFileTypeFromMimeType but returns the interface each
        /// class declares, for example "image/tiff" gives typeof(ITIFFileType), which TIFFileType
        /// implements. Keep the two switches in step so a MIME string resolves to a class and its
        /// own interface.
        /// </summary>
        public Type GetFileTypeFromMimeType(string mimeType) {
            switch (mimeType) {
                case "image/jpeg":
                    return (typeof(IJPGFileType));

                case "image/bmp":
                    return (typeof(IBMPFileType));

                case "application/msword":
                    return (typeof(IDOCFileType));

                case "application/vnd.openxmlformats-officedocument.wordprocessingml.document":
                    return (typeof(IDOCXFileType));

                case "text/html":
                    return (typeof(IHTMLFileType));

                case "text/plain":
                    return (typeof(ITXTFileType));

                case "application/rtf":
                    return (typeof(IRTFFileType));

                case "image/png":
                    return (typeof(IPNGFileType));

                case "application/xml":
                    return (typeof(IXMLFileType));

                case "message/rfc822":
                    return (typeof(IEMLFileType));

                case "application/vnd.ms-outlook":
                    return (typeof(IMSGFileType));

                case "image/tiff":
                    return (typeof(ITIFFileType));

                case "application/pdf":
                    return (typeof(IPDFFileType));

                case "application/vnd.ms-excel":
                    return (typeof(IXLSFileType));

                case "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet":
                    return (typeof(IXLSXFileType));

                case "application/vnd.ms-powerpoint":
                    return (typeof(IPPTFileType));

                case "application/vnd.openxmlformats-officedocument.presentationml.presentation":
                    return (typeof(IPPTXFileType));

                case "image/gif":
                    return (typeof(IGIFFileType));

                default:
                    throw new ArgumentException(string.Format("Unsupported file type found. {0}", mimeType));
            }
        }

        /// <summary>
        /// Returns a new, empty list whose runtime element type depends on the MIME string; for
        /// example, "application/pdf" gives List&lt;PDFFileType&gt;. The list is exposed as
        /// IEnumerable&lt;IFileType&gt; through covariance, so callers see no elements and must
        /// cast to the runtime list type to add any. Each call allocates a fresh list, so nothing
        /// is shared between callers.
        /// </summary>
        public IEnumerable<IFileType> GetFileTypeList(string mimeType) {
            switch (mimeType) {
                case "image/jpeg":
                    return new List<JPGFileType>();

                case "image/bmp":
                    return new List<IBMPFileType>();

                case "application/msword":
                    return new List<DOCFileType>();

                case "application/vnd.openxmlformats-officedocument.wordprocessingml.document":
                    return new List<DOCXFileType>();

                case "text/html":
                    return new List<HTMLFileType>();

                case "text/plain":
                    return new List<TXTFileType>();

                case "application/rtf":
                    return new List<RTFFileType>();

                case "image/png":
                    return new List<PNGFileType>();

                case "application/xml":
                    return new List<XMLFileType>();

                case "message/rfc822":
                    return new List<EMLFileType>();

                case "application/vnd.ms-outlook":
                    return new List<MSGFileType>();

                case "image/tiff":
                    return new List<TIFFileType>();

                case "application/pdf":
                    return new List<PDFFileType>();

                case "application/vnd.ms-excel":
                    return new List<XLSFileType>();

                case "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet":
                    return new List<XLSXFileType>();

                case "application/vnd.ms-powerpoint":
                    return new List<PPTFileType>();

                case "application/vnd.openxmlformats-officedocument.presentationml.presentation":
                    return new List<PPTXFileType>();

                case "image/gif":
                    return new List<GIFFileType>();

                default:
                    // Message format matches the two Type-returning methods, for example
                    // "Unsupported file type found. application/zip".
                    throw new ArgumentException(string.Format("Unsupported file type found. {0}", mimeType));
            }
        }
    }
}
