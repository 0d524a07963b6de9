using CYRIRIO.Systems.Nodes.Domain.Events;

namespace DispatchLayer.Utilities
{
    public static class NodeEventGroupsExtensions
    {
        /// <summary>
        /// Whether two event groups are the same group: same grouping event, type and number of events.
        /// </summary>
        public static bool SameEvents(this INodeEventGroups group, INodeEventGroups other)
        {
            // Only these three fields are compared, so two groups that differ in any other member
            // still count as the same.
            return group.GroupingEventId == other.GroupingEventId && group.GroupEventType == other.GroupEventType && group.EventCount == other.EventCount;
        }
    }
}
