/*
 * Groups a node's properties by value type, with one list per closed Property class, so each list
 * serializes as its own data member. Every list starts empty rather than null. Names are not tied
 * across lists, so one name may appear in several of them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;

namespace CYRIRIO.Systems.Nodes.Domain.Properties
{

    [DataContract]
    public class PropertyList
    {
        [DataMember]
        public virtual List<BooleanProperty> BooleanProperties { get; set; } = new List<BooleanProperty>();

        [DataMember]
        public virtual List<IntegerProperty> IntegerProperties { get; set; } = new List<IntegerProperty>();

        [DataMember]
        public virtual List<LongProperty> LongProperties { get; set; } = new List<LongProperty>();

        [DataMember]
        public virtual List<StringProperty> StringProperties { get; set; } = new List<StringProperty>();

        /// <summary>
        /// Holds only ciphertext and salt. Reading the plain value needs
        /// EncryptedStringProperty.Decrypt with a decrypter.
        /// </summary>
        [DataMember]
        public virtual List<EncryptedStringProperty> EncryptedStringProperties { get; set; } = new List<EncryptedStringProperty>();

        [DataMember]
        public virtual List<StringArrayProperty> StringArrayProperties { get; set; } = new List<StringArrayProperty>();

        [DataMember] 
        public virtual List<DateTimeProperty> DateTimeProperties { get; set; } = new List<DateTimeProperty>();

        [DataMember]
        public virtual List<DecimalProperty> DecimalProperties { get; set; } = new List<DecimalProperty>();

        [DataMember]
        public virtual List<ByteArrayProperty> ByteArrayProperties { get; set; } = new List<ByteArrayProperty>();
    }
}
