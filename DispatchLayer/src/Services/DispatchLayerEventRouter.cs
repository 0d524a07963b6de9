using DispatchLayer.Contracts.Services;
using EVVIVO.Events.Contracts;
using System.Collections.Generic;

namespace DispatchLayer.Services
{
    /// <summary>
    /// The dispatch layer's events, written through the event router of the events system.
    /// </summary>
    public class DispatchLayerEventRouter : IDispatchLayerEventRouter
    {
        private readonly IEventRouter _router;

        public DispatchLayerEventRouter(IEventRouter router)
        {
            _router = router;
        }

        public void WriteEvent(params string[] scopes)
        {
            _router.WriteEvent(scopes);
        }

        public void WriteEvent(IDictionary<string, string> properties, params string[] scopes)
        {
            // Copies the properties into a new dictionary before routing, so later changes the
            // caller makes to its own dictionary do not reach the router.
            _router.WriteEvent(new Dictionary<string, string>(properties), scopes);
        }
    }
}
