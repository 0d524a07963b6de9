#pragma warning disable S3604

namespace Capture.Core.Data.Api.WorkingFormat
{
    using System;

    /// <summary>
    /// Tiff section for working file format
    /// </summary>
    [Serializable]
    public class TiffOptions
    {
        /// <summary>
        /// Backing fields are internal so assembly code can use them directly. The public
        /// properties read and write the same storage without any checks.
        /// </summary>
        internal ColorCompression? _ColorCompression;
        internal BitonalCompression? _BitonalCompression;
        /// <summary>
        /// A new instance holds 0 in each int field and null in both compression fields. Unset
        /// values are therefore 0 or null, not defaults chosen by this class.
        /// </summary>
        internal int _Bitdepth;
        internal int _Dpi;
        internal int _JPGCompression;

        /// <summary>
        /// Gets or sets the dpi.
        /// </summary>
        /// <value>
        /// The dpi.
        /// </value>
        public int DPI
        {
            get { return this._Dpi; }
            set { this._Dpi = value; }
        }

        /// <summary>
        /// Gets or sets the bitdepth.
        /// </summary>
        /// <value>
        /// The bitdepth.
        /// </value>
        public int Bitdepth
        {
            get { return this._Bitdepth; }
            set { this._Bitdepth = value; }
        }

        /// <summary>
        /// Gets or sets the bitonal compression.
        /// </summary>
        /// <value>
        /// The bitonal compression.
        /// </value>
        public BitonalCompression? BitonalCompression
        {
            get { return this._BitonalCompression; }
            set { this._BitonalCompression = value; }
        }

        /// <summary>
        /// Gets or sets the color compression.
        /// </summary>
        /// <value>
        /// The color compression.
        /// </value>
        public ColorCompression? ColorCompression
        {
            get { return this._ColorCompression; }
            set { this._ColorCompression = value; }
        }

        /// <summary>
        /// Gets or sets the JPG compression.
        /// </summary>
        /// <value>
        /// The JPG compression.
        /// </value>
        public int JPGCompression
        {
            get { return this._JPGCompression; }
            set { this._JPGCompression = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TiffOptions" /> class.
        /// </summary>
        public TiffOptions()
        {
        }
    }
}
