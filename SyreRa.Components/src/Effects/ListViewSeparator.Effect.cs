/*
 * Routing effect resolved to the platform effect "SyreRa.ListViewSeparatorEffect".
 */
using Xamarin.Forms;

namespace SyreRa.Components.Effects
{
    public class ListViewSeparatorEffect : RoutingEffect
    {
        public ListViewSeparatorEffect() : this("SyreRa.ListViewSeparatorEffect") { }
        private ListViewSeparatorEffect(string effectId) : base(effectId) { }
    }
}
