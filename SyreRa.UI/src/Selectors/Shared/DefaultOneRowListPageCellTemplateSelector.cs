/*
 * Chooses the cell template from the page type of the list's view model rather than from the item
 * itself, so every cell in one list gets the same template.
 */
using SyreRa.UI.Entities.Enums.Shared;
using SyreRa.UI.Entities.Interfaces.Shared;
using System;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors.Shared
{
    public class DefaultOneRowListPageCellTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultTemplate { set; get; }
        public DataTemplate AssignableUserTemplate { set; get; }
        public DataTemplate OtherApprovedChangeOrderTemplate { set; get; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The container's BindingContext must implement
            // IDefaultOneRowDisplayListPageViewModel, or selection throws for every cell.
            if (container.BindingContext is not IDefaultOneRowDisplayListPageViewModel viewModel)
                throw new Exception($"{nameof(DefaultOneRowListPageCellTemplateSelector)} requires" +
                    $" {nameof(IDefaultOneRowDisplayListPageViewModel)} to be the Binding Context");

            // Assignable contractors and assignable partners share AssignableUserTemplate. The
            // discard must stay last so that page types not listed fall back to DefaultTemplate.
            return viewModel.PageType switch
            {
                DefaultOneRowListPageType.AssignableContractors => AssignableUserTemplate,
                DefaultOneRowListPageType.AssignablePartners => AssignableUserTemplate,
                DefaultOneRowListPageType.OtherApprovedChangeOrders => OtherApprovedChangeOrderTemplate,
                //keep below 
                _ => DefaultTemplate,
            };
        }
    }
}
