namespace Capture.Core.Data.Extensions
{
    /// <summary>
    /// Static class holding core events
    /// </summary>
    public static class CoreEventScopes
    {
        /// <summary>
        /// Constant Core Scope
        /// </summary>
        public const string CoreScope = "core";
    }
}
