/*
 * Carries a file path and a stream side by side; the constructor stores both exactly as passed and
 * the properties can replace either later, with no validation, so either may be null or they may
 * disagree.
 */
using System.IO;

namespace EVVIVO.ImageProcessing.Barcode.Contracts
{
    public class BarcodeFileOptions
    {
        private string _openFile;
        private Stream _openStream;

        public BarcodeFileOptions(string filePath, Stream fileStream)
        {
            _openFile = filePath;
            _openStream = fileStream;
        }

        public string OpenFile
        {
            get
            {
                return _openFile;
            }

            set
            {
                _openFile = value;
            }
        }

        public Stream OpenStream
        {
            get
            {
                return _openStream;
            }

            set
            {
                _openStream = value;
            }
        }
    }
}
