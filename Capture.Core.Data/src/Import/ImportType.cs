namespace Capture.Core.Data.Import
{
    /// <summary>
    /// Available import type enum
    /// </summary>
    public enum ImportType
    {
        /// <summary>
        /// csv import type
        /// </summary>
        CSV,

        /// <summary>
        /// batch folder import type
        /// </summary>
        BatchFolder,

        /// <summary>
        /// KL Portable batch import type
        /// </summary>
        KLPortableBatch,

        /// <summary>
        /// Collate import type
        /// </summary>
        Collate
    }
}
