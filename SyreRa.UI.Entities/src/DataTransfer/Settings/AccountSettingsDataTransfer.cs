/*
 * Carries an accounting settings item and its settings type, a flag for the purchase order line
 * item page, and a callback.
 */
using System;
using SyreRa.Core.Entities.Enums;
using SyreRa.Components.DisplayModels;

namespace SyreRa.UI.Entities.DataTransfer.Settings
{
    public class AccountSettingsDataTransfer
    {
        public SelectableItemDisplayModel ItemDisplay { get; set; }

        public AccountingSettingsType Type { get; set; }

        public bool IsFromViewAddEditPurchaseOrderLineItemPage { get; set; }

        /// <summary>
        /// The callback takes this same type, so a picker can hand the whole object, with its
        /// chosen item, back to the caller.
        /// </summary>
        public Action<AccountSettingsDataTransfer> GetSelectedItemMethod { get; set; }
    }
}
