/*
 * Xamarin.Forms page, typed to a change-order web view view model, whose only behaviour is popping
 * itself off the navigation stack.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.ChangeOrders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeOrderDetailsWebViewPage : BaseAppPage<IChangeOrderDetailsWebViewPageViewModel>
    {
        public ChangeOrderDetailsWebViewPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Matches the EventHandler signature, so it can be attached to control events.
        /// </summary>
        async void NavigateBack(object sender, EventArgs args)
        {
            await Navigation.PopAsync();
        }
    }
}
