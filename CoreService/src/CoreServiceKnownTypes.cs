/*
 * Builds the set of types a serializer may meet in service traffic: every type in this assembly
 * marked with KnownTypeAttribute, plus the lists from KnownTypeHelper and
 * CoreServiceTypesKnownTypes. Both methods compute the same result; the one taking
 * ICustomAttributeProvider has the signature WCF's ServiceKnownType attribute expects of a
 * provider method.
 */
using Capture.Core.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace CoreService
{
    public class CoreServiceKnownTypes
    {
        public static IEnumerable<Type> GetKnownTypes(ICustomAttributeProvider provider)
        {
            var serviceKnownTypes = Assembly.GetExecutingAssembly().GetTypes().Where(type => Attribute.IsDefined(type, typeof(KnownTypeAttribute)));

            var coreKnownTypes = Capture.Core.Data.KnownTypeHelper.GetKnownTypes();

            // Union is deferred and drops duplicates, so a type found by more than one source
            // appears once, and the combined sequence is only built when the caller enumerates it.
            IEnumerable<Type> types1 = serviceKnownTypes.Union(coreKnownTypes);

            var coreServiceTypesKnownTypes = CoreServiceTypes.CoreServiceTypesKnownTypes.GetKnownTypes();

            return types1.Union(coreServiceTypesKnownTypes);
        }

        /// <summary>
        /// Make the service know what types can be deserialized from data being passed back.
        /// </summary>
        public static IEnumerable<Type> GetKnownTypes()
        {
            var serviceKnownTypes = Assembly.GetExecutingAssembly().GetTypes().Where(type => Attribute.IsDefined(type, typeof(KnownTypeAttribute)));

            var coreKnownTypes = Capture.Core.Data.KnownTypeHelper.GetKnownTypes();

            IEnumerable<Type> types1 = serviceKnownTypes.Union(coreKnownTypes);

            var coreServiceTypesKnownTypes = CoreServiceTypes.CoreServiceTypesKnownTypes.GetKnownTypes();

            return types1.Union(coreServiceTypesKnownTypes);
        }
    }
}
