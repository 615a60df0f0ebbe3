/*
 * Routing effect resolved to the platform effect registered as "SyreRa.DisabledScrollEffect".
 */
using Xamarin.Forms;

namespace SyreRa.Components.Effects
{
    public class DisabledScrollEffect : RoutingEffect
    {
        public DisabledScrollEffect() : base("SyreRa.DisabledScrollEffect")
        {
        }
    }
}
