/*
 * Offers two page count shapes: a list of page count options, and a single pages-per-document
 * value.
 */
using System.Collections.Generic;

namespace EVVIVO.ScanHost.Contracts.Configuration.Profile.Separation;

public class PageCountSeparationOptions
{
    public List<int> PagesPerDocumentOptions { get; set; }
}

public class PageCountSeparationSettings
{
    public int PagesPerDocument { get; set; }
}
