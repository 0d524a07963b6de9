using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Capture.Core.Data
{
    public static class KnownTypeHelper
    {
        /// <summary>
        /// The types of this library that carry [KnownType], open generics left out.
        /// </summary>
        public static IEnumerable<Type> GetKnownTypes()
        {
            // Open generic definitions are left out because a serializer cannot use a type that
            // still lacks its type arguments.
            return Assembly.GetExecutingAssembly().GetTypes()
                .Where(type => Attribute.IsDefined(type, typeof(KnownTypeAttribute)) && !type.IsGenericTypeDefinition);
        }
    }
}
