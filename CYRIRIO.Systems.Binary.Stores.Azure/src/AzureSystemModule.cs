/*
 * Registers the Azure blob storage system with Autofac as one shared instance, exposed under every
 * interface it implements.
 */
using Autofac;
using CYRIRIO.Systems.Binary.Stores.Azure.Services;

namespace CYRIRIO.Systems.Binary.Stores.Azure
{
    public class AzureSystemModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<AzureBlobStorageSystem>().AsImplementedInterfaces().SingleInstance();
            base.Load(builder);
        }
    }
}
