/*
 * Shows a project's title and map pins on a page bound to its view model. Pins are copied from the
 * model into the map when the page appears, and again whenever the view model sends a "PinsReady"
 * message. On disappearing, the map's pin collections are emptied.
 */
namespace SyreRa.UI.Pages.MainTabs.Projects
{
    using System.Linq;
    using SyreRa.Components.Extensions;
    using SyreRa.Components.Maps;
    using SyreRa.Components.Toolbar;
    using SyreRa.Core.Entities.Extensions;
    using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
    using SyreRa.UI.Entities.PageModels.MainTabs.Projects;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewProjectInfoPage : BaseAppPage<INewProjectInfoPageViewModel>
    {
        public NewProjectInfoPage()
        {
            this.InitializeComponent();

            // The callback posts to the main thread because map changes belong on the UI thread.
            MessagingCenter.Instance.Subscribe<INewProjectInfoPageViewModel>(this, "PinsReady", o =>
            {
                Device.BeginInvokeOnMainThread(UpdatePins);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            var titleView = new SyreRaTitleView
            {
                Title = this.Model.PageTitle,
                SubTitle = this.Model.PageSubTitle,
                AdjustLeftMargin = true
            };

            NavigationPage.SetTitleView(this, titleView);

            // Pins the model already holds are drawn now, without waiting for a message.
            this.UpdatePins();
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Instance.Unsubscribe<NewProjectInfoPageViewModel, System.Collections.Generic.List<CustomPin>>(this, "PinsReady");

            Device.BeginInvokeOnMainThread(() =>
            {
                // The null-conditional skips a collection that was never set.
                this.projectInfoMap.CustomPins?.Clear();
                this.projectInfoMap.Pins?.Clear();
            });
        }

        private void UpdatePins()
        {
            // With no model there is nothing to draw, and the map keeps its pins and position.
            if (this.Model.IsNull())
                return;

            if (this.Model.Pins.HasItems())
            {
                // The new CustomPins collection and the map's Pins receive the same converted
                // pins. An empty model list leaves earlier pins in place.
                var customPins = this.Model.Pins.Select(p => p.ConvertToCustomPin()).ToList();
                this.projectInfoMap.CustomPins = new MvvmHelpers.ObservableRangeCollection<CustomPin>(customPins);
                foreach (var pin in customPins)
                    this.projectInfoMap.Pins.Add(pin);
            }

            // The map moves only when the model supplies a region.
            if (this.Model.MoveMapTo != null)
                this.projectInfoMap.MoveToRegion(this.Model.MoveMapTo);
        }
    }
}
