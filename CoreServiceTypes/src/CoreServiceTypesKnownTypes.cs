/*
 * Gives data contract serialization the types in this assembly that carry KnownTypeAttribute, so
 * they can be declared as known types.
 */
namespace CoreServiceTypes
{
    using System.Reflection;
    using System.Runtime.Serialization;
    using CoreServiceTypes.Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class CoreServiceTypesKnownTypes
    {
        public static IEnumerable<Type> GetKnownTypes(ICustomAttributeProvider provider)
        {
            // The open generic DataOperationResult is filtered out, because it cannot be
            // serialized until T is specified.
            return Assembly.GetExecutingAssembly().GetTypes().Where(type => Attribute.IsDefined(type, typeof(KnownTypeAttribute)) && type != typeof(DataOperationResult<>));
        }

        /// <summary>
        /// Returns the same set for callers with no attribute provider.
        /// </summary>
        public static IEnumerable<Type> GetKnownTypes()
        {
            return Assembly.GetExecutingAssembly().GetTypes().Where(type => Attribute.IsDefined(type, typeof(KnownTypeAttribute)) && type != typeof(DataOperationResult<>));
        }
    }
}
