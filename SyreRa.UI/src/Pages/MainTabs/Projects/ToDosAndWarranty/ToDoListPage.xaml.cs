/*
 * Hosts a hybrid to-do web view in a page whose hardware back button first tries to go back inside
 * the web view, leaving the page only when no internal back completed.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SyreRa.UI;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ToDosAndWarranty;

namespace SyreRa.UI.Pages.MainTabs.Projects.ToDosAndWarranty
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ToDoListPage : BaseAppPage<IToDoListPageViewModel>
    {
        public ToDoListPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Pops this page off the navigation stack.
        /// </summary>
        async void NavigateBack(object sender, EventArgs args)
        {
            await Navigation.PopAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            hybridTodoListWebView.TryGoBack();

            if (hybridTodoListWebView.CompletedInternalBack) // Internal WebView navigation
            {
                // Returning true consumes the back press, so the page stays open.
                return true;
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }
    }
}
