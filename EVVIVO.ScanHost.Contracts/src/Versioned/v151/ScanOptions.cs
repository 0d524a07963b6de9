/*
 * Holds scan option values as plain settable properties, with no validation or logic.
 */
using System.Collections.Generic;

namespace EVVIVO.ScanHost.Contracts.Versioned.v151
{
    public class ScanOptions
    {
        public List<int> PagesPerDocumentOptions { get; set; }
        public int BlankPageBytesThreshold { get; set; }
    }
}
