/*
 * Routing effect resolved to the platform effect "SyreRa.SearchBarStylingEffect".
 */
using Xamarin.Forms;

namespace SyreRa.Components.Effects
{
    public class SearchBarStylingEffect : RoutingEffect
    {
        public SearchBarStylingEffect() : base("SyreRa.SearchBarStylingEffect") { }
    }
}
