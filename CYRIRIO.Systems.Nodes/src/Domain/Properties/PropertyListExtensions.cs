/*
 * Extension methods that read, write, copy, compare, merge and flatten a PropertyList, which keeps
 * its values in nine typed lists of named entries: bool, int, long, decimal, string, string array,
 * DateTime, byte array and encrypted string. Each typed getter goes through
 * GetValueOrThrowMeaningfull, which takes the first entry with the given name in one list and
 * throws KeyNotFoundException when there is none. Each typed setter updates the first match or
 * appends a new entry. The bulk operations apply these per-list steps across every list, and the
 * lookups are by name within a single list, so one name can exist in several lists at once. Most
 * methods dereference the lists directly and need them non-null; GetAllPropertyNames, Compare (for
 * its first argument) and OverrideProperties (for its source) check for null, and
 * GetPropertyNameTypeMap replaces null lists with empty ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using System.Security.Cryptography;
using System.Globalization;
using CYRIRIO.Common.Contracts.Encryption;

namespace CYRIRIO.Systems.Nodes.Domain.Properties
{
    /// <summary>
    /// Stateless helpers; every method works only on the PropertyList instances passed in and
    /// mutates them in place where it writes.
    /// </summary>
    public static class PropertyListExtensions
    {
        /// <summary>
        /// Throws KeyNotFoundException when no DateTime entry has this name, even if the name
        /// exists in another typed list.
        /// </summary>
        public static DateTime GetDateTimePropertyValue(this PropertyList self, string propertyKey)
        {
            return GetValueOrThrowMeaningfull<DateTimeProperty, DateTime>(self.DateTimeProperties, propertyKey);
        }

        public static string GetStringPropertyValue(this PropertyList self, string propertyKey)
        {
            return GetValueOrThrowMeaningfull<StringProperty, string>(self.StringProperties, propertyKey);
        }

        /// <summary>
        /// Upsert: only the first entry with a matching name is updated, and a new entry is
        /// appended at the end when none matches; returns the same instance so calls can be
        /// chained.
        /// </summary>
        public static PropertyList SetStringProperty(this PropertyList self, string propertyKey, string propertyValue)
        {
            StringProperty property = self.StringProperties.FirstOrDefault(p => p.Name == propertyKey);
            if (property == null)
            {
                property = new StringProperty { Name = propertyKey };
                self.StringProperties.Add(property);
            }
            property.Value = propertyValue;
            return self;
        }

        /// <summary>
        /// Builds a new dictionary with the same keys, and each PropertyList value goes through
        /// PropertyList.DeepCopy, so changing a copy's lists or arrays leaves the source's lists
        /// and arrays as they were; a null value would fail on the DeepCopy call.
        /// </summary>
        public static Dictionary<string, PropertyList> DeepCopy(this Dictionary<string, PropertyList> self)
        {
            var dict = new Dictionary<string, PropertyList>();
            foreach (KeyValuePair<string, PropertyList> pair in self)
            {
                dict.Add(pair.Key, pair.Value.DeepCopy());
            }
            return dict;
        }

        /// <summary>
        /// Flattens several dictionaries into one with last-writer-wins: a key that appears in more
        /// than one input keeps the value from the latest dictionary in the sequence.
        /// </summary>
        private static Dictionary<TKey, TValue> Merge<TKey, TValue>(this IEnumerable<Dictionary<TKey, TValue>> dictionaries)
        {
            var res = new Dictionary<TKey, TValue>();
            foreach (var dict in dictionaries)
                foreach (var item in dict)
                    res[item.Key] = item.Value;
            return res;
        }
        /// <summary>
        /// Renders every property as a string keyed by name, for a flat name-to-text view of the
        /// list.
        /// </summary>
        public static Dictionary<string, string> ToStringDictionary(this PropertyList self)
        {
            var encryptedDict = new Dictionary<string, string>();
            var byteArrayDict = new Dictionary<string, string>();
            if (self.EncryptedStringProperties.Any())
            {
                // One SHA256 instance is reused for every value hashed here and is disposed when
                // the block ends.
                using (var hash = SHA256.Create())
                {
                    // Each encrypted value is replaced by the lowercase hex SHA-256 digest of its
                    // stored bytes (64 characters), so the output carries a fingerprint rather
                    // than the ciphertext itself.
                    encryptedDict = self.EncryptedStringProperties.ToDictionary(p => p.Name, p => GetHash(p.Value, hash));
                    byteArrayDict = self.ByteArrayProperties.ToDictionary(p => p.Name, p => GetHash(p.Value, hash));
                }
            }

            // Merge order decides collisions: Boolean, Integer, Long, String, StringArray,
            // DateTime, encrypted, byte array, then Decimal, so a name in both the Integer and
            // Decimal lists ends up with the decimal text. Each ToDictionary throws
            // ArgumentException if one list holds the same name twice. Booleans become
            // "True"/"False", and DateTime uses the "s" pattern yyyy-MM-ddTHH:mm:ss with no
            // offset. String arrays are joined with "|" after each "|" inside an element becomes
            // "\|", so {"a|b","c"} becomes "a\|b|c".
            return new[]
            {
                self.BooleanProperties.ToDictionary(p => p.Name, p => p.Value.ToString()), self.IntegerProperties.ToDictionary(p => p.Name, p => p.Value.ToString()),
                self.LongProperties.ToDictionary(p => p.Name, p => p.Value.ToString()), self.StringProperties.ToDictionary(p => p.Name, p => p.Value),
                self.StringArrayProperties.ToDictionary(p => p.Name, p => string.Join("|", p.Value.Select(v => v.Replace("|", "\\|")))),
                self.DateTimeProperties.ToDictionary(p => p.Name, p => p.Value.ToString("s", CultureInfo.InvariantCulture)),
                encryptedDict, byteArrayDict, self.DecimalProperties.ToDictionary(p => p.Name, p => p.Value.ToString())
            }.Merge();
        }


        /// <summary>
        /// Formats a digest as lowercase hex, two digits per byte, with no separators.
        /// </summary>
        private static string GetHash(this byte[] input, HashAlgorithm hashAlgorithm)
        {
            var hash = hashAlgorithm.ComputeHash(input);
            var formatedHash = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // "x2" pads to two digits, so byte 10 becomes "0a" and byte 255 becomes "ff";
                // without the padding, digests of different values could produce the same text.
                formatedHash.Append(hash[i].ToString("x2"));
            }

            return formatedHash.ToString();
        }

        /// <summary>
        /// Maps each property name to the CLR type of its list; encrypted strings map to byte[]
        /// because their stored form is bytes.
        /// </summary>
        public static Dictionary<string, Type> GetPropertyNameTypeMap(this PropertyList properties)
        {
            // Side effect: any null list on the argument is replaced with an empty list, so this
            // call also leaves the PropertyList with all nine lists non-null.
            properties.BooleanProperties = properties.BooleanProperties ?? new List<BooleanProperty>();
            properties.ByteArrayProperties = properties.ByteArrayProperties ?? new List<ByteArrayProperty>();
            properties.DateTimeProperties = properties.DateTimeProperties ?? new List<DateTimeProperty>();
            properties.DecimalProperties = properties.DecimalProperties ?? new List<DecimalProperty>();
            properties.EncryptedStringProperties = properties.EncryptedStringProperties ?? new List<EncryptedStringProperty>();
            properties.IntegerProperties = properties.IntegerProperties ?? new List<IntegerProperty>();
            properties.LongProperties = properties.LongProperties ?? new List<LongProperty>();
            properties.StringArrayProperties = properties.StringArrayProperties ?? new List<StringArrayProperty>();
            properties.StringProperties = properties.StringProperties ?? new List<StringProperty>();

            // The final ToDictionary throws ArgumentException when a name occurs more than once
            // across all lists, for example a Boolean "x" and an Integer "x".
            return
                properties.BooleanProperties.Select(x => new
                {
                    Type = typeof(bool),
                    x.Name
                }).Concat(
                properties.ByteArrayProperties.Select(x => new
                {
                    Type = typeof(byte[]),
                    x.Name
                })).Concat(
                properties.DateTimeProperties.Select(x => new
                {
                    Type = typeof(DateTime),
                    x.Name
                })).Concat(
                properties.DecimalProperties.Select(x => new
                {
                    Type = typeof(decimal),
                    x.Name
                })).Concat(
                properties.EncryptedStringProperties.Select(x => new
                {
                    Type = typeof(byte[]),
                    x.Name
                })).Concat(
                properties.IntegerProperties.Select(x => new
                {
                    Type = typeof(int),
                    x.Name
                })).Concat(
                properties.LongProperties.Select(x => new
                {
                    Type = typeof(long),
                    x.Name
                })).Concat(
                properties.StringArrayProperties.Select(x => new
                {
                    Type = typeof(string[]),
                    x.Name
                })).Concat(
                properties.StringProperties.Select(x => new
                {
                    Type = typeof(string),
                    x.Name
                })).ToDictionary(x => x.Name, x => x.Type);
        }

        /// <summary>
        /// Removes every entry, in any typed list, whose name is in propsToRemove, and returns the
        /// total count removed; all nine lists must be non-null.
        /// </summary>
        public static int RemoveProperies(this PropertyList self, List<string> propsToRemove)
        {
            IEnumerable<string> propertiesToRemove = propsToRemove;
            // Above ten names, the list is copied into a HashSet so each Contains check is a hash
            // lookup instead of a scan. With eleven names and 100 entries, that saves up to 1,100
            // string comparisons. Small lists keep the plain linear Contains.
            if (propsToRemove.Count > 10)
            {
                propertiesToRemove = new HashSet<string>(propsToRemove);
            }
            
            // RemoveAll returns the number of entries it actually removed, so a name listed twice
            // in propsToRemove still counts each removed entry only once.
            int removedNum = self.BooleanProperties.RemoveAll(p => propertiesToRemove.Contains(p.Name));
            removedNum += self.IntegerProperties.RemoveAll(p => propertiesToRemove.Contains(p.Name));
            removedNum += self.LongProperties.RemoveAll(p => propertiesToRemove.Contains(p.Name));
            removedNum += self.StringProperties.RemoveAll(p => propertiesToRemove.Contains(p.Name));
            removedNum += self.StringArrayProperties.RemoveAll(p => propertiesToRemove.Contains(p.Name));
            removedNum += self.DateTimeProperties.RemoveAll(p => propertiesToRemove.Contains(p.Name));
            removedNum += self.EncryptedStringProperties.RemoveAll(p => propertiesToRemove.Contains(p.Name));
            removedNum += self.DecimalProperties.RemoveAll(p => propertiesToRemove.Contains(p.Name));
            removedNum += self.ByteArrayProperties.RemoveAll(p => propertiesToRemove.Contains(p.Name));

            return removedNum;
        }

        /// <summary>
        /// Returns true only when both lists hold the same property names and each of t's values
        /// matches the same-named value in other.
        /// </summary>
        public static bool Compare(this PropertyList t, PropertyList other)
        {
            var tPropertyNames = t.GetAllPropertyNames();
            var otherPropertyNames = other.GetAllPropertyNames();
            // Equal counts plus a union no bigger than t's name list means other adds no name t
            // lacks. For example, t {a,b} and other {a,c} give a union of three names, which
            // differs from 2, so the method returns false.
            if (tPropertyNames.Count != otherPropertyNames.Count
                || tPropertyNames.Union(otherPropertyNames).Count() != tPropertyNames.Count)
            {
                return false;
            }

            if (t.BooleanProperties != null)
            {
                foreach (var booleanProperty in t.BooleanProperties)
                {
                    // The lookup is by type: if other has this name only under a different type,
                    // GetBooleanPropertyValue throws KeyNotFoundException instead of returning
                    // false; the same holds for the typed lookups below.
                    if (other.GetBooleanPropertyValue(booleanProperty.Name) != booleanProperty.Value)
                    {
                        return false;
                    }
                }
            }

            if (t.StringProperties != null)
            {
                foreach (var stringProperty in t.StringProperties)
                {
                    if (other.GetStringPropertyValue(stringProperty.Name) != stringProperty.Value)
                    {
                        return false;
                    }
                }
            }

            if (t.LongProperties != null)
            {
                foreach (var longProperty in t.LongProperties)
                {
                    if (other.GetLongPropertyValue(longProperty.Name) != longProperty.Value)
                    {
                        return false;
                    }
                }
            }

            if (t.IntegerProperties != null)
            {
                foreach (var integerProperty in t.IntegerProperties)
                {
                    if (other.GetIntegerPropertyValue(integerProperty.Name) != integerProperty.Value)
                    {
                        return false;
                    }
                }
            }

            if (t.DateTimeProperties != null)
            {
                foreach (var dateTimeProperty in t.DateTimeProperties)
                {
                    if (other.GetDateTimePropertyValue(dateTimeProperty.Name) != dateTimeProperty.Value)
                    {
                        return false;
                    }
                }
            }

            if (t.DecimalProperties != null)
            {
                foreach (var decimalProperty in t.DecimalProperties)
                {
                    if (other.GetDecimalPropertyValue(decimalProperty.Name) != decimalProperty.Value)
                    {
                        return false;
                    }
                }
            }

            if (t.EncryptedStringProperties != null)
            {
                foreach (var encryptedStringProperty in t.EncryptedStringProperties)
                {
                    // First throws InvalidOperationException when other has no encrypted entry
                    // with this name.
                    var otherProperty = other.EncryptedStringProperties
                        .First(pr => pr.Name == encryptedStringProperty.Name);
                    if (otherProperty.Value != encryptedStringProperty.Value)
                    {
                        return false;
                    }
                }
            }

            if (t.StringArrayProperties != null)
            {
                foreach (var stringArrayProperty in t.StringArrayProperties)
                {
                    // SequenceEqual compares element by element in order, so {"a","b"} and
                    // {"b","a"} count as different.
                    if (!stringArrayProperty.Value.SequenceEqual(other.GetStringArrayPropertyValue(stringArrayProperty.Name)))
                    {
                        return false;
                    }
                }
            }

            if (t.ByteArrayProperties != null)
            {
                foreach (var byteArrayProperty in t.ByteArrayProperties)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Produces an independent PropertyList by replaying each entry through the setters; the
        /// new instance's lists must be non-null, since the setters dereference them.
        /// </summary>
        public static PropertyList DeepCopy(this PropertyList self)
        {
            var pl = new PropertyList();

            foreach (var btProperty in self.BooleanProperties)
            {
                pl.SetBooleanProperty(btProperty.Name, btProperty.Value);
            }

            foreach (var stProperty in self.StringProperties)
            {
                pl.SetStringProperty(stProperty.Name, stProperty.Value);
            }

            foreach (var dtProperty in self.DateTimeProperties)
            {
                pl.SetDateTimeProperty(dtProperty.Name, dtProperty.Value);
            }
            foreach (var dtProperty in self.IntegerProperties)
            {
                pl.SetIntegerProperty(dtProperty.Name, dtProperty.Value);
            }
            foreach (var dtProperty in self.LongProperties)
            {
                pl.SetLongProperty(dtProperty.Name, dtProperty.Value);
            }
            foreach (var dtProperty in self.DecimalProperties)
            {
                pl.SetDecimalProperty(dtProperty.Name, dtProperty.Value);
            }
            foreach (var dtProperty in self.EncryptedStringProperties)
            {
                // Encrypted entries are copied as stored bytes plus salt, with no decryption or
                // re-encryption, so no encrypter or decrypter is needed.
                pl.CopySetEncryptedStringProperty(dtProperty.Name, dtProperty.Value, dtProperty.Salt);
            }
            foreach (var dtProperty in self.StringArrayProperties)
            {
                // Arrays are cloned into new arrays so that writing into an element of the copy's
                // array does not change the source's array.
                var newArray = new string[dtProperty.Value.Length];
                Array.Copy(dtProperty.Value, newArray, newArray.Length);
                pl.SetStringArrayProperty(dtProperty.Name, newArray);
            }
            foreach (var dtProperty in self.ByteArrayProperties)
            {
                var newArray = new byte[dtProperty.Value.Length];
                Array.Copy(dtProperty.Value, newArray, newArray.Length);
                pl.SetByteArrayProperty(dtProperty.Name, newArray);
            }
            return pl;
        }

        /// <summary>
        /// Merges srcPropertys into self with source values winning, and returns self.
        /// </summary>
        public static PropertyList OverrideProperties(this PropertyList self, PropertyList srcPropertys)
        {
            // Removing every source name first means a name ends up only under the source's type.
            // For example, if self has Integer "x"=1 and the source has String "x"="a", the result
            // keeps only String "x"="a"; without this step, both entries would remain.
            RemoveProperies(self, GetAllPropertyNames(srcPropertys));

            // Source lists may be null and are then skipped, but self's lists are dereferenced by
            // RemoveProperies and the setters and must be non-null.
            if (srcPropertys.BooleanProperties != null)
            {
                foreach (var btProperty in srcPropertys.BooleanProperties)
                {
                    self.SetBooleanProperty(btProperty.Name, btProperty.Value);
                }
            }
            if (srcPropertys.StringProperties != null)
            {
                foreach (var stProperty in srcPropertys.StringProperties)
                {
                    self.SetStringProperty(stProperty.Name, stProperty.Value);
                }
            }
            if (srcPropertys.LongProperties != null)
            {
                foreach (var ltProperty in srcPropertys.LongProperties)
                {
                    self.SetLongProperty(ltProperty.Name, ltProperty.Value);
                }
            }
            if (srcPropertys.IntegerProperties != null)
            {
                foreach (var itProperty in srcPropertys.IntegerProperties)
                {
                    self.SetIntegerProperty(itProperty.Name, itProperty.Value);
                }
            }
            if (srcPropertys.DateTimeProperties != null)
            {
                foreach (var dtProperty in srcPropertys.DateTimeProperties)
                {
                    self.SetDateTimeProperty(dtProperty.Name, dtProperty.Value);
                }
            }
            if (srcPropertys.DecimalProperties != null)
            {
                foreach (var dtProperty in srcPropertys.DecimalProperties)
                {
                    self.SetDecimalProperty(dtProperty.Name, dtProperty.Value);
                }
            }
            if (srcPropertys.EncryptedStringProperties != null)
            {
                foreach (var dtProperty in srcPropertys.EncryptedStringProperties)
                {
                    self.CopySetEncryptedStringProperty(dtProperty.Name, dtProperty.Value, dtProperty.Salt);
                }
            }
            if (srcPropertys.StringArrayProperties != null)
            {
                foreach (var dtProperty in srcPropertys.StringArrayProperties)
                {
                    // Copies the array so that later writes to the source's array elements do not
                    // show up in self.
                    var newArray = new string[dtProperty.Value.Length];
                    Array.Copy(dtProperty.Value, newArray, newArray.Length);
                    self.SetStringArrayProperty(dtProperty.Name, newArray);
                }
            }
            if (srcPropertys.ByteArrayProperties != null)
            {
                foreach (var dtProperty in srcPropertys.ByteArrayProperties)
                {
                    var newArray = new byte[dtProperty.Value.Length];
                    Array.Copy(dtProperty.Value, newArray, newArray.Length);
                    self.SetByteArrayProperty(dtProperty.Name, newArray);
                }
            }
            return self;
        }

        /// <summary>
        /// Collects names from every non-null list in a fixed order (Boolean, String, Long,
        /// Integer, DateTime, Decimal, encrypted, StringArray, ByteArray) and keeps duplicates, so
        /// a name present in two lists appears twice.
        /// </summary>
        public static List<string> GetAllPropertyNames(this PropertyList properties)
        {
            var allPropertyNames = new List<string>();
            if (properties.BooleanProperties != null)
            {
                foreach (var item in properties.BooleanProperties)
                    allPropertyNames.Add(item.Name);
            }
            if (properties.StringProperties != null)
            {
                foreach (var item in properties.StringProperties)
                    allPropertyNames.Add(item.Name);
            }
            if (properties.LongProperties != null)
            {
                foreach (var item in properties.LongProperties)
                    allPropertyNames.Add(item.Name);
            }
            if (properties.IntegerProperties != null)
            {
                foreach (var item in properties.IntegerProperties)
                    allPropertyNames.Add(item.Name);
            }
            if (properties.DateTimeProperties != null)
            {
                foreach (var item in properties.DateTimeProperties)
                    allPropertyNames.Add(item.Name);
            }
            if (properties.DecimalProperties != null)
            {
                foreach (var item in properties.DecimalProperties)
                    allPropertyNames.Add(item.Name);
            }
            if (properties.EncryptedStringProperties != null)
            {
                foreach (var item in properties.EncryptedStringProperties)
                    allPropertyNames.Add(item.Name);
            }
            if (properties.StringArrayProperties != null)
            {
                foreach (var item in properties.StringArrayProperties)
                    allPropertyNames.Add(item.Name);
            }
            if (properties.ByteArrayProperties != null)
            {
                foreach (var item in properties.ByteArrayProperties)
                    allPropertyNames.Add(item.Name);
            }

            return allPropertyNames;
        }

        /// <summary>
        /// Same upsert pattern as SetStringProperty: update the first match by name or append a new
        /// entry.
        /// </summary>
        public static PropertyList SetDecimalProperty(this PropertyList self, string propertyKey, decimal propertyValue)
        {
            DecimalProperty property = self.DecimalProperties.FirstOrDefault(p => p.Name == propertyKey);
            if (property == null)
            {
                property = new DecimalProperty { Name = propertyKey };
                self.DecimalProperties.Add(property);
            }
            property.Value = propertyValue;
            return self;
        }

        public static decimal GetDecimalPropertyValue(this PropertyList self, string propertyKey)
        {
            return GetValueOrThrowMeaningfull<DecimalProperty, decimal>(self.DecimalProperties, propertyKey);
        }

        public static int GetIntegerPropertyValue(this PropertyList self, string propertyKey)
        {
            return GetValueOrThrowMeaningfull<IntegerProperty, int>(self.IntegerProperties, propertyKey);
        }

        /// <summary>
        /// Returns null instead of throwing when no Integer entry has this name; the ?. lifts the
        /// int to int? so a stored 0 still comes back as 0.
        /// </summary>
        public static int? TryGetIntegerPropertyValue(this PropertyList self, string propertyKey)
        {
            return self.IntegerProperties.FirstOrDefault(p => p.Name == propertyKey)?.Value;
        }

        public static PropertyList SetIntegerProperty(this PropertyList self, string propertyKey, int propertyValue)
        {
            IntegerProperty property = self.IntegerProperties.FirstOrDefault(p => p.Name == propertyKey);
            if (property == null)
            {
                property = new IntegerProperty { Name = propertyKey };
                self.IntegerProperties.Add(property);
            }
            property.Value = propertyValue;
            return self;
        }

        /// <summary>
        /// Shared lookup for the typed getters: the constraint lets it read Value as V from any
        /// Property&lt;V&gt; list. It returns the first entry with the name and throws
        /// KeyNotFoundException naming both the key and the value type. A null list makes
        /// FirstOrDefault throw ArgumentNullException.
        /// </summary>
        private static V GetValueOrThrowMeaningfull<T, V>(List<T> prop, string propKey)
            where T : Property<V>
        {
            var prop1 = prop.FirstOrDefault(p => p.Name == propKey);
            if (prop1 == null)
                throw new KeyNotFoundException($"Could not find key {propKey} with type {typeof(V)}");
            return prop1.Value;
        }

        public static long GetLongPropertyValue(this PropertyList self, string propertyKey)
        {
            return GetValueOrThrowMeaningfull<LongProperty, long>(self.LongProperties, propertyKey);
        }

        public static PropertyList SetLongProperty(this PropertyList self, string propertyKey, long propertyValue)
        {
            LongProperty property = self.LongProperties.FirstOrDefault(p => p.Name == propertyKey);
            if (property == null)
            {
                property = new LongProperty { Name = propertyKey };
                self.LongProperties.Add(property);
            }
            property.Value = propertyValue;
            return self;
        }

        public static PropertyList SetDateTimeProperty(this PropertyList self, string propertyKey, DateTime propertyValue)
        {
            DateTimeProperty property = self.DateTimeProperties.FirstOrDefault(p => p.Name == propertyKey);
            if (property == null)
            {
                property = new DateTimeProperty { Name = propertyKey };
                self.DateTimeProperties.Add(property);
            }
            property.Value = propertyValue;
            return self;
        }

        /// <summary>
        /// Stores the given array reference itself, so later changes by the caller to that array
        /// show up in the property; DeepCopy and OverrideProperties pass fresh copies for this
        /// reason.
        /// </summary>
        public static PropertyList SetStringArrayProperty(this PropertyList self, string propertyKey, string[] value)
        {
            StringArrayProperty property = self.StringArrayProperties.FirstOrDefault(p => p.Name == propertyKey);
            if (property == null)
            {
                property = new StringArrayProperty { Name = propertyKey };
                self.StringArrayProperties.Add(property);
            }
            property.Value = value;
            return self;
        }

        /// <summary>
        /// Like SetStringArrayProperty, this keeps the caller's array reference instead of copying
        /// it.
        /// </summary>
        public static PropertyList SetByteArrayProperty(this PropertyList self, string propertyKey, byte[] value)
        {
            ByteArrayProperty property = self.ByteArrayProperties.FirstOrDefault(p => p.Name == propertyKey);
            if (property == null)
            {
                property = new ByteArrayProperty { Name = propertyKey };
                self.ByteArrayProperties.Add(property);
            }
            property.Value = value;
            return self;
        }

        public static bool GetBooleanPropertyValue(this PropertyList self, string propertyKey)
        {
            return GetValueOrThrowMeaningfull<BooleanProperty, bool>(self.BooleanProperties, propertyKey);
        }

        public static string[] GetStringArrayPropertyValue(this PropertyList self, string propertyKey)
        {
            return GetValueOrThrowMeaningfull<StringArrayProperty, string[]>(self.StringArrayProperties, propertyKey);
        }

        public static byte[] GetByteArrayPropertyValue(this PropertyList self, string propertyKey)
        {
            return GetValueOrThrowMeaningfull<ByteArrayProperty, byte[]>(self.ByteArrayProperties, propertyKey);
        }

        public static PropertyList SetBooleanProperty(this PropertyList self, string propertyKey, bool propertyValue)
        {
            BooleanProperty property = self.BooleanProperties.FirstOrDefault(p => p.Name == propertyKey);
            if (property == null)
            {
                property = new BooleanProperty { Name = propertyKey };
                self.BooleanProperties.Add(property);
            }
            property.Value = propertyValue;
            return self;
        }

        /// <summary>
        /// Throws KeyNotFoundException when the name is missing. A null or zero-length stored value
        /// returns null without calling the decrypter; otherwise decryption is delegated to the
        /// property with the supplied decrypter.
        /// </summary>
        public static SecureString GetEncryptedStringPropertyValue(this PropertyList self, string propertyKey, IBytesDecrypter decrypter)
        {
            var property = self.EncryptedStringProperties.FirstOrDefault(p => p.Name == propertyKey);
            if (property == null) throw new KeyNotFoundException($"Could not find key {propertyKey} with type EncryptedString");

            if (property.Value != null && property.Value.Length != 0)
            {
                return property.Decrypt(decrypter);
            }
            return null;
        }

        /// <summary>
        /// The null check runs before the list is touched, so a null value never leaves behind a
        /// new empty entry. Encryption of the SecureString is delegated to the property's SetValue
        /// with the supplied encrypter.
        /// </summary>
        public static PropertyList SetEncryptedStringProperty(this PropertyList self, string propertyKey, SecureString propertyValue, IBytesEncrypter encrypter)
        {
            if (propertyValue == null) throw new ArgumentNullException(nameof(propertyValue));

            var property = self.EncryptedStringProperties.FirstOrDefault(p => p.Name == propertyKey);
            if (property == null)
            {
                property = new EncryptedStringProperty { Name = propertyKey };
                self.EncryptedStringProperties.Add(property);
            }
            property.SetValue(propertyValue, encrypter);
            return self;
        }
        /// <summary>
        /// Stores bytes that are already encrypted, together with their salt, directly on the entry
        /// without calling any encrypter. This is the path DeepCopy and OverrideProperties use to
        /// carry encrypted values across. Only the value is null-checked; the salt is stored as
        /// given.
        /// </summary>
        public static PropertyList CopySetEncryptedStringProperty(this PropertyList self, string propertyKey, byte[] propertyValue, byte[] salt)
        {
            if (propertyValue == null) throw new ArgumentNullException(nameof(propertyValue));

            var property = self.EncryptedStringProperties.FirstOrDefault(p => p.Name == propertyKey);
            if (property == null)
            {
                property = new EncryptedStringProperty { Name = propertyKey };
                self.EncryptedStringProperties.Add(property);
            }
            property.Value = propertyValue;
            property.Salt = salt;
            return self;
        }
    }
}
