namespace Capture.Core.Data.Api.WorkingFormat
{
    using System;

    /// <summary>
    /// Working file format
    /// </summary>
    [Serializable]
    public class WorkingFormat
    {
        /// <summary>
        /// Both option objects start as null, and nothing here creates them, so readers must handle
        /// a missing TiffOptions or OutlookOptions. The properties below pass straight through to
        /// these fields.
        /// </summary>
        internal TiffOptions _TiffOptions;
        internal OutlookOptions _OutlookOptions;

        /// <summary>
        /// Gets or sets a value indicating whether [use original files].
        /// </summary>
        /// <value>
        /// <c>true</c> if [use original files]; otherwise, <c>false</c>.
        /// </value>
        public bool UseOriginalFiles;

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="WorkingFormat" /> is trusted.
        /// </summary>
        /// <value>
        ///   <c>true</c> if trusted; otherwise, <c>false</c>.
        /// </value>
        public bool Trusted;

        /// <summary>
        /// Gets or sets a value indicating whether [skip conversion].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [skip conversion]; otherwise, <c>false</c>.
        /// </value>
        public bool SkipConversion;

        /// <summary>
        /// The tiff options
        /// </summary>
        public TiffOptions TiffOptions { get => this._TiffOptions; set => this._TiffOptions = value; }

        /// <summary>
        /// The outlook options
        /// </summary>
        public OutlookOptions OutlookOptions { get => this._OutlookOptions; set => this._OutlookOptions = value; }

        /// <summary>
        /// Api exception error if the type is unsupported
        /// </summary>
        public bool ErrorUnsupportedFileType = true;
    }
}
