/*
 * Decides whether a change-order list entry shows a header. Grouped entries get
 * ChangeOrderHeaderTemplate when their key is not empty by the IsEmpty extension. Single
 * change-order items get it only when their status is Accepted or Declined.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.UI.Entities.DisplayModels.Projects.ChangeOrders;
using MvvmHelpers;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors
{
    public class ChangeOrderGroupHeaderTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ChangeOrderHeaderTemplate { get; set; }
        public DataTemplate EmptyHeaderTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            bool hasHeader;

            if (item is Grouping<string, ChangeOrderItemDisplayModel> headerAndItem)
            {
                hasHeader = !headerAndItem.Key.IsEmpty();
            }
            else
            {
                var noHeader = item as ChangeOrderItemDisplayModel;

                // Null, items of other types and items with any other status fall through to
                // EmptyHeaderTemplate.
                hasHeader = noHeader != null &&
                            (noHeader.ChangeOrderStatus == ChangeOrderStatusType.Accepted || noHeader.ChangeOrderStatus == ChangeOrderStatusType.Declined); 
            }

            if (hasHeader)
            {
                return ChangeOrderHeaderTemplate;
            }

            return EmptyHeaderTemplate;
        }
    }
}
