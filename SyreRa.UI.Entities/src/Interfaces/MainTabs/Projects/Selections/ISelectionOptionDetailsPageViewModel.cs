/*
 * Binds one SelectionOptionDetailsDisplayModel with title texts and project currency. It has
 * commands to make or clear the selection, and flags for the updating state, its activity
 * indicator and the file upload toolbar.
 */
using SyreRa.UI.Entities.DisplayModels.Projects.SpecsAndSelections;
using System.Windows.Input;


namespace SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections
{
    public interface ISelectionOptionDetailsPageViewModel : INavigatingViewModel
    {
        string PageTitle { get; set; }
        string PageSubTitle { get; set; }
        string ProjectCurrency { get; set; }
        ICommand MakeSelection { get; }
        ICommand ClearSelection { get; }
        bool IsChoiceUpdatingStateVisible { get; set; }
        bool IsChoiceUpdatingActivityIndicatorVisible { get; set; }

        SelectionOptionDetailsDisplayModel SelectionOptionDetailsDisplayModel { get; set; }
        bool IsFileUploadToolbarVisible { get; set; }

    }
}
