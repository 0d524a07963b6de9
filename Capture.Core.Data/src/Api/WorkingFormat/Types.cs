namespace Capture.Core.Data.Api.WorkingFormat
{
    using System;

    /// <summary>
    /// Controls outlook message conversions.
    /// </summary>
    [Serializable]
    public enum OutlookConversion
    {
        /// <summary>
        /// Only the message body will be converted
        /// </summary>
        MessageOnly = 0,

        /// <summary>
        /// Only the attachments will be converted
        /// </summary>
        AttachmentsOnly,

        /// <summary>
        /// Both the message body and the attachments will be converted
        /// </summary>
        MessageAndAttachments,

        /// <summary>
        /// The outlook message will not be converted unless it has attachments
        /// </summary>
        None
    }

    /// <summary>
    /// Describes a bitonal color compression method.
    /// </summary>
    [Serializable]
    public enum BitonalCompression
    {
        /// <summary>
        /// CCITT 3 compression method.
        /// </summary>
        Ccitt3 = 0,

        /// <summary>
        /// CCITT 4 compression method.
        /// </summary>
        Ccitt4,

        /// <summary>
        /// RLE compression method.
        /// </summary>
        Rle,

        /// <summary>
        /// Lzw compression method.
        /// </summary>
        Lzw,

        /// <summary>
        /// No compression.
        /// </summary>
        None
    }

    /// <summary>
    /// Describes a color compression method.
    /// </summary>
    [Serializable]
    public enum ColorCompression
    {
        /// <summary>
        /// LZW compression.
        /// </summary>
        Lzw = 0,

        /// <summary>
        /// Not compressed.
        /// </summary>
        None = 1,

        /// <summary>
        /// Jpeg compression.
        /// </summary>
        Jpeg = 2
    }
}
