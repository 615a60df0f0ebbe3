/*
 * Gives bid conversation items RecentConversationTemplate when HasConversation is true and
 * NoReponseTemplate when it is false; any other item or null gets no template.
 */
using SyreRa.UI.Entities.DisplayModels.Communications;
using Xamarin.Forms;

namespace SyreRa.UI.Selectors
{
    public class BidConversationsTemplateSelector : DataTemplateSelector
	{
		public DataTemplate RecentConversationTemplate { get; set; }
		public DataTemplate NoReponseTemplate { get; set; }

		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			var bid = item as BidConversationDisplayModel;
			if (bid == null)
				return null;
			var result = bid.HasConversation ? RecentConversationTemplate : NoReponseTemplate;
			return result;
		}
	}
}
