/*
 * Shows declined change order items with DeclinedTemplate and every other status with
 * DefaultTemplate.
 */
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.DisplayModels.Projects.ChangeOrders;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors.Maintabs.Projects.ChangeOrders
{
    public class ChangeOrderApprovalItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DeclinedTemplate { set; get; }
        public DataTemplate DefaultTemplate { set; get; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Items that are not ChangeOrderItemDisplayModel also get DefaultTemplate rather than
            // null, so the list always receives a template.
            if (item is not ChangeOrderItemDisplayModel displayModel)
                return DefaultTemplate;

            if (displayModel.ChangeOrderStatus == ChangeOrderStatusType.Declined)
            {
                return DeclinedTemplate;
            }
            return DefaultTemplate;
        }
    }
}
