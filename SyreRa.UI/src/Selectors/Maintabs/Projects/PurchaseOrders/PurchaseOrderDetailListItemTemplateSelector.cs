/*
 * Maps each PurchaseOrderDetailListItemType of a purchase order detail row one-to-one to its own
 * template. OneRowTemplate is the fallback for unmapped enum values and for items that are not
 * PurchaseOrderDetailListItemDisplayModel.
 */
using SyreRa.UI.Entities.DisplayModels.Projects.PurchaseOrders;
using SyreRa.UI.Entities.Enums.MainTabs.Projects.PurchaseOrders;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors.Maintabs.Projects.PurchaseOrders
{
    public class PurchaseOrderDetailListItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate OneRowTemplate { set; get; }
        public DataTemplate TwoRowTemplate { set; get; }
        public DataTemplate MediaTemplate { set; get; }
        public DataTemplate EmptyMediaTemplate { set; get; }
        public DataTemplate AddLineItemButtonTemplate { set; get; }
        public DataTemplate AddMediaButtonTemplate { set; get; }
        public DataTemplate NewMediaItemDataTemplate { set; get; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is PurchaseOrderDetailListItemDisplayModel display)
            {
                // A new enum member needs its own arm placed above the discard; otherwise it
                // silently renders with OneRowTemplate. For example, an AddMediaButton row gets
                // AddMediaButtonTemplate, while an unlisted value gets OneRowTemplate.
                return display.PurchaseOrderDetailListItemType switch
                {
                    PurchaseOrderDetailListItemType.OneRowDisplay => OneRowTemplate,
                    PurchaseOrderDetailListItemType.TwoRowDisplay => TwoRowTemplate,
                    PurchaseOrderDetailListItemType.Media => MediaTemplate,
                    PurchaseOrderDetailListItemType.EmptyMedia => EmptyMediaTemplate,
                    PurchaseOrderDetailListItemType.AddLineItemButton => AddLineItemButtonTemplate,
                    PurchaseOrderDetailListItemType.AddMediaButton => AddMediaButtonTemplate,
                    PurchaseOrderDetailListItemType.NewMediaItem => NewMediaItemDataTemplate,
                    //keep bottom 
                    _ => OneRowTemplate,
                };
            }

            // Reached for items of any other type, including null, so they also render as one-row
            // cells.
            return OneRowTemplate;
        }
    }
}
