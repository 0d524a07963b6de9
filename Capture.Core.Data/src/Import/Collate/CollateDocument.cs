using System;
using System.Collections.Generic;

namespace Capture.Core.Data.Import.Collate
{
    /// <summary>
    /// Class used by collate to compile files into a document.
    /// </summary>
    [Serializable]
    public class CollateDocument
    {
        /// <summary>
        /// List of files to be included in a document.
        /// </summary>
        public List<string> Files = new List<string>();
    }
}
