/*
 * Adds this machine's batch service to the service registry once the Autofac container is built,
 * taking the host and port from appSettings.
 */
using System.Configuration;
using Autofac;
using KL.Service.Registration.Contracts;
using KL.Service.Registration.Contracts.Domain;
using KL.Service.Registration.Extensions;

namespace KL.Service.Registration.IOC
{
    /// <summary>
    /// Registers the services that this machine's settings name (appSettings BatchServiceHost and
    /// BatchServicePort) once the container is built.
    /// </summary>
    public class ServiceRegistrationModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Runs after Build, when the registry can be resolved from the container.
            builder.RegisterBuildCallback(container =>
            {
                var host = ConfigurationManager.AppSettings["BatchServiceHost"];
                // With no host setting, nothing is registered.
                if (string.IsNullOrWhiteSpace(host)) return;

                // The port defaults to 7214 when unset; ExpiresUtc keeps its default of
                // DateTime.MaxValue, so the TTL selector never treats this entry as expired.
                container.Resolve<IServiceRegistry>().Register(new ServiceRegistration
                {
                    ServiceName = ServiceRegistryExtensions.BatchService,
                    Address = host,
                    Port = int.Parse(ConfigurationManager.AppSettings["BatchServicePort"] ?? "7214")
                });
            });
        }
    }
}
