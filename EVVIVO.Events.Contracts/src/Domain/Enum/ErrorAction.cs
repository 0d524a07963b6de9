/*
 * Error-handling choices, held per provider in EventProviderSettings.ErrorAction.
 */
using System;

namespace EVVIVO.Events.Contracts.Domain.Enum
{
    public enum ErrorAction
    {
        Halt,
        Log,
        Ignore
    }
}
