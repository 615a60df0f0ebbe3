/*
 * Picks the contact details row template by comparing the item's ItemType with localized header
 * texts for the current UI culture. Items that are not DefaultTwoRowDisplayModel, and empty rows,
 * get EmptyTemplate; unmatched item types get null.
 */
using System.Globalization;
using SyreRa.Core.Entities.Resources;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors
{
    public class ContactDetailsTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ActivityTemplate { set; get; }
        public DataTemplate OpportunityTemplate { set; get; }
        public DataTemplate EmptyTemplate { set; get; }
        public DataTemplate ExtraBottomSpacingTemplate { set; get; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is not DefaultTwoRowDisplayModel displayModel)
                return EmptyTemplate;

            if (displayModel.IsEmpty)
                return EmptyTemplate;

            // Matching is done against translated strings, so ItemType must be set from the same
            // resource keys in the same culture. An opportunities row whose ItemId is -9999 gets
            // ExtraBottomSpacingTemplate instead of OpportunityTemplate.
            return displayModel.ItemType switch
            {
                var type when type == TranslateHelper.GetValue(CultureInfo.CurrentUICulture, "ContactActivitiesHeaderText") => ActivityTemplate,
                var type when type == TranslateHelper.GetValue(CultureInfo.CurrentUICulture, "ContactOpportunitiesHeaderText") => displayModel.ItemId == -9999 ? ExtraBottomSpacingTemplate : OpportunityTemplate,
                _ => null,
            };
        }
    }
}
