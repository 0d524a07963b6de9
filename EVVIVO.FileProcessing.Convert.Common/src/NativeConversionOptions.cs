/*
 * Holds color depth, compression and DPI as read-write properties over plain fields; nothing is
 * validated, so unset values stay at their type defaults.
 */
using EVVIVO.FileProcessing.Common;
using EVVIVO.FileProcessing.Common.Configuration.Values;
using EVVIVO.FileProcessing.Convert.Common;

namespace EVVIVO.FileProcessing.Convert.Common {
    internal class NativeConversionOptions {
        private int _colorDepth;
        /// <summary>
        /// Protected, so a subclass can write it directly, bypassing the property.
        /// </summary>
        protected FileCompression _compression;
        private int _dpi;

        public int ColorDepth {
            get => _colorDepth;
            set => _colorDepth = value;
        }

        public FileCompression Compression {
            get => _compression;
            set => _compression = value;
        }

        public int DPI {
            get => _dpi;
            set => _dpi = value;
        }
    }
}
