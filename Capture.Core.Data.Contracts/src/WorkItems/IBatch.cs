/*
 * Defines a batch work item with a name, SLA minutes and creation date, plus Save and Delete.
 */
using Capture.Core.Data.Contracts.Configuration;
using System;

namespace Capture.Core.Data.Contracts.WorkItems
{
    public interface IBatch : IWorkItem
    {
        #region Properties

        string Name { get; set; }

        int SlaMinutes { get; set; }

        DateTime CreationDate { get; set; }

        /// <summary>
        /// Redeclares IWorkItem.WorkItemType and hides it, and Save below does the same with
        /// IWorkItem.Save.
        /// </summary>
        WorkItemType WorkItemType { get; set; }

        #endregion

        #region Functions

        void Save();

        void Delete();

        #endregion
    }
}
