using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.DisplayModels.Projects.ChangeOrders;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors.Maintabs.Projects.ChangeOrders
{
    /// <summary>
    /// Chooses the row of a change order's details list: an approved, accepted or declined change
    /// order gets ApprovedChangeOrderGridTemplate, one still waiting for an answer
    /// PendingChangeOrderGridTemplate, any other change order SubChangeOrderGridTemplate; an item
    /// that is not a change order gets LoadTemplate, and no item EmptyTemplate.
    /// </summary>
    public class ChangeOrderDetailsTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LoadTemplate { set; get; }
        public DataTemplate SubChangeOrderGridTemplate { set; get; }
        public DataTemplate ApprovedChangeOrderGridTemplate { set; get; }
        public DataTemplate PendingChangeOrderGridTemplate { set; get; }
        public DataTemplate EmptyTemplate { set; get; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item == null)
                return EmptyTemplate;

            if (item is not ChangeOrderItemDisplayModel changeOrder)
                return LoadTemplate;

            return changeOrder.ChangeOrderStatus switch
            {
                ChangeOrderStatusType.Approved or ChangeOrderStatusType.Accepted or ChangeOrderStatusType.Declined => ApprovedChangeOrderGridTemplate,
                ChangeOrderStatusType.AwaitingApproval => PendingChangeOrderGridTemplate,
                _ => SubChangeOrderGridTemplate,
            };
        }
    }
}
