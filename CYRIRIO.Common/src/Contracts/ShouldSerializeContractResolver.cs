using System.Collections;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace CYRIRIO.Common.Contracts
{
    /// <summary>
    /// Leaves empty collections out of the JSON, so that an object serializes the same way before and after a round trip.
    /// </summary>
    public class ShouldSerializeContractResolver : DefaultContractResolver
    {
        public static readonly ShouldSerializeContractResolver Instance = new ShouldSerializeContractResolver();

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);

            if (property.PropertyType != typeof(string) && typeof(IEnumerable).IsAssignableFrom(property.PropertyType))
            {
                property.ShouldSerialize = instance =>
                {
                    var value = property.ValueProvider.GetValue(instance) as IEnumerable;
                    return value != null && value.GetEnumerator().MoveNext();
                };
            }

            return property;
        }
    }
}
