namespace Capture.Core.Data.Api.WorkItems
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Metadata for IFolder, IDocument, and IBatch
    /// </summary>
    [Serializable]
    public class Metadata : IEnumerable
    {
        /// <summary>
        /// The items
        /// </summary>
        public IDictionary<string, IDictionary<string, string>> Items { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Metadata" /> class.
        /// </summary>
        public Metadata()
        {
            // Class keys compare case-insensitively, and so do value keys in inner dictionaries
            // created by this class. "Color" and "color" address the same entry.
            this.Items = new Dictionary<string, IDictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Metadata"/> class.
        /// </summary>
        /// <param name="parentItemId">The parent item identifier.</param>
        /// <param name="items">The items.</param>
        public Metadata(Guid parentItemId, IDictionary<string, IDictionary<string, string>> items = null)
        {
            if (items == null)
            {
                this.Items = new Dictionary<string, IDictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            }
            else
            {
                // The given dictionary is kept as is, not copied. Its own comparer applies, and
                // later changes through either reference are seen by both.
                this.Items = items;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="System.String"/> with the specified key.
        /// </summary>
        /// <value>
        /// The <see cref="System.String"/>.
        /// </value>
        /// <param name="classKey">The key.</param>
        /// <param name="valueKey">The value key.</param>
        /// <returns></returns>
        public string this[string classKey, string valueKey]
        {
            get
            {
                // Reading has a side effect: an unknown class key is added with an empty inner
                // dictionary before the lookup.
                if (!this.Items.ContainsKey(classKey))
                {
                    this.Items.Add(classKey, new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase));
                }

                if (this.Items[classKey].ContainsKey(valueKey))
                {
                    return this.Items[classKey][valueKey];
                }

                // A missing value key returns null rather than throwing.
                return null;
            }

            set
            {
                if (this.Items.ContainsKey(classKey))
                {
                    // Adds or overwrites the value under valueKey.
                    this.Items[classKey][valueKey] = value;
                }
                else
                {
                    this.Items.Add(classKey, new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { valueKey, value } });
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="IDictionary{String, String}"/> with the specified key.
        /// </summary>
        /// <value>
        /// The <see cref="IDictionary{String, String}"/>.
        /// </value>
        /// <param name="classKey">The key.</param>
        /// <returns>
        /// The value based upon the key.
        /// </returns>
        public IDictionary<string, string> this[string classKey]
        {
            get
            {
                // Returns the live inner dictionary, creating and storing an empty one first if
                // needed. Edits to it change this metadata.
                if (!this.Items.ContainsKey(classKey))
                {
                    this.Items.Add(classKey, new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase));
                }

                return this.Items[classKey];
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An <see cref="T:System.Collections.IEnumerator" /> object that can be used to iterate through the collection.</returns>
        public IEnumerator GetEnumerator()
        {
            return this.Items.GetEnumerator();
        }
    }
}
