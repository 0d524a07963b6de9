/*
 * Pairs an applied node event with the node tree state that results from applying it.
 */
using CYRIRIO.Systems.Nodes.Domain;
using CYRIRIO.Systems.Nodes.Domain.Events;

namespace CYRIRIO.Systems.Nodes.Services
{
    public class EventNodeTuple
    {
        public INodeEvent Event { get; set; }

        public Node ResultingNode { get; set; }
    }
}
