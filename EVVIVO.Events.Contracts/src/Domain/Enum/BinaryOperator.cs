/*
 * Ways to join query filters; both filter classes default to None.
 */
namespace EVVIVO.Events.Contracts.Domain.Enum
{
    public enum BinaryOperator
    {
        And,
        Or,
        None
    }
}
