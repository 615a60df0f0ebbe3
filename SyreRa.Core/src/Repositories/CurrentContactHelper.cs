/*
 * Holds the contact currently in focus, along with the list of contact types and the selected
 * filter type; contacts go in and out through Clone(true).
 */
using SyreRa.Core.Entities.DataTransfer;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Responses;
using System.Collections.Generic;

namespace SyreRa.Core.Repositories
{
    public class CurrentContactHelper : Entities.Interfaces.Repositories.ICurrentContactHelper
    {
        public CurrentContactHelper()
        {
            AvailableContactTypes = new List<GenericListItem>();
            CurrentContact = new FullContact();
        }

        public List<GenericListItem> AvailableContactTypes { get; set; }

        public FullContact CurrentContact { get; set; }

        public GenericListItem CurrentFilterType { get; set; }

        public bool HasBeenUpdatedByAddEdit { get; set; }

        public FullContact CloneCurrentContact()
        {
            // Null only if a caller has set CurrentContact to null, since the constructor fills
            // it.
            return CurrentContact.IsNull() ? null : CurrentContact.Clone(true);
        }

        public void UpdateCurrent(FullContact updatedContact)
        {
            // A null update is ignored and the current contact stays as it was.
            if (updatedContact.IsNull()) return;

            CurrentContact = updatedContact.Clone(true);
        }
    }
}
