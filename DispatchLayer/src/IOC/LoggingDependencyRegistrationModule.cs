/*
 * Subscribes OnComponentPreparing to the Preparing event of every registration attached to the
 * container, so the handler runs before each activation.
 */
using Autofac;
using Autofac.Core;
using Microsoft.Extensions.Logging;
using System.Reflection;

namespace DispatchLayer.IOC
{
    public partial class LoggingDependencyRegistrationModule : Autofac.Module
    {
        protected override void AttachToComponentRegistration(IComponentRegistry componentRegistry, IComponentRegistration registration)
        {
            registration.Preparing += OnComponentPreparing;
        }
    }
}
