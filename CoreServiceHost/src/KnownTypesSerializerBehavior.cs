using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel.Description;
using System.Xml;

namespace CoreServiceHost
{
    /// <summary>
    /// Hands each operation's known types ([ServiceKnownType]) to its serializer. Mono's WCF leaves them out for
    /// synchronous operations, so polymorphic parameters (ProcessCommands' commands and results) could not be read.
    /// </summary>
    public class KnownTypesSerializerBehavior : DataContractSerializerOperationBehavior
    {
        private readonly IList<Type> _knownTypes;

        public KnownTypesSerializerBehavior(OperationDescription operation) : base(operation)
        {
            _knownTypes = operation.KnownTypes.ToList();
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, _knownTypes);
        }

        public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, _knownTypes);
        }

        /// <summary>Puts the behavior on every operation of the endpoint's contract.</summary>
        public static void Apply(ServiceEndpoint endpoint)
        {
            foreach (var operation in endpoint.Contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new KnownTypesSerializerBehavior(operation));
            }
        }
    }
}
