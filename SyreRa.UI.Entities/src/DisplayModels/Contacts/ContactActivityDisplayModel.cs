/*
 * Plain row data for a contact activity: an id, the due date as text, a short description and an
 * integer status.
 */
namespace SyreRa.UI.Entities.DisplayModels.Contacts
{
    public class ContactActivityDisplayModel
    {
        public int ActivityId { get; set; }

        public string DueDate { get; set; }

        public string ShortDescription { get; set; }

        public int Status { get; set; }
    }
}
