/*
 * Creates ids through a replaceable static delegate that defaults to Guid.NewGuid.
 */
using System;

namespace CYRIRIO.Systems.Nodes.Utilities
{
    public static class GuidStrategy
    {
        public static Func<Guid> Strategy = Guid.NewGuid;

        public static Guid NewGuid()
        {
            return Strategy();
        }
    }
}
