/*
 * Picks a two- or three-row purchase order cell depending on whether a second label exists.
 */
using SyreRa.Core.Entities.Extensions;
using SyreRa.UI.Entities.DisplayModels.Projects.PurchaseOrders;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors
{
    public class PurchaseOrderListItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TwoRowDisplayTemplate { set; get; }
        public DataTemplate ThreeRowDisplayTemplate { set; get; }

        /// <summary>
        /// Only a display model whose SecondLabelText is empty gets the two-row cell; all others,
        /// including items of any other type, get ThreeRowDisplayTemplate.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            => item is PurchaseOrderListItemDisplayModel displayModel && displayModel.SecondLabelText.IsEmpty() ?
                TwoRowDisplayTemplate : ThreeRowDisplayTemplate;
    }
}
