/*
 * Registers the event processor and the LZ4 MessagePack byte codec with Autofac, each exposed
 * under every interface it implements.
 */
using Autofac;
using CYRIRIO.Systems.Nodes.Services;

namespace CYRIRIO.Systems.Nodes.IOC
{
    public class NodesSystemModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<EventProcessor>().AsImplementedInterfaces();
            builder.RegisterType<MessagePack_ByteArrayDataCodec>().AsImplementedInterfaces();
            base.Load(builder);
        }
    }
}
