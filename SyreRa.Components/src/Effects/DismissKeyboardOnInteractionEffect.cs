/*
 * Routing effect resolved to the platform effect "SyreRa.DismissKeyboardOnInteractionEffect".
 */
using Xamarin.Forms;

namespace SyreRa.Components.Effects
{ 
    public class DismissKeyboardOnInteractionEffect : RoutingEffect
    {
        public DismissKeyboardOnInteractionEffect() : base("SyreRa.DismissKeyboardOnInteractionEffect") { }
    }
}
