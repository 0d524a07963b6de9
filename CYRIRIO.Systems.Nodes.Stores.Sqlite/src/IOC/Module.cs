/*
 * Registers the two schema-building write operations with Autofac so that each resolves through
 * every interface it implements, rather than as its concrete type.
 */
using Autofac;
using CYRIRIO.Systems.Nodes.Stores.Sqlite.Storage.Operations;

namespace CYRIRIO.Systems.Nodes.Stores.Sqlite.IOC
{
    public class NodesSqliteSystemModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<BuildEventsSchemaWriteOperation>().AsImplementedInterfaces();
            builder.RegisterType<BuildCacheSchemaWriteOperation>().AsImplementedInterfaces();
            
            base.Load(builder);
        }
    }
}
