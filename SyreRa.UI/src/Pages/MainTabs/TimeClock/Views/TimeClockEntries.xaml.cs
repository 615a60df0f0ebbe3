/*
 * Code-behind for a XAML-compiled time-clock entries view that gets its view model from the
 * Autofac container, binds it to the page and passes the page's navigation to it.
 */
using Autofac;
using SyreRa.Core.Initializers;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock;
using System.Windows.Input;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.TimeClock.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeClockEntries : IBaseAppView<ITimeClockEntriesViewModel>
    {
        public TimeClockEntries()
        {
            InitializeComponent();
            // Every read of Model resolves again from the container, so this line and the next
            // each do their own resolve.
            SetModel(Model);
            Model.Navigation = Navigation;
        }

        public ICommand AppearingCommand { get; set; }
        public ICommand DisappearingCommand { get; set; }

        public ITimeClockEntriesViewModel Model => CoreInitializer.Container.Resolve<ITimeClockEntriesViewModel>();

        public void DisposePage()
        {
           
        }

        /// <summary>
        /// Explicit implementation lets non-generic IBaseAppView callers reach the same resolved
        /// model as object.
        /// </summary>
        object IBaseAppView.Model => Model;
    }
}
