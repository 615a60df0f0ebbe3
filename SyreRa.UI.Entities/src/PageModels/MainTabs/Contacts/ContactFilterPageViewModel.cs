/*
 * Backs a page where the user picks one contact type as a filter, working entirely through the
 * shared current-contact helper. The Load command reads the helper's available types, sorts them
 * by id, shows them and marks the one matching the helper's current filter. Choosing an item
 * through ContactTypeSelected stores the mapped choice back on the helper and then pops the page.
 * ClearModelData empties the helper's contact, type list and filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AutoMapper;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.DataTransfer;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Responses;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Extensions;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Contacts;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using MvvmHelpers;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Contacts
{
    public class ContactFilterPageViewModel : NavigatingViewModel, IContactFilterPageViewModel
    {
        #region Fields

        private readonly ICurrentContactHelper _contactHelper;
        private readonly IMapper _mapper;
        private object _transferredData;

        #endregion

        #region Constructors

        public ContactFilterPageViewModel(ICurrentContactHelper contactHelper,
                                          IAnalyticsService analyticsService,
                                          IMessageDialogService dialogService,
                                          IUserDataHelper userDataHelper,
                                          INavigationHelper navigationHelper,
                                          IMapper mapper)
            : base(analyticsService,
                   dialogService,
                   userDataHelper,
                   navigationHelper)
        {
            _contactHelper = contactHelper;
            _mapper = mapper;

            // Created once here and refilled in place by ReplaceRange, so any binding to this
            // instance keeps working across loads.
            ContactTypes = new ObservableRangeCollection<SelectableItemDisplayModel>();

            Load = BaseCommand
                  .FromTask(async () => await LoadContactTypesAsync());

            ContactTypeSelected = BaseCommand
                                 .FromTask<SelectableItemDisplayModel>(async c => await FilterTypeSelected(c));
        }

        #endregion

        #region Properties

        public override object TransferredData
        {
            set => _transferredData = value;
        }

        public ObservableRangeCollection<SelectableItemDisplayModel> ContactTypes { get; set; }

        public ICommand ContactTypeSelected { get; }

        #endregion

        #region Methods

        protected override Task ClearModelData()
        {
            // Resets state shared through the helper, so the next use of the filter starts with no
            // contact, types or filter.
            _contactHelper.CurrentContact = null;
            _contactHelper.AvailableContactTypes.Clear();
            _contactHelper.CurrentFilterType = null;

            return Task.CompletedTask;
        }

        private async Task FilterTypeSelected(SelectableItemDisplayModel selectedType)
        {
            try
            {
                // Requires a current filter type on the helper; if it is null the dereference
                // throws and ErrorHappened handles it. Re-selecting the current type skips logging
                // and reassignment.
                if (selectedType.TypeId != _contactHelper.CurrentFilterType.ItemId)
                {
                    LogEvent("Contact Filter Selected",
                             "Contact Type ID",
                             selectedType.Description);

                    _contactHelper.CurrentFilterType = _mapper.Map<SelectableItemDisplayModel, GenericListItem>(selectedType);
                }

                // The page closes whether or not the selection changed.
                await NavigationHelper.PopAsync(Navigation,
                                                false);
            }
            catch (Exception e)
            {
                ErrorHappened(e);
            }
        }

        private async Task LoadContactTypesAsync()
        {
            try
            {
                await Task.Delay(0);

                // LoadCompleted becomes true only if every step below succeeds, while the finally
                // block clears IsBusy even after an error.
                IsBusy = true;
                LoadCompleted = false;

                // Sorting by ItemId makes the display order stable, for example ids 3, 1, 2 are
                // shown as 1, 2, 3.
                List<GenericListItem> contactTypes = _contactHelper.AvailableContactTypes
                                                         .OrderBy(i => i.ItemId)
                                                         .ToList();

                ContactTypes.ReplaceRange(contactTypes.ConvertToDisplayList(_mapper));

                // Gives null when the helper's current filter id matches no listed type, which the
                // check below guards against before marking it selected.
                SelectableItemDisplayModel selected = ContactTypes
                                                     .FirstOrDefault(c => c.TypeId == _contactHelper.CurrentFilterType.ItemId);

                if (selected.IsAssigned()) selected.IsSelected = true;

                LoadCompleted = true;
            }
            catch (Exception e)
            {
                ErrorHappened(e);
            }
            finally
            {
                IsBusy = false;
            }
        }

        #endregion
    }
}
