/*
 * Sort direction held by Sort.Order, with None as a third choice.
 */
namespace EVVIVO.Events.Contracts.Domain.Enum
{
    public enum SortOrder
    {
        Ascending,
        Descending,
        None
    }
}
