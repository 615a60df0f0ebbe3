/*
 * Page for a view model that exposes a search; it stores the given page key, builds its XAML
 * layout, and on disappearing stops any search the view model can still cancel.
 */
using Autofac;
using SyreRa.Core.Entities.Constants;
using SyreRa.UI.Entities.Interfaces.MainTabs;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Schedule.NewScheduleTasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Schedule.NewScheduleTasks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewAddScheduleTaskPredecessorPage : BaseAppPage<INewAddScheduleTaskPredecessorPageViewModel>
    {
        public NewAddScheduleTaskPredecessorPage(ParentPageKey key)
        {
            SetPageKey(key);
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The view model is cast to ISyreRaSearchViewModel; the cast throws if the model does
            // not implement it.
            var searchModel = (ISyreRaSearchViewModel)Model;
            // CancelSearch runs only when the command reports it can run, with null passed to both
            // calls, so leaving the page when there is nothing to cancel does nothing.
            if (searchModel.CancelSearch.CanExecute(null))
                searchModel.CancelSearch.Execute(null);
        }
    }
}
