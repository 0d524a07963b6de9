/*
 * Supplies the available IEventProvider instances as a sequence.
 */
using System.Collections.Generic;

namespace EVVIVO.Events.Contracts
{
    public interface IEventProviderFactory
    {
        IEnumerable<IEventProvider> GetEventProviders();
    }
}
