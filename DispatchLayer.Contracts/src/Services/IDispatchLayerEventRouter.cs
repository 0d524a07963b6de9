/*
 * Writes an event tagged with one or more scope strings, optionally together with string key-value
 * properties.
 */
using System.Collections.Generic;

namespace DispatchLayer.Contracts.Services
{
    public interface IDispatchLayerEventRouter
    {
        void WriteEvent(params string[] scopes);
        void WriteEvent(IDictionary<string, string> properties, params string[] scopes);
    }
}
