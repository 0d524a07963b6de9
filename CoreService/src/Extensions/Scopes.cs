/*
 * Holds three constant string scope names: core service, monitor and MTOM.
 */
namespace CoreService.Extensions
{
    public static class CoreEventScopes
    {
        public const string CoreServiceScope = "coreService";
        public const string MonitorScope = "monitor";
        public const string MTOMScope = "MTOM";
    }
}
