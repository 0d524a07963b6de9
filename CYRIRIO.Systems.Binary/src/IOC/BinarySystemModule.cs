/*
 * Registers the file system and web client fetch strategies and the XXHash hashing strategy with
 * Autofac, each as a single shared instance exposed under the interfaces it implements.
 */
using Autofac;
using CYRIRIO.Systems.Binary.Strategies.Fetch;
using CYRIRIO.Systems.Binary.Strategies.Hash;

namespace CYRIRIO.Systems.Binary.IOC
{
    public class BinarySystemModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<FileSystemFetchBinaryStrategy>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<WebClientFetchBinaryStrategy>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<XXHashBinaryStrategy>().AsImplementedInterfaces().SingleInstance();

            base.Load(builder);
        }
    }
}
