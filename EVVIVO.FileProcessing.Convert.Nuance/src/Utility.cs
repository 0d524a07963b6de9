/*
 * Extension helper that lazily maps each file to the stream returned by its GetStream.
 */
using EVVIVO.FileProcessing.Common.FileTypes;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EVVIVO.FileProcessing.Convert.Nuance
{
    internal static class Utility
    {
        public static IEnumerable<Stream> GetStreamCollection(this IEnumerable<IFileType> files)
        {
            return files.Select(x => x.GetStream());
        }
    }
}
