/*
 * Small extension helpers. One prefers a non-null new value over the current one. One throws for a
 * read-only flag. One treats a nullable int as empty.
 */
using System;

namespace Capture.Core.Utility
{
    public static class Logic
    {
        /// <summary>The new value when one is given, else the current one.</summary>
        public static object SetHelper(this object current, object newValue)
        {
            return newValue ?? current;
        }

        public static void ThrowIfReadonly(this bool readOnly)
        {
            if (readOnly) throw new InvalidOperationException("The object is read only.");
        }

        /// <summary>
        /// Example: null gives true, 0 gives true, and 5 gives false.
        /// </summary>
        public static bool IntNullZero(this int? value)
        {
            return !value.HasValue || value.Value == 0;
        }
    }
}
