/*
 * Chooses the template for schedule task detail rows from flags and the ItemType string, falling
 * back to MediaTemplate.
 */
using SyreRa.UI.Entities.DisplayModels.Defaults;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors
{
    public class ScheduleTaskDetailsTemplateSelector : DataTemplateSelector
    {
        public DataTemplate PredecessorsTemplate { set; get; }
        public DataTemplate AddPredecessorButtonTemplate { set; get; }
        public DataTemplate AssigneeTemplate { set; get; }
        public DataTemplate MediaTemplate { set; get; }
        public DataTemplate EmptyTemplate { set; get; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is not DefaultTwoRowDisplayModel displayModel)
                return EmptyTemplate;

            // The checks run in order: IsEmpty wins over IsAddButton, and both win over ItemType.
            // ItemType must equal "Assignees" or "Predecessors" exactly, and any other value,
            // including null, gets MediaTemplate.
            if (displayModel.IsEmpty)
                return EmptyTemplate;
            else if (displayModel.IsAddButton)
                return AddPredecessorButtonTemplate;
            else if (displayModel.ItemType == "Assignees")
                return AssigneeTemplate;
            else if (displayModel.ItemType == "Predecessors")
                return PredecessorsTemplate;
            else
                return MediaTemplate;
        }
    }
}
