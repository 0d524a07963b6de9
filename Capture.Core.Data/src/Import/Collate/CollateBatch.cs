using System;
using System.Collections.Generic;

namespace Capture.Core.Data.Import.Collate
{
    /// <summary>
    /// Class used by Collate to process a batch used to process files into documents and pages.
    /// </summary>
    [Serializable]
    public class CollateBatch
    {
        /// <summary>
        /// Documents included in the batch.
        /// </summary>
        public List<CollateDocument> Documents = new List<CollateDocument>();
    }
}
