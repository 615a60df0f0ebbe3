/*
 * Gives purchase order list headers the declined-and-voided template when they carry a label, and
 * the empty header otherwise.
 */
using SyreRa.Core.Entities.Extensions;
using SyreRa.UI.Entities.DisplayModels.Projects.PurchaseOrders;
using MvvmHelpers;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors
{
    public class PurchaseOrderListGroupHeaderTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DeclinedAndVoidedTemplate { set; get; }
        public DataTemplate EmptyHeaderTemplate { set; get; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Handles both group objects and single items. A group counts when its Key is not
            // empty by the IsEmpty extension; an item counts when its ItemType is not empty.
            // Anything else, including other types, gets EmptyHeaderTemplate.
            if (item is Grouping<string, PurchaseOrderListItemDisplayModel> grouping && !grouping.Key.IsEmpty())
                return DeclinedAndVoidedTemplate;
            else if (item is PurchaseOrderListItemDisplayModel displayModel && !displayModel.ItemType.IsEmpty())
                return DeclinedAndVoidedTemplate;
            else
                return EmptyHeaderTemplate;
        }
    }
}
