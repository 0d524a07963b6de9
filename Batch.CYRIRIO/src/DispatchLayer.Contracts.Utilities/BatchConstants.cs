/*
 * Two location type name strings, each spelled the same as its constant.
 */
namespace DispatchLayer.Contracts.Utilities
{
    public static class BatchConstants
    {
        public static class LocationTypeName
        {
            public const string Authority = "Authority";
            public const string Cache = "Cache";
        }
    }
}
