namespace Capture.Core.Data.Api.WorkItems
{
    /// <summary>
    /// Enumerates the streams available in a work item.
    /// </summary>
    public enum StreamType
    {
        /// <summary>
        /// Data file stream.
        /// </summary>
        FileStream = 0,

        /// <summary>
        /// Memory file stream.
        /// </summary>
        MemoryStream
    }
}
