/*
 * Backs a filter page of selectable items: executing UpdateFilter with the chosen item raises
 * FilterItemSelected with it and then pops the current page, so subscribers get the choice before
 * the page closes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Autofac;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Initializers;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces.Navigation;
using MvvmHelpers;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.DisplayModels.Defaults
{
    public class DefaultFilterPageDisplayModel : ObservableObject
    {
        private List<SelectableItemDisplayModel> _selectableItems;
        
        public DefaultFilterPageDisplayModel()
        {
            // The parameter is cast directly: a non-null object of another type throws
            // InvalidCastException, while null passes through as null.
            UpdateFilter = BaseCommand.FromTask(async item => await UpdateFilterAsync((SelectableItemDisplayModel)item));
        }

        public string PageTitle { get; set; }

        public List<SelectableItemDisplayModel> SelectableItems
        {
            get => _selectableItems;
            set
            {
                _selectableItems = value;
                OnPropertyChanged();
            }
        }

        public ICommand UpdateFilter { get; }

        public event EventHandler<SelectableItemDisplayModel> FilterItemSelected;

        private async Task UpdateFilterAsync(SelectableItemDisplayModel selectableItemDisplayModel)
        {
            FilterItemSelected?.Invoke(this, selectableItemDisplayModel);
            // Resolved from the shared container on each execution, not cached in a field.
            var navHelper = CoreInitializer.Container.Resolve<INavigationHelper>();
            await navHelper.PopAsync(navHelper.CurrentPage.Navigation, false);
        }
    }
}
