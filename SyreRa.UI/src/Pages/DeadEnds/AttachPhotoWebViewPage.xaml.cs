/*
 * Code-behind for a compiled XAML page typed to IAttachPhotoPageViewModel, with a handler that
 * pops the page off the navigation stack.
 */
using System;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.DeadEnds
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttachPhotoWebViewPage : BaseAppPage<IAttachPhotoPageViewModel>
    {
        public AttachPhotoWebViewPage()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// The event-handler signature forces async void, so a caller cannot await PopAsync or
        /// catch its exceptions.
        /// </summary>
        private async void NavigateBack(object sender, EventArgs args)
        {
            await Navigation.PopAsync();
        }
    }
}
