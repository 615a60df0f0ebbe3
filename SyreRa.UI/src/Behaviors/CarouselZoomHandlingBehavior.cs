/*
 * Turns swiping on a CarouselView on and off when any ZoomContentView sends "enableSwipe" or
 * "disableSwipe" through MessagingCenter, subscribing on attach and unsubscribing on detach.
 */
using Xamarin.Forms;
using SyreRa.Components.Image;

namespace SyreRa.UI.Behaviors
{
    public class CarouselZoomHandlingBehavior : Behavior<CarouselView>
    {
        protected override void OnAttachedTo(CarouselView carousel)
        {
            base.OnAttachedTo(carousel);

            // The sender is ignored, so a message from any ZoomContentView changes this carousel.
            MessagingCenter.Subscribe<ZoomContentView>(this, "enableSwipe", _ =>
            {
                carousel.IsSwipeEnabled = true;
            });

            MessagingCenter.Subscribe<ZoomContentView>(this, "disableSwipe", _ =>
            {
                carousel.IsSwipeEnabled = false;
            });
        }

        protected override void OnDetachingFrom(CarouselView carousel)
        {
            base.OnDetachingFrom(carousel);

            // Uses the same sender type and message names as the subscriptions, so a detached
            // carousel's swiping is no longer changed.
            MessagingCenter.Unsubscribe<ZoomContentView>(this, "enableSwipe");
            MessagingCenter.Unsubscribe<ZoomContentView>(this, "disableSwipe");
        }
    }
}
