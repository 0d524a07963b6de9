/*
 * CreateNewOperation starts an operation identified by a Guid and a name, and returns an
 * INodeEventBuilder for chaining its changes; BuildEvents returns the resulting events.
 */
using CYRIRIO.Systems.Nodes.Domain.Events;
using System;
using System.Collections.Generic;

namespace CYRIRIO.Systems.Nodes.Domain.Builders
{
    public interface INodeOperationBuilder
    {
        IList<INodeEvent> BuildEvents();
        INodeEventBuilder CreateNewOperation(Guid operationId, string operationName);
    }
}
