// Stand-in for the attribute of Microsoft Software Licensing and Protection (SLP) Services.
// The real one marks a class for SLP's post-build code protection; nothing reads it at run time.
// This one is inert: it only lets the marked code compile.
using System;

namespace Microsoft.Licensing
{
    [Flags]
    public enum SLPOptions
    {
        None = 0,
        RequireSignedExecutions = 1
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class SLPAttribute : Attribute
    {
        public SLPAttribute(string permutationId, string featureName, SLPOptions options)
        {
        }
    }
}
