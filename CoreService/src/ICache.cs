/*
 * Cache contract: look up, add or clear values keyed by TKey.
 */
namespace CoreService
{
    public interface ICache<in TKey, TValue>
    {
        bool TryGet(TKey key, out TValue value);

        TValue Get(TKey key);

        bool TryAdd(TKey key, TValue value);

        void Invalidate();
    }
}
