/*
 * Lets the user pick one employee as a filter for time clock entries. The employee list arrives
 * through TransferredData and is only shown once Load runs, which groups it by GroupName into
 * EmployeesList. Selecting an employee logs an event, sends that item to the entries view model
 * through the navigation helper, then pops back. ClearModelData empties both the raw list and the
 * grouped collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;

namespace SyreRa.UI.Entities.PageModels.MainTabs.TimeClock
{
    public class TimeClockEntriesFilterPageViewModel : NavigatingViewModel, ITimeClockEntriesFilterPageViewModel
    {
        private readonly List<SelectableItemDisplayModel> _employees = new List<SelectableItemDisplayModel>();

        public TimeClockEntriesFilterPageViewModel(IAnalyticsService analyticsService, IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper)
            : base(analyticsService, null, userDataHelper, navigationHelper)
        {
            EmployeeSelected = BaseCommand.FromTask<SelectableItemDisplayModel>(async selectedEmployee =>
            {
                await EmployeeSelectedAsync(selectedEmployee);
            });

            EmployeesList = new ObservableRangeCollection<Grouping<string, SelectableItemDisplayModel>>();
            Load = BaseCommand.FromTask(async () =>
            {
                await LoadEmployeesListAsync();
            });
        }

        public override object TransferredData
        {
            set
            {
                // Any value that is not a List of SelectableItemDisplayModel, including null, is
                // ignored and the previous list is kept.
                if (!(value is List<SelectableItemDisplayModel> data))
                {
                    return;
                }

                // Clearing first makes each transfer replace the list rather than append to it.
                _employees.Clear();
                _employees.AddRange(data);
            }
        }

        public ICommand EmployeeSelected { get; }

        public ObservableRangeCollection<Grouping<string, SelectableItemDisplayModel>> EmployeesList { get; set; }

        protected override Task ClearModelData()
        {
            _employees.Clear();
            EmployeesList.Clear();

            return Task.CompletedTask;
        }

        private async Task EmployeeSelectedAsync(SelectableItemDisplayModel employee)
        {
            LogEvent("TimeClockEntryFilterEmployeeSelected", UserData.UserId.ToString(), employee.TypeId.ToString());
            //send updates back
            NavigationHelper.SendDataToModel<ITimeClockEntriesFilterPageViewModel, ITimeClockEntriesViewModel>(employee);

            await PopToEntries();
        }

        private async Task LoadEmployeesListAsync()
        {
            IsBusy = true;
            LoadCompleted = false;

            // GroupBy keeps the order in which each GroupName first appears: items in groups A, B,
            // A become group A with two items, then group B with one. ReplaceRange swaps the whole
            // content in one update.
            EmployeesList.ReplaceRange(
                _employees
                    .GroupBy(emp => emp.GroupName)
                    .Select(emp => new Grouping<string, SelectableItemDisplayModel>(emp.Key, emp))
                    .ToList());

            IsBusy = false;
            LoadCompleted = true;

            LogEvent("LoadingEmployeesinTimeClockEntryFilterPage");
            // The work above is synchronous; this await only gives the async method something to
            // await.
            await Task.CompletedTask;
        }

        private async Task PopToEntries()
        {
            LogEvent("NavigatingBacktoEntriesListAfterSelectingEmployeeFilter");
            await NavigationHelper.PopAsync(Navigation);
        }
    }
}
