/*
 * An Autofac module that registers the service selector, the service registry and the batch
 * service factory as singletons, and pulls in the registration module. It picks the NATS or
 * in-memory pub-sub implementation from the "NatsEnabled" app setting.
 */
using System.Configuration;
using Autofac;
using KL.PubSub.NATS;
using KL.Service.Registration;
using KL.Service.Registration.IOC;
using KL.Service.Registration.Selectors;

namespace CoreService.IOC
{
    public class CoreServiceModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.RegisterInstance(new TTLRoundRobinServiceSelector()).AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<ServiceRegistry>().AsImplementedInterfaces().SingleInstance();
            // Registered by concrete type only, so it resolves as BatchServiceFactory, and one
            // instance (and its one dispatch session) serves the whole container.
            builder.RegisterType<Dispatch.BatchServiceFactory>().SingleInstance();
            builder.RegisterModule<ServiceRegistrationModule>();
            // bool.Parse throws on a missing setting (null) or on text other than "true" or
            // "false" in any case, so the key must be present.
            if (bool.Parse(ConfigurationManager.AppSettings["NatsEnabled"]))
            {
                builder.RegisterType<NATSPubSubService>().AsImplementedInterfaces().SingleInstance();
            }
            else
            {
                builder.RegisterType<MEMPubSubService>().AsImplementedInterfaces().SingleInstance();
            }
        }
    }
}
