/*
 * Lets DataContractSerializer write each known type under its short name in one fixed namespace
 * and map such names back when reading, handing every other type or name to the default resolver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;

namespace Capture.Core.Data.Serialization
{
	public class CoreDataContractResolver : DataContractResolver
	{
        private const string ResolverNamespace = "http://coreservicehackery";

		private List<Type> knownTypes = KnownTypeHelper.GetKnownTypes().ToList();

		public override bool TryResolveType(Type type, Type declaredType, DataContractResolver knownTypeResolver, out XmlDictionaryString typeName, out XmlDictionaryString typeNamespace)
		{
            // Types whose names contain '<' are left to the default resolver even when they are
            // known.
            if (knownTypes.Contains(type) && !type.Name.Contains("<"))
			{
                var dictionary = new XmlDictionary();
			    typeName = dictionary.Add(type.Name);
                typeNamespace = dictionary.Add(ResolverNamespace);

				return true;
			}

		    // Null is passed as the default resolver's own fallback.
		    return knownTypeResolver.TryResolveType(type, declaredType, null, out typeName, out typeNamespace);
        }

		public override Type ResolveName(string typeName, string typeNamespace, Type declaredType, DataContractResolver knownTypeResolver)
		{
            if (typeNamespace == ResolverNamespace)
		    {
		        // Matching uses only the short name, so two known types with the same Name make
		        // SingleOrDefault throw.
		        var ret = knownTypes.SingleOrDefault(t => t.Name == typeName);
                if (ret != null)
                    return ret;
            }
            return knownTypeResolver.ResolveName(typeName, typeNamespace, declaredType, null);
        }
	}
}
