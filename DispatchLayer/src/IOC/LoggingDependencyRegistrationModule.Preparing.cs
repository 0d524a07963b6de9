using Autofac;
using Autofac.Core;
using Microsoft.Extensions.Logging;
using System.Linq;

namespace DispatchLayer.IOC
{
    public partial class LoggingDependencyRegistrationModule
    {
        /// <summary>
        /// Hands a component that takes an <see cref="ILogger"/> one named after the component, from the logger provider.
        /// </summary>
        private static void OnComponentPreparing(object sender, PreparingEventArgs e)
        {
            // The category is the concrete type's simple name without namespace, e.g.
            // "BatchService".
            var category = e.Component.Activator.LimitType.Name;
            // Appended after the existing parameters, so one supplied at resolve time is matched
            // first. It applies only to parameters typed exactly ILogger.
            e.Parameters = e.Parameters.Union(new[]
            {
                new ResolvedParameter((p, c) => p.ParameterType == typeof(ILogger), (p, c) => c.Resolve<ILoggerProvider>().CreateLogger(category))
            });
        }
    }
}
