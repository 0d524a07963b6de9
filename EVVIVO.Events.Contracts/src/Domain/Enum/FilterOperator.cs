/*
 * Comparison operators for typed query filters; each of the five QueryFilter classes matches only
 * a subset, and none of them matches In.
 */
using System;

namespace EVVIVO.Events.Contracts.Domain.Enum
{
    public enum FilterOperator
    {
        EqualTo,
        LessThan,
        LessThanOrEqualTo,
        GreaterThan,
        GreaterThanOrEqualTo,
        Contains,
        StartsWith,
        EndsWith,
        NotEqualTo,
        In
    }
}
