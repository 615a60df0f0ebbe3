/*
 * Exposes an activity-detail URL with its validation token and a command back to contact details.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Contacts
{
    public interface IContactActivityDetailsPageViewModel : INavigatingViewModel
    {
        string ValidationToken { get; }
        string ContactActivityDetailUrl { get; }

        ICommand NavigateToContactDetails { get; }
    }
}
