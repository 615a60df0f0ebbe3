/*
 * Back presses go to hybridSelectionListWebView first, and the page itself closes only when that
 * view does not report CompletedInternalBack.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections;

using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Selections;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SelectionListPage : BaseAppPage<ISelectionListPageViewModel>
{
    public SelectionListPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Pops this page off the navigation stack.
    /// </summary>
    async void NavigateBack(object sender, System.EventArgs args)
    {
        await this.Navigation.PopAsync();
    }

    protected override bool OnBackButtonPressed()
    {
        hybridSelectionListWebView.TryGoBack();

        // Returning true consumes the press so the page stays open.
        if (hybridSelectionListWebView.CompletedInternalBack)
        {
            return true;
        }

        return base.OnBackButtonPressed();
    }

}
