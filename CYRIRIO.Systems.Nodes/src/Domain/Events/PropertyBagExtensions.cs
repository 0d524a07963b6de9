/*
 * Bridges PropertyBag and PropertyList. ToPropertyList walks each of the bag's eight typed
 * dictionaries and appends one named property object per entry to the matching list of a new
 * PropertyList. SetPropertiesFromPropertyBag builds such a list as an intermediate template, then
 * writes every entry into an existing PropertyList through its setters, copying array values into
 * fresh arrays along the way, and returns that same list.
 */
using CYRIRIO.Systems.Nodes.Domain.Properties;

namespace CYRIRIO.Systems.Nodes.Domain.Events
{
    public static class PropertyBagExtensions
    {
        /// <summary>
        /// Entries are appended in dictionary enumeration order, one property object per key. A bag
        /// with no entries yields a PropertyList holding only what a new PropertyList starts with.
        /// </summary>
        public static PropertyList ToPropertyList(this PropertyBag self)
        {
            var output = new PropertyList();
            
            // These reads go through PropertyBag's lazy getters, which return an empty dictionary
            // rather than null. This check therefore passes for every type, and reading the
            // property creates any missing dictionary on the bag as a side effect.
            if (self.BooleanProperties != null)
            {
                foreach (var item in self.BooleanProperties)
                {
                    output.BooleanProperties.Add(new BooleanProperty {Name = item.Key, Value = item.Value});
                }
            }
            if (self.IntegerProperties != null)
            {
                foreach (var item in self.IntegerProperties)
                {
                    output.IntegerProperties.Add(new IntegerProperty {Name = item.Key, Value = item.Value});
                }
            }
            if (self.LongProperties != null)
            {
                foreach (var item in self.LongProperties)
                {
                    output.LongProperties.Add(new LongProperty {Name = item.Key, Value = item.Value});
                }
            }
            if (self.StringProperties != null)
            {
                foreach (var item in self.StringProperties)
                {
                    output.StringProperties.Add(new StringProperty {Name = item.Key, Value = item.Value});
                }
            }
            if (self.StringArrayProperties != null)
            {
                foreach (var item in self.StringArrayProperties)
                {
                    output.StringArrayProperties.Add(new StringArrayProperty {Name = item.Key, Value = item.Value});
                }
            }
            if (self.DateTimeProperties != null)
            {
                foreach (var item in self.DateTimeProperties)
                {
                    output.DateTimeProperties.Add(new DateTimeProperty {Name = item.Key, Value = item.Value});
                }
            }
            if (self.DecimalProperties != null)
            {
                foreach (var item in self.DecimalProperties)
                {
                    output.DecimalProperties.Add(new DecimalProperty {Name = item.Key, Value = item.Value});
                }
            }
            if (self.ByteArrayProperties != null)
            {
                foreach (var item in self.ByteArrayProperties)
                {
                    output.ByteArrayProperties.Add(new ByteArrayProperty {Name = item.Key, Value = item.Value});
                }
            }
            return output;
        }

        /// <summary>
        /// Applies every entry of pb on top of self through its Set* methods, in the order
        /// booleans, strings, longs, integers, date-times, decimals, encrypted strings, string
        /// arrays, byte arrays. Entries already on self whose names pb lacks are left as they are
        /// by this method. Returns self for chaining.
        /// </summary>
        public static PropertyList SetPropertiesFromPropertyBag(this PropertyList self, PropertyBag pb)
        {
            // Going through ToPropertyList lets every type be applied from named property objects
            // rather than from the bag's dictionaries.
            var template = ToPropertyList(pb);
            if (template.BooleanProperties != null)
            {
                foreach (var item in template.BooleanProperties)
                {
                    self.SetBooleanProperty(item.Name, item.Value);
                }
            }
            if (template.StringProperties != null)
            {
                foreach (var item in template.StringProperties)
                {
                    self.SetStringProperty(item.Name, item.Value);
                }
            }
            if (template.LongProperties != null)
            {
                foreach (var item in template.LongProperties)
                {
                    self.SetLongProperty(item.Name, item.Value);
                }
            }
            if (template.IntegerProperties != null)
            {
                foreach (var item in template.IntegerProperties)
                {
                    self.SetIntegerProperty(item.Name, item.Value);
                }
            }
            if (template.DateTimeProperties != null)
            {
                foreach (var item in template.DateTimeProperties)
                {
                    self.SetDateTimeProperty(item.Name, item.Value);
                }
            }
            if (template.DecimalProperties != null)
            {
                foreach (var item in template.DecimalProperties)
                {
                    self.SetDecimalProperty(item.Name, item.Value);
                }
            }
            if (template.EncryptedStringProperties != null)
            {
                foreach (var item in template.EncryptedStringProperties)
                {
                    self.CopySetEncryptedStringProperty(item.Name, item.Value, item.Salt);
                }
            }
            if (template.StringArrayProperties != null)
            {
                foreach (var item in template.StringArrayProperties)
                {
                    // Each array value is copied into a new array of the same length before it is
                    // set, so self never holds the very array instance read from the template. For
                    // a 3-element value, Array.Copy moves elements 0 to 2 into a new string[3].
                    // The value must not be null, since its Length is read first.
                    var itemValues = new string[item.Value.Length];
                    System.Array.Copy(item.Value, itemValues, itemValues.Length);
                    self.SetStringArrayProperty(item.Name, itemValues);
                }
            }
            if (template.ByteArrayProperties != null)
            {
                foreach (var item in template.ByteArrayProperties)
                {
                    var itemValues = new byte[item.Value.Length];
                    System.Array.Copy(item.Value, itemValues, itemValues.Length);
                    self.SetByteArrayProperty(item.Name, itemValues);
                }
            }
            return self;
        }
    }
}
