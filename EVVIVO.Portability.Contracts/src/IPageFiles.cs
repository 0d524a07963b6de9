/*
 * The ordered files of a page, mirroring a document's file list: add from a path or from a name
 * and a stream, at the end or at an index; remove or move by index, name or file; read by
 * position.
 */
using System.Collections.Generic;
using System.IO;

namespace EVVIVO.Portability.Contracts
{
    public interface IPageFiles : IEnumerable<IPageFile>
    {
        IPageFile Add(string filePath, PageFileType type);
        IPageFile Add(int index, string filePath, PageFileType type);
        IPageFile Add(string fileName, Stream fileStream, PageFileType type);
        IPageFile Add(int index, string fileName, Stream fileStream, PageFileType type);
        void Remove(int index);
        void Remove(IFile file);
        void Move(int oldIndex, int newIndex);
        void Move(int newIndex, string fileName);
        void Move(int newIndex, IPageFile file);
        IPageFile this[int index] { get; }
    }
}
