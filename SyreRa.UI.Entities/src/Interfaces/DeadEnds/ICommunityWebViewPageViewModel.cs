/*
 * Describes a read-only web view page: a fixed page URL, a settable token, title and close-button
 * text, and a command that pops the page.
 */
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.DeadEnds
{
    public interface ICommunityWebViewPageViewModel : INavigatingViewModel
    {
        string CommunityPageUrl { get; }
        string ValidationToken { get; set; }

        string PageTitle { get; set; }
        string CloseButtonText { get; set; }

        ICommand PopReadOnlyWebViewPage { get; }
    }
}
