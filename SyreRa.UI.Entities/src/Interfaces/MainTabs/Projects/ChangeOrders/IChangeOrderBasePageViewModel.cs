/*
 * Shared base for change-order page view models: a settable ChangeOrderDetailsDisplayModel and a
 * line-item details command on top of media attachment handling. The add/edit and details
 * contracts extend it.
 */
using SyreRa.UI.Entities.DisplayModels.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.MainTabs.Shared;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders
{
    public interface IChangeOrderBasePageViewModel : IMediaAttachmentsHandlerViewModel
    {
        ChangeOrderDetailsDisplayModel DisplayModel { get; set; }
        ICommand NavigateToChangeOrderLineItemDetailsPage { get; }
    }
}
