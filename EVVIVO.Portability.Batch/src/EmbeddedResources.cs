namespace EVVIVO.Portability.Batch
{
    /// <summary>
    /// Resources that the portable batch carries with it.
    /// </summary>
    internal static class EmbeddedResources
    {
        /// <summary>
        /// An empty zip container: the end of central directory record alone.
        /// </summary>
        internal static byte[] emptyContainer
        {
            get
            {
                // The minimum record is 22 bytes: the signature followed by zero counts, sizes,
                // offset and comment length, which reads as an archive with no entries.
                var container = new byte[22];
                container[0] = 0x50;
                container[1] = 0x4B;
                container[2] = 0x05;
                container[3] = 0x06;
                return container;
            }
        }
    }
}
