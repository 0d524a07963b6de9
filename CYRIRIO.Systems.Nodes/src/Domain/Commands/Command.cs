using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CYRIRIO.Systems.Nodes.Domain.Builders;

namespace CYRIRIO.Systems.Nodes.Domain.Commands
{
    /// <summary>
    /// The event a command carries: it applies its change to the node tree through node operations.
    /// The scope is shared by the commands added to one operation builder.
    /// </summary>
    public interface INodeCommandEvent
    {
        void Apply(INodeEventBuilder operation, Command command, IDictionary<string, object> scope);
    }

    /// <summary>
    /// A change aimed at an aggregate (its root type and node), made by its event.
    /// </summary>
    public class Command
    {
        public Type AggRootType { get; set; }
        public INodeCommandEvent Event { get; set; }
        public Guid SourceNodeId { get; set; }
        public Guid NodeId { get; set; }
        public Guid OperationId { get; set; }
        public int Version { get; set; }
    }

    public static class CommandBuilderExtensions
    {
        /// <summary>
        /// One scope per builder, held only as long as the builder lives. Commands added to the
        /// same builder share state without keeping the builder alive.
        /// </summary>
        private static readonly ConditionalWeakTable<INodeOperationBuilder, Dictionary<string, object>> _scopes =
            new ConditionalWeakTable<INodeOperationBuilder, Dictionary<string, object>>();

        /// <summary>
        /// Applies the command's event in an operation of its own, grouped under the command's operation id.
        /// </summary>
        public static INodeOperationBuilder AddCommand(this INodeOperationBuilder builder, Command command)
        {
            // The first command on a builder creates its scope, and later commands reuse it.
            var scope = _scopes.GetValue(builder, b => new Dictionary<string, object>());
            // The new operation is named after the event's runtime type name.
            command.Event.Apply(builder.CreateNewOperation(command.OperationId, command.Event.GetType().Name), command, scope);
            return builder;
        }
    }
}
