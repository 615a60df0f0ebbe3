/*
 * Chooses EmptyTemplate for SelectableUserDisplayModel items whose IsEmpty is true, and
 * AssigneeTemplate for every other item, including other types and null.
 */
using SyreRa.UI.Entities.DisplayModels.Defaults;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors
{
    public class AddEditScheduleTaskTemplateSelector : DataTemplateSelector
    {
        public DataTemplate AssigneeTemplate { get; set; }
        public DataTemplate EmptyTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is SelectableUserDisplayModel userAssignment)
                if (userAssignment.IsEmpty)
                    return EmptyTemplate;
            return AssigneeTemplate;
        }
    }
}
