/*
 * Groups several operations, each with its own event builder, and flattens their events in
 * creation order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using CYRIRIO.Systems.Nodes.Domain.Builders;
using CYRIRIO.Systems.Nodes.Domain.Events;

namespace CYRIRIO.Systems.Nodes.Services
{
    public class NodeOperationBuilder : INodeOperationBuilder
    {
        private List<NodeEventBuilder> _builder = new List<NodeEventBuilder>();

        /// <summary>
        /// If the caller omits operationName, the compiler supplies the calling member's name.
        /// </summary>
        public INodeEventBuilder CreateNewOperation(System.Guid operationId,
            [CallerMemberName] string operationName = "Unknown")
        {
            var r = new NodeEventBuilder(operationId, operationName);
            _builder.Add(r);
            return r;
        }

        public IList<INodeEvent> BuildEvents()
        {
            // Events come out grouped by operation, then in each builder's add order; ToList takes
            // a snapshot.
            return _builder.SelectMany(b => b.BuildEvents()).ToList();
        }
    }
}
