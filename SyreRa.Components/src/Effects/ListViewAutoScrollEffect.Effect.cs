/*
 * Routing effect resolved to the platform effect "SyreRa.ListViewAutoScrollToBottomEffect".
 */
using Xamarin.Forms;

namespace SyreRa.Components.Effects
{
    public class ConversationListViewAutoScrollEffect : RoutingEffect
    {
        public ConversationListViewAutoScrollEffect() : base("SyreRa.ListViewAutoScrollToBottomEffect")
        {
        }
    }
}
