/*
 * Exposes a dashboard URL, its validation token and a navigation command for a page that shows
 * that URL.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.CeoDashboard
{
    public interface ICeoDashboardPageViewModel : INavigatingViewModel
    {
        string ValidationToken { get; }
        string CeoDashboardUrl { get; }

        ICommand HandleNavigation { get; }
    }
}
