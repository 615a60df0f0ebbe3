/*
 * Serves a searchable label picker whose selectable labels are grouped by string key. It has a
 * label selection command and a PopToMediaUploader command.
 */
using SyreRa.Components.DisplayModels;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Shared
{
    public interface IMediaLabelsPageViewModel : ISyreRaSearchViewModel, INavigatingViewModel
    {
        ObservableRangeCollection<Grouping<string, SelectableItemDisplayModel>> MediaLabelDisplayList { get; set; }

        ICommand LabelSelected { get; }
        ICommand PopToMediaUploader { get; }
    }
}
