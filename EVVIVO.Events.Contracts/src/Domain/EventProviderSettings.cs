/*
 * Per-provider settings, exposed through IEventProvider.Settings, holding the chosen ErrorAction.
 */
using EVVIVO.Events.Contracts.Domain.Enum;

namespace EVVIVO.Events.Contracts.Domain
{
    public class EventProviderSettings
    {
        public ErrorAction ErrorAction { get; set; }
    }
}
