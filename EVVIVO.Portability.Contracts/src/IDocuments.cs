/*
 * The ordered documents of a batch: add new ones at the end or at an index, remove, move, and read
 * by position.
 */
using System.Collections.Generic;

namespace EVVIVO.Portability.Contracts
{
    public interface IDocuments : IEnumerable<IDocument>
    {
        IDocument Add();
        IDocument Add(int index);
        void Remove(IDocument document);
        void Remove(int index);
        void Move(int oldIndex, int newIndex);
        void Move(int newIndex, IDocument document);
        IDocument this[int index] { get; }
    }
}
