/*
 * The ordered pages of a document: add, remove, move and read them by position or by page.
 */
using System.Collections.Generic;

namespace EVVIVO.Portability.Contracts
{
    public interface IPages : IEnumerable<IPage>
    {
        IPage Add();
        IPage Add(int index);
        void Remove(IPage page);
        void Remove(int index);
        void Move(int oldIndex, int newIndex);
        void Move(int newIndex, IPage page);
        IPage this[int index] { get; }
    }
}
