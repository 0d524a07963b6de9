namespace EVVIVO.FileProcessing.Common.FileTypes
{
    /// <summary>
    /// Marker interfaces, one per supported format, so that a file can be requested by type.
    /// GetFileTypeFromMimeType maps MIME types onto them.
    /// </summary>
    public interface IBMPFileType : IFileType { }
    public interface IDOCFileType : IFileType { }
    public interface IDOCXFileType : IFileType { }
    public interface IEMLFileType : IFileType { }
    public interface IGIFFileType : IFileType { }
    public interface IHTMLFileType : IFileType { }
    public interface IJPGFileType : IFileType { }
    public interface IMSGFileType : IFileType { }
    public interface IPDFFileType : IFileType { }
    public interface IPNGFileType : IFileType { }
    public interface IPPTFileType : IFileType { }
    public interface IPPTXFileType : IFileType { }
    public interface IRTFFileType : IFileType { }
    public interface ITIFFileType : IFileType { }
    public interface ITXTFileType : IFileType { }
    public interface IXLSFileType : IFileType { }
    public interface IXLSXFileType : IFileType { }
    public interface IXMLFileType : IFileType { }
    public interface IXPSFileType : IFileType { }
}
