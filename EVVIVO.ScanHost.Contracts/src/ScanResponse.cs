/*
 * Models one reply message: an error, a finished page with its file name, the end of a scan, a
 * scanner list or a batch of messages. Every constructor is private, so callers build replies
 * through the static factories. Each factory sets only the fields its case needs and leaves the
 * rest at their defaults.
 */
using System.Collections.Generic;

namespace EVVIVO.ScanHost.Contracts;

public class ScanResponse
{
    public const string PIPE_NAME = "KLScanResponsePipe";
    public bool         Finished  { get; set; }
    public bool         Abort     { get; set; }
    public string       FileName  { get; set; }
    public List<ScannerInformation> Scanners { get; set; }
    public bool WasCompressed { get; set; } = false;
    public List<string> Messages { get; set; }
    public string Error { get; set; }

    private ScanResponse()
    {
        Finished = false;
        Abort = false;
    }

    private ScanResponse(string error, bool abort)
    {
        Error    = error;
        Finished = false;
        Abort    = abort;
    }

    private ScanResponse(bool finished)
    {
        Finished = finished;
    }

    /// <summary>
    /// Finished is false for a page result, so only ScanFinished and ScannerList set it true.
    /// </summary>
    private ScanResponse(bool wasCompressed, string filename)
    {
        FileName = filename;
        Finished = false;
        WasCompressed = wasCompressed;
    }

    /// <summary>
    /// A scanner list reply counts as finished in a single message.
    /// </summary>
    private ScanResponse(List<ScannerInformation> scanners)
    {
        Scanners = scanners;
        Finished = true;
    }

    /// <summary>
    /// Finished, Abort and WasCompressed keep their false defaults.
    /// </summary>
    private ScanResponse(List<string> messages)
    {
        Messages = messages;
    }

    public static ScanResponse ScanMessages(List<string> messages)
    {
        return new(messages);
    }

    public static ScanResponse ScanError(string error, bool abort = false)
    {
        return new(error, abort);
    }

    public static ScanResponse ScanFinished()
    {
        return new(true);
    }

    public static ScanResponse PageFinished(bool wasCompressed, string filename = null)
    {
        return new(wasCompressed, filename);
    }

    public static ScanResponse ScannerList(List<ScannerInformation> scanners)
    {
        return new(scanners);
    }
}
