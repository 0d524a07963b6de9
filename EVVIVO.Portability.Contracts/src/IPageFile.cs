/*
 * A file of a page, with its kind given by Type.
 */
namespace EVVIVO.Portability.Contracts
{
    public interface IPageFile : IFile
    {
        PageFileType Type { get; }
    }
}
