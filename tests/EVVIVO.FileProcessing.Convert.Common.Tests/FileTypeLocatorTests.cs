/*
 * Checks that FileTypeLocator maps a file name to its MIME type and a MIME type to a file type
 * interface, a concrete file type class, a typed list and a file type object wrapping a stream.
 * Unknown names and MIME types throw ArgumentException.
 */
using System;
using System.IO;
using System.Linq;
using EVVIVO.FileProcessing.Common;
using EVVIVO.FileProcessing.Common.FileTypes;
using Xunit;

namespace EVVIVO.FileProcessing.Convert.Common.Tests
{
    public class FileTypeLocatorTests
    {
        private readonly FileTypeLocator _locator = new FileTypeLocator();

        /// <summary>
        /// "scan.TIFF" shows that an upper-case extension is recognised.
        /// </summary>
        [Theory]
        [InlineData("scan.TIFF", "image/tiff", typeof(ITIFFileType), typeof(TIFFileType))]
        [InlineData("photo.jpeg", "image/jpeg", typeof(IJPGFileType), typeof(JPGFileType))]
        [InlineData("letter.docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document", typeof(IDOCXFileType), typeof(DOCXFileType))]
        [InlineData("mail.msg", "application/vnd.ms-outlook", typeof(IMSGFileType), typeof(MSGFileType))]
        [InlineData("anim.gif", "image/gif", typeof(IGIFFileType), typeof(GIFFileType))]
        public void MapsNamesMimeTypesAndFileTypesBothWays(string fileName, string mimeType, Type contract, Type concrete)
        {
            Assert.Equal(mimeType, _locator.GetMimeTypeFromName(fileName));
            Assert.Equal(contract, _locator.GetFileTypeFromMimeType(mimeType));
            Assert.Equal(concrete, _locator.GetConcreteFileTypeFromMimeType(mimeType));
            // GetFileTypeList returns a generic object whose single type argument is the concrete
            // file type.
            Assert.Equal(concrete, _locator.GetFileTypeList(mimeType).GetType().GetGenericArguments().Single());
            using (var stream = new MemoryStream(new byte[] { 1, 2 }))
            {
                var file = _locator.GetFileType(mimeType, stream);
                Assert.IsType(concrete, file);
                Assert.Equal(mimeType, file.GetMimeType());
                // The file type holds the very stream it was given, not a copy.
                Assert.Same(stream, file.GetStream());
            }
        }

        [Fact]
        public void UnknownNamesAndMimeTypesAreRefused()
        {
            // A zip is refused by name, by MIME type when wrapping a stream, and by MIME type when
            // asking for the interface.
            Assert.Throws<ArgumentException>(() => _locator.GetMimeTypeFromName("archive.zip"));
            Assert.Throws<ArgumentException>(() => _locator.GetFileType("application/zip", Stream.Null));
            Assert.Throws<ArgumentException>(() => _locator.GetFileTypeFromMimeType("application/zip"));
        }
    }
}
