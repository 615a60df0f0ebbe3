/*
 * Carries the id and type of an event association, plus a page title, into an event history page.
 */
using SyreRa.Core.Entities.Enums;

namespace SyreRa.UI.Entities.DataTransfer.MainTabs.Projects
{
    public class EventHistoryDataTransfer
    {
        public int AssociationId { get; set; }

        public EventAssociationType AssociationType { get; set; }

        public string PageTitle { get; set; }
    }
}
