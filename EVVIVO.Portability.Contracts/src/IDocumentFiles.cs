/*
 * The ordered files of a document. A file is added from a path or from a name and a stream, at the
 * end or at an index, and can be removed or moved by index, by name or by file object; the indexer
 * reads by position.
 */
using System.Collections.Generic;
using System.IO;

namespace EVVIVO.Portability.Contracts
{
    public interface IDocumentFiles : IEnumerable<IDocumentFile>
    {
        IDocumentFile Add(string filePath, DocumentFileType type);
        IDocumentFile Add(int index, string filePath, DocumentFileType type);
        IDocumentFile Add(string fileName, Stream fileStream, DocumentFileType type);
        IDocumentFile Add(int index, string fileName, Stream fileStream, DocumentFileType type);
        void Remove(int index);
        void Remove(IFile file);
        void Move(int oldIndex, int newIndex);
        void Move(int newIndex, string fileName);
        void Move(int newIndex, IDocumentFile file);
        IDocumentFile this[int index] { get; }
    }
}
