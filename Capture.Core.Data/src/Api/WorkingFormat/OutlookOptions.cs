namespace Capture.Core.Data.Api.WorkingFormat
{
    using System;

    /// <summary>
    /// outlook message for working file format.
    /// </summary>
    [Serializable]
    public class OutlookOptions
    {
        /// <summary>
        /// Internal so code in this assembly can use it directly. Null means no value has been set,
        /// and the property reads and writes this same field.
        /// </summary>
        internal OutlookConversion? _OutlookConversion;

        /// <summary>
        /// Whether missing attachments are reported as an error
        /// </summary>
        public bool ErrorMissingAttachments = false;

        /// <summary>
        /// Gets or sets the outlook conversion.
        /// </summary>
        /// <value>
        /// The outlook conversion.
        /// </value>
        public OutlookConversion? OutlookConversion
        {
            get { return this._OutlookConversion; }
            set { this._OutlookConversion = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutlookOptions" /> class.
        /// </summary>
        public OutlookOptions()
        {
        }
    }
}
