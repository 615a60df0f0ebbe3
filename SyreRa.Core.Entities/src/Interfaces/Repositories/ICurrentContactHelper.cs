using SyreRa.Core.Entities.DataTransfer;
using SyreRa.Core.Entities.Responses;

using System.Collections.Generic;

namespace SyreRa.Core.Entities.Interfaces.Repositories
{
    /// <summary>
    /// Holds the contact currently shown, so the contact screens work on the same one.
    /// </summary>
    public interface ICurrentContactHelper
    {
        /// <summary>
        /// Gets or sets a list of available contact types that should show
        /// up as filters that can be selected for a specific filter.
        /// </summary>
        /// <value> A list of available contact types</value>
        List<GenericListItem> AvailableContactTypes { get; set; }

        /// <summary>
        /// Gets or sets the current contact.
        /// </summary>
        /// <value>The current contact.</value>
        FullContact CurrentContact { get; set; }

        /// <summary>
        /// Gets or sets the type of the current filter.
        /// </summary>
        /// <value>The type of the current filter.</value>
        GenericListItem CurrentFilterType { get; set; }

        /// <summary>
        /// Has been updated.
        /// Indicates whether the current contact details needs to be refreshed as some edits are
        /// made via the add edit contacts screen.
        /// </summary>
        bool HasBeenUpdatedByAddEdit { get; set; }

        /// <summary>
        /// Creates a copy of Current Contact
        /// </summary>
        FullContact CloneCurrentContact();

        /// <summary>
        /// Updates the helper's current contact with the updated contact details.
        /// </summary>
        /// <param name="updatedContact"></param>
        void UpdateCurrent(FullContact updatedContact);
    }
}
