using EVVIVO.FileProcessing.Convert.Common;
using System;

namespace EVVIVO.FileProcessing.Convert.Aspose
{
    /// <summary>
    /// Options to be passed to native conversion engine.
    /// </summary>
    internal class NativeConversionOptions
    {
        /// <summary>
        /// Plain holder with no validation. Any int, including zero or negative, is stored for
        /// ColorDepth and DPI, and both read as zero until set.
        /// </summary>
        private int _colorDepth;
        /// <summary>
        /// Color depth
        /// </summary>
        public int ColorDepth
        {
            get { return _colorDepth; }
            set { _colorDepth = value; }
        }
        protected FileCompression _compression;
        /// <summary>
        /// Compression of file
        /// </summary>
        public FileCompression Compression
        {
            get { return _compression; }
            set { _compression = value; }
        }
        private int _dpi;
        /// <summary>
        /// DPI of converted file
        /// </summary>
        public int DPI
        {
            get { return _dpi; }
            set { _dpi = value; }
        }
    }
}
