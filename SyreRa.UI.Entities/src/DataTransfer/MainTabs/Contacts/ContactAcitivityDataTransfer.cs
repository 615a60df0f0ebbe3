using SyreRa.UI.Entities.DisplayModels.Contacts;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Contacts
{
    /// <summary>
    /// Data transfer object to use when navigating to contact's Activity Page.
    /// </summary>
    public class ContactAcitivityDataTransfer
    {
        /// <summary>
        /// Get/set the contact activity display model property.
        /// </summary>
        public ContactActivityDisplayModel ContactActivity { set; get; }
    }
}
