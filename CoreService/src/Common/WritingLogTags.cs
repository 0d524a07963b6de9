namespace CoreService.Common
{
    /// <summary>
    /// Scopes that tag the service's own lifecycle log entries.
    /// </summary>
    public static class WritingLogTags
    {
        /// <summary>
        /// Changing this text changes the scope on every start entry.
        /// </summary>
        public const string Start = "start";
    }
}
