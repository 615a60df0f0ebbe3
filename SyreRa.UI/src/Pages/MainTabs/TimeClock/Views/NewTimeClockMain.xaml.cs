/*
 * Shows time-clock pins on a map. The view model is resolved from the app container, and whenever
 * a view model sends "PinsReady" or OnAppearing runs, both pin collections are rebuilt from its
 * pin models and the map moves to its target region.
 */
using Autofac;
using SyreRa.Components;
using SyreRa.Components.Extensions;
using SyreRa.Components.Maps;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Initializers;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.TimeClock.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewTimeClockMain : TemplatedContentView, IBaseAppView<INewTimeClockViewModel>
    {
        public NewTimeClockMain()
        {
            InitializeComponent();

            SetModel(Model);
            Model.Navigation = Navigation;

            // The message may arrive off the UI thread, so the map update is marshalled to the
            // main thread.
            MessagingCenter.Instance.Subscribe<INewTimeClockViewModel>(this, "PinsReady", o =>
            {
                Device.BeginInvokeOnMainThread(UpdatePinsAndVisibleRegion);
            }, null);
        }

        public ICommand AppearingCommand { get; set; }
        public ICommand DisappearingCommand { get; set; }
        /// <summary>
        /// Resolved from the container on every read rather than stored in a field.
        /// </summary>
        public INewTimeClockViewModel Model => CoreInitializer.Container.Resolve<INewTimeClockViewModel>();
        public void DisposePage() { }
        object IBaseAppView.Model => Model;

        private void UpdatePinsAndVisibleRegion()
        {
            // Both collections are cleared before the null check, so a missing model leaves an
            // empty map instead of stale pins.
            timeClockLandingPageMap.CustomPins.Clear();
            timeClockLandingPageMap.Pins.Clear();

            if (Model.IsNull()) return;

            if (Model.PinDisplayModels.HasItems())
            {
                // Converted once so the same pin objects fill both CustomPins and Pins.
                var pins = Model.PinDisplayModels.Select(p => p.ConvertToCustomPin()).ToList();
                timeClockLandingPageMap.CustomPins.ReplaceRange(pins);

                foreach (var pin in pins) timeClockLandingPageMap.Pins.Add(pin);
            }

            if (Model.MoveMapTo.IsAssigned()) timeClockLandingPageMap.MoveToRegion(Model.MoveMapTo);
        }

        void OnAppearing()
        {
            UpdatePinsAndVisibleRegion();
            // Resets the project-navigation flag each time the view reappears.
            Model.IsNavigatingToProjects = false;
        }
    }
}
