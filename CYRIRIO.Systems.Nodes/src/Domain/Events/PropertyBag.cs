/*
 * Holds named values in eight separate string-keyed dictionaries, one per value type, so the same
 * key can exist independently under several types. Each dictionary is created lazily by its
 * property getter, while the Has* checks and EqualTo read the backing fields directly and so never
 * create one. Values are written through chainable Set* methods that return the bag and read
 * through Get* methods that throw a KeyNotFoundException naming the key and type. Bags are
 * compared with EqualTo, which treats a missing dictionary and an empty one as equal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace CYRIRIO.Systems.Nodes.Domain.Events
{
    [DataContract]
    public class PropertyBag
    {
        /// <summary>
        /// The getter never returns null. On first read, or after null was assigned, it stores and
        /// returns a new empty dictionary, so callers can index or enumerate without a null check.
        /// The other seven properties follow the same pattern.
        /// </summary>
        [DataMember]
        public virtual Dictionary<string, bool> BooleanProperties
        {
            get
            {
                if (booleanProperties == null)
                    booleanProperties = new Dictionary<string, bool>();
                return booleanProperties;
            }
            // Assignment stores the caller's dictionary reference as is, so later changes made
            // through that reference show up in the bag; null is accepted and turns into an empty
            // dictionary on the next read.
            set { booleanProperties = value; }
        }

        [DataMember]
        public virtual Dictionary<string, int> IntegerProperties
        {
            get
            {
                if (integerProperties == null)
                    integerProperties = new Dictionary<string, int>();
                return integerProperties;
            }
            set { integerProperties = value; }
        }

        [DataMember]
        public virtual Dictionary<string, long> LongProperties
        {
            get
            {
                if (longProperties == null)
                    longProperties = new Dictionary<string, long>();
                return longProperties;
            }
            set { longProperties = value; }
        }

        [DataMember]
        public virtual Dictionary<string, string> StringProperties
        {
            get
            {
                if (stringProperties == null)
                    stringProperties = new Dictionary<string, string>();
                return stringProperties;
            }
            set { stringProperties = value; }
        }

        [DataMember]
        public virtual Dictionary<string, string[]> StringArrayProperties
        {
            get
            {
                if (stringArrayProperties == null)
                    stringArrayProperties = new Dictionary<string, string[]>();
                return stringArrayProperties;
            }
            set { stringArrayProperties = value; }
        }

        [DataMember]
        public virtual Dictionary<string, DateTime> DateTimeProperties
        {
            get
            {
                if (dateTimeProperties == null)
                    dateTimeProperties = new Dictionary<string, DateTime>();
                return dateTimeProperties;
            }
            set { dateTimeProperties = value; }
        }

        [DataMember]
        public virtual Dictionary<string, decimal> DecimalProperties
        {
            get
            {
                if (decimalProperties == null)
                    decimalProperties = new Dictionary<string, decimal>();
                return decimalProperties;
            }
            set { decimalProperties = value; }
        }

        [DataMember]
        public virtual Dictionary<string, byte[]> ByteArrayProperties
        {
            get
            {
                if (byteArrayProperties == null)
                    byteArrayProperties = new Dictionary<string, byte[]>();
                return byteArrayProperties;
            }
            set { byteArrayProperties = value; }
        }

        /// <summary>
        /// Compares two bags type by type in two passes: first whether each type has any entries,
        /// then, for types where both dictionaries exist, the counts and every key's value. other
        /// must not be null, since its members are read at once. Example: a bag whose boolean field
        /// is null and one with an empty boolean dictionary both report false in the first pass,
        /// and the second pass skips that type, so they are equal.
        /// </summary>
        public bool EqualTo(PropertyBag other)
        {
            // Has* is false for both null and empty, so this pass alone rejects a bag holding
            // entries of a type the other lacks. After it, a null field facing a non-null field
            // can only mean the non-null one is empty.
            if (HasBooleanProperties() != other.HasBooleanProperties()) return false;
            if (HasByteArrayProperties() != other.HasByteArrayProperties()) return false;
            if (HasDateTimeProperties() != other.HasDateTimeProperties()) return false;
            if (HasDecimalProperties() != other.HasDecimalProperties()) return false;
            if (HasIntegerProperties() != other.HasIntegerProperties()) return false;
            if (HasLongProperties() != other.HasLongProperties()) return false;
            if (HasStringProperties() != other.HasStringProperties()) return false;
            if (HasStringArrayProperties() != other.HasStringArrayProperties()) return false;
            // Runs only when both fields are non-null. Equal counts, plus every key of this bag
            // being found in other with the same value, means the key sets match too, since
            // dictionary keys are unique.
            if (booleanProperties != null && other.booleanProperties != null)
            {
                if (booleanProperties.Count != other.booleanProperties.Count) return false;
                foreach (var e in booleanProperties)
                {
                    bool value;
                    if (!other.booleanProperties.TryGetValue(e.Key, out value) || (value != e.Value)) return false;
                }
            }
            if (byteArrayProperties != null && other.byteArrayProperties != null)
            {
                if (byteArrayProperties.Count != other.byteArrayProperties.Count) return false;
                foreach (var e in byteArrayProperties)
                {
                    byte[] value;
                    // Byte arrays match when they are the same reference, which covers both being
                    // null, or when both are non-null with the same bytes in order. Null against
                    // an empty array is a mismatch, while two separate {1,2} arrays are equal.
                    if (!other.byteArrayProperties.TryGetValue(e.Key, out value) || (value != e.Value && (value == null || e.Value == null || !value.SequenceEqual(e.Value)))) return false;
                }
            }
            if (dateTimeProperties != null && other.dateTimeProperties != null)
            {
                if (dateTimeProperties.Count != other.dateTimeProperties.Count) return false;
                foreach (var e in dateTimeProperties)
                {
                    DateTime value;
                    // DateTime equality compares ticks only, so two values with the same ticks are
                    // equal even if one is Utc and the other Local.
                    if (!other.dateTimeProperties.TryGetValue(e.Key, out value) || (value != e.Value)) return false;
                }
            }
            if (decimalProperties != null && other.decimalProperties != null)
            {
                if (decimalProperties.Count != other.decimalProperties.Count) return false;
                foreach (var e in decimalProperties)
                {
                    decimal value;
                    // Decimal equality is by numeric value, so 1.0m and 1.00m are equal despite
                    // their different scale.
                    if (!other.decimalProperties.TryGetValue(e.Key, out value) || (value != e.Value)) return false;
                }
            }
            if (integerProperties != null && other.integerProperties != null)
            {
                if (integerProperties.Count != other.integerProperties.Count) return false;
                foreach (var e in integerProperties)
                {
                    int value;
                    if (!other.integerProperties.TryGetValue(e.Key, out value) || (value != e.Value)) return false;
                }
            }
            if (longProperties != null && other.longProperties != null)
            {
                if (longProperties.Count != other.longProperties.Count) return false;
                foreach (var e in longProperties)
                {
                    long value;
                    if (!other.longProperties.TryGetValue(e.Key, out value) || (value != e.Value)) return false;
                }
            }
            if (stringProperties != null && other.stringProperties != null)
            {
                if (stringProperties.Count != other.stringProperties.Count) return false;
                foreach (var e in stringProperties)
                {
                    string value;
                    if (!other.stringProperties.TryGetValue(e.Key, out value) || (value != e.Value)) return false;
                }
            }
            if (stringArrayProperties != null && other.stringArrayProperties != null)
            {
                if (stringArrayProperties.Count != other.stringArrayProperties.Count) return false;
                foreach (var e in stringArrayProperties)
                {
                    string[] value;
                    // String arrays are compared element by element in order, so {"a","b"} and
                    // {"b","a"} differ.
                    if (!other.stringArrayProperties.TryGetValue(e.Key, out value) || (!value.SequenceEqual(e.Value))) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the field rather than the property, so asking never allocates a dictionary.
        /// Returns true only when the dictionary exists and holds at least one entry; the other
        /// seven Has* methods work the same way.
        /// </summary>
        public bool HasBooleanProperties()
        {
            return booleanProperties != null && booleanProperties.Any();
        }

        public bool HasByteArrayProperties()
        {
            return byteArrayProperties != null && byteArrayProperties.Any();
        }

        public bool HasDateTimeProperties()
        {
            return dateTimeProperties != null && dateTimeProperties.Any();
        }

        public bool HasDecimalProperties()
        {
            return decimalProperties != null && decimalProperties.Any();
        }

        public bool HasIntegerProperties()
        {
            return integerProperties != null && integerProperties.Any();
        }

        public bool HasLongProperties()
        {
            return longProperties != null && longProperties.Any();
        }

        public bool HasStringProperties()
        {
            return stringProperties != null && stringProperties.Any();
        }

        public bool HasStringArrayProperties()
        {
            return stringArrayProperties != null && stringArrayProperties.Any();
        }

        /// <summary>
        /// The Get* methods go through the property, so calling one on a bag with no dictionary of
        /// that type creates an empty one before the lookup fails. Types are kept apart: with only
        /// a string stored under "x", GetIntegerPropertyValue("x") throws.
        /// </summary>
        public bool GetBooleanPropertyValue(string propertyKey)
        {
            return GetValueOrThrowMeaningful(BooleanProperties, propertyKey);
        }

        public byte[] GetByteArrayPropertyValue(string propertyKey)
        {
            return GetValueOrThrowMeaningful(ByteArrayProperties, propertyKey);
        }

        public DateTime GetDateTimePropertyValue(string propertyKey)
        {
            return GetValueOrThrowMeaningful(DateTimeProperties, propertyKey);
        }

        public decimal GetDecimalPropertyValue(string propertyKey)
        {
            return GetValueOrThrowMeaningful(DecimalProperties, propertyKey);
        }

        public int GetIntegerPropertyValue(string propertyKey)
        {
            return GetValueOrThrowMeaningful(IntegerProperties, propertyKey);
        }

        public long GetLongPropertyValue(string propertyKey)
        {
            return GetValueOrThrowMeaningful(LongProperties, propertyKey);
        }

        public string GetStringPropertyValue(string propertyKey)
        {
            return GetValueOrThrowMeaningful(StringProperties, propertyKey);
        }

        public string[] GetStringArrayPropertyValue(string propertyKey)
        {
            return GetValueOrThrowMeaningful(StringArrayProperties, propertyKey);
        }

        /// <summary>
        /// The Set* methods add or overwrite through the indexer, so a repeated key keeps the last
        /// value. They return this so calls chain, as in bag.SetIntegerProperty("a",
        /// 1).SetStringProperty("b", "x"). A null key makes the dictionary throw
        /// ArgumentNullException.
        /// </summary>
        public PropertyBag SetBooleanProperty(string propertyKey, bool propertyValue)
        {
            BooleanProperties[propertyKey] = propertyValue;
            return this;
        }

        public PropertyBag SetByteArrayProperty(string propertyKey, byte[] value)
        {
            ByteArrayProperties[propertyKey] = value;
            return this;
        }

        public PropertyBag SetDecimalProperty(string propertyKey, decimal propertyValue)
        {
            DecimalProperties[propertyKey] = propertyValue;
            return this;
        }

        public PropertyBag SetIntegerProperty(string propertyKey, int propertyValue)
        {
            IntegerProperties[propertyKey] = propertyValue;
            return this;
        }

        public PropertyBag SetLongProperty(string propertyKey, long propertyValue)
        {
            LongProperties[propertyKey] = propertyValue;
            return this;
        }
        public PropertyBag SetDateTimeProperty(string propertyKey, DateTime propertyValue)
        {
            DateTimeProperties[propertyKey] = propertyValue;
            return this;
        }
        
        public PropertyBag SetStringProperty(string propertyKey, string propertyValue)
        {
            StringProperties[propertyKey] = propertyValue;
            return this;
        }

        public PropertyBag SetStringArrayProperty(string propertyKey, string[] value)
        {
            StringArrayProperties[propertyKey] = value;
            return this;
        }

        /// <summary>
        /// Checks ContainsKey first, so a missing key raises a KeyNotFoundException whose message
        /// names the key and the CLR type (for example System.Int32 for integers) instead of the
        /// dictionary's generic message. A present key then costs a second lookup.
        /// </summary>
        private static T GetValueOrThrowMeaningful<T>(Dictionary<string, T> self, string propertyKey)
        {
            var hasValue = self.ContainsKey(propertyKey);
            if (!hasValue)
            {
                throw new KeyNotFoundException($"Could not find key {propertyKey} with type {typeof(T)}");
            }

            return self[propertyKey];
        }
        
        /// <summary>
        /// These backing fields stay null until the matching property is read. Has* and EqualTo
        /// inspect them directly, so they can tell never-used types apart without allocating.
        /// </summary>
        private Dictionary<string, bool> booleanProperties;
        private Dictionary<string, int> integerProperties;
        private Dictionary<string, long> longProperties;
        private Dictionary<string, string> stringProperties;
        private Dictionary<string, string[]> stringArrayProperties;
        private Dictionary<string, DateTime> dateTimeProperties;
        private Dictionary<string, decimal> decimalProperties;
        private Dictionary<string, byte[]> byteArrayProperties;
    }
}
