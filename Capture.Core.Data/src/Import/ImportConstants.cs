namespace Capture.Core.Data.Import
{
    /// <summary>
    /// Constant variables used in Import.
    /// </summary>
    public class ImportConstants
    {
        /// <summary>
        /// Extension used for import files that have been scheduled for import.
        /// </summary>
        public const string ImportScheduledExtension = "scheduled";
        /// <summary>
        /// Extension used for import files that have been successfully imported.
        /// </summary>
        public const string ImportCompletedExtension = "completed";
        /// <summary>
        /// Extension used for import files that have been imported but with errors.
        /// </summary>
        public const string ImportErrorExtension = "error";
    }
}
