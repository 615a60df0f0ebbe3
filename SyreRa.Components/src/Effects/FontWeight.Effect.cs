/*
 * Routing effect resolved to the platform effect "SyreRa.FontWeightEffect".
 */
using Xamarin.Forms;

namespace SyreRa.Components.Effects
{
    public class FontWeightEffect : RoutingEffect
    {
        public FontWeightEffect() : base("SyreRa.FontWeightEffect")
        {
        }
    }
}
