/*
 * View model for a page whose only action opens the add/edit selection page. Load fetches nothing:
 * it only marks the page idle and loaded, so the page counts as ready as soon as Load runs. A
 * second command pushes the selection page onto this page's navigation stack and passes no data.
 */
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders
{
    public class AddSelectionItemOptionsPageViewModel : NavigatingViewModel, IAddSelectionItemOptionsPageViewModel
    {
        #region Fields

        #endregion

        #region Constructors

        public AddSelectionItemOptionsPageViewModel(IAnalyticsService analyticsService, IMessageDialogService dialogService,
            IUserDataHelper userDataHelper, INavigationHelper navigationHelper)
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            // Load and Retry share one command instance, so a retry runs exactly the same step as
            // the first load.
            Load = Retry = BaseCommand.FromTask(() => LoadDataAsync());
            NavigateToAddEditSelectionPage = BaseCommand.FromTask(() => NavigateToAddEditSelectionPageAsync());
        }

        #endregion

        #region Bindable Properties
        public ICommand NavigateToAddEditSelectionPage { get; }
        #endregion

        #region Methods

        private async Task LoadDataAsync()
        {
            IsBusy = false;
            LoadCompleted = true;
            await Task.CompletedTask;
        }

        protected override async Task ClearModelData() => await Task.CompletedTask;

        /// <summary>
        /// NavigationHelper is given this page's Navigation, so the selection page is pushed on the
        /// same stack; no transfer object goes with it.
        /// </summary>
        private async Task NavigateToAddEditSelectionPageAsync()
        {
            await NavigationHelper.NavigateAsync<IAddEditSelectionPageViewModel>(Navigation);
        }
        #endregion
    }
}
