/*
 * Two-level string store for a parent work item, keyed first by class key and then by value key.
 * Every dictionary created here compares keys ignoring case. The indexers create missing class
 * entries on demand, so reading can add entries to Items.
 */
using Capture.Core.Data.Contracts.Configuration;
using Capture.Core.Data.Contracts.WorkItems;
using System;
using System.Collections.Generic;

namespace Capture.Core.Data.WorkItems
{
    public class Metadata : Contracts.WorkItems.IMetadata
    {
        public Guid ParentItemId { get; set; }

        public WorkItemType ParentWorkItemType { get; set; }

        public IDictionary<string,IDictionary<string, string>> Items { get; set; }

        public Metadata()
        { }

        /// <summary>
        /// A caller-supplied dictionary is used as given, so its comparer and contents are whatever
        /// the caller built. Only a null argument gets a new case-insensitive dictionary.
        /// </summary>
        public Metadata(Guid parentItemId, WorkItemType parentWorkItemType, IDictionary<string, IDictionary<string, string>> items = null)
        {
            ParentItemId = parentItemId;
            ParentWorkItemType = parentWorkItemType;
            if (items == null)
            {
                Items = new Dictionary<string, IDictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            }
            else
            {
                Items = items;
            }
        }

        /// <summary>
        /// Takes the parent's id and type from the work item and starts with no metadata.
        /// </summary>
        public Metadata(IWorkItem workitem)
        {
            ParentItemId = workitem.GUID;
            ParentWorkItemType = workitem.WorkItemType;
            Items = new Dictionary<string, IDictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        }

        public string this[string classKey, string valueKey]
        {
            get
            {
                // A read adds an empty class entry when the class key is missing. It returns null
                // both for a missing value key and for a stored null.
                if (!Items.ContainsKey(classKey))
                {
                    Items.Add(classKey, new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase));
                }

                if (Items[classKey].ContainsKey(valueKey))
                {
                    return Items[classKey][valueKey];
                }

                return null;
            }

            set
            {
                // The setter overwrites an existing value key, or creates the class entry holding
                // just this pair.
                if (Items.ContainsKey(classKey))
                {
                    Items[classKey][valueKey] = value;
                }
                else
                {
                    Items.Add(classKey, new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { valueKey, value } });
                }
            }
        }

        public IDictionary<string, string> this[string classKey]
        {
            get
            {
                // Returns the live inner dictionary, creating it if absent. Edits made through it
                // change Items directly.
                if (!Items.ContainsKey(classKey))
                {
                    Items.Add(classKey, new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase));
                }
                return Items[classKey];
            }
        }
    }
}
