/*
 * Wraps content so the user can pinch-zoom it, pan around while zoomed and double-tap back to
 * normal size. Zoom scales Content around a top-left anchor and offsets it with translations that
 * are clamped. The clamping keeps the content's edges from pulling inside the view. The last
 * committed translation and the current scale are kept in fields between gestures. A pinch that
 * ends above the cutoff sends "disableSwipe" through MessagingCenter, and every reset sends
 * "enableSwipe". Android always has a pan recognizer, while on iOS the shared one is added only
 * while zoomed.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using GestureStatus = Xamarin.Forms.GestureStatus;
using PinchGestureRecognizer = Xamarin.Forms.PinchGestureRecognizer;

namespace SyreRa.Components.Image
{
    public class ZoomContentView : ContentView
    {
        /// <summary>
        /// A scale above 1.05 counts as zoomed when a pinch ends; at or below it, the view snaps
        /// back to scale 1.
        /// </summary>
        private const double CarouselSwipeCutoff = 1.05;

        private double _lastTransX;
        private double _lastTransY;
        /// <summary>
        /// Kept at 1 or above, where 1 means unzoomed.
        /// </summary>
        private double _currentScale = 1;
        /// <summary>
        /// Content.Scale when the current pinch began; it weights each increment and the
        /// translation shift.
        /// </summary>
        private double _startPinchScale = 1;
        /// <summary>
        /// A single instance, so iOS can add and remove the same recognizer and handler on each
        /// zoom and reset.
        /// </summary>
        readonly PanGestureRecognizer _panGestureRecognizer = new PanGestureRecognizer();

        public ZoomContentView()
        {
            var pinchGesture = new PinchGestureRecognizer();
            pinchGesture.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinchGesture);

            if (Device.RuntimePlatform == "Android")
            {
                var panGesture = new PanGestureRecognizer();
                panGesture.PanUpdated += OnPanUpdated;
                GestureRecognizers.Add(panGesture);
            }

            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += OnTapped;
            tapGesture.NumberOfTapsRequired = 2;
            GestureRecognizers.Add(tapGesture);
        }

        public void ResetView()
        {
            Content.TranslationY = 0;
            Content.TranslationX = 0;
            Content.Scale = 1;
            // The translation math below assumes this top-left anchor.
            Content.AnchorX = 0;
            Content.AnchorY = 0;

            _currentScale = 1;
            _lastTransX = 0;
            _lastTransY = 0;
        }

        private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            // Panning does nothing while unzoomed, since no content lies outside the view.
            if (Math.Abs(_currentScale - 1) <= 0)
            {
                return;
            }

            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    // Translation stays between 0 and minus the overflow: content 300 wide at
                    // scale 2 can shift from 0 to -300, so its right edge never moves inside the
                    // view.
                    Content.TranslationX =
                        Math.Max(Math.Min(0, _lastTransX + e.TotalX), -Math.Abs((Content.Width * _currentScale) - Content.Width));
                    Content.TranslationY =
                        Math.Max(Math.Min(0, _lastTransY + e.TotalY), -Math.Abs((Content.Height * _currentScale) - Content.Height));
                    break;

                case GestureStatus.Completed:
                    // The committed offset is the base for the next pan, because TotalX and TotalY
                    // count from the start of the gesture.
                    _lastTransX = Content.TranslationX;
                    _lastTransY = Content.TranslationY;
                    break;
            }
        }

        private void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (e.Status == GestureStatus.Started)
            {
                _startPinchScale = Content.Scale;
                Content.AnchorX = 0;
                Content.AnchorY = 0;
            }

            if (e.Status == GestureStatus.Running)
            {
                // Pinching inward while unzoomed is ignored.
                if (_currentScale <= 1 && e.Scale <= 1)
                {
                    return;
                }

                // e.Scale is the change since the previous update, so each update adds its delta:
                // with a starting scale of 2, e.Scale 1.1 adds 0.2.
                _currentScale += (e.Scale - 1) * _startPinchScale;
                _currentScale = Math.Max(1, _currentScale);

                // These lines turn ScaleOrigin, a 0–1 fraction of this view, into a fraction of
                // the content as drawn at the starting scale, allowing for the committed offset.
                var renderedX = Content.X + _lastTransX;
                var deltaX = renderedX / Width;
                var deltaWidth = Width / (Content.Width * _startPinchScale);
                var originX = (e.ScaleOrigin.X - deltaX) * deltaWidth;

                var renderedY = Content.Y + _lastTransY;
                var deltaY = renderedY / Height;
                var deltaHeight = Height / (Content.Height * _startPinchScale);
                var originY = (e.ScaleOrigin.Y - deltaY) * deltaHeight;

                // Shifts the content so the pinch point stays put: the offset moves by the origin
                // fraction, times the content size, times the scale gained since the pinch began.
                var targetX = _lastTransX - (originX * Content.Width) * (_currentScale - _startPinchScale);
                var targetY = _lastTransY - (originY * Content.Height) * (_currentScale - _startPinchScale);

                // Same bounds as panning, from minus the overflow up to 0.
                Content.TranslationX = targetX.Clamp(-Content.Width * (_currentScale - 1), 0);
                Content.TranslationY = targetY.Clamp(-Content.Height * (_currentScale - 1), 0);

                Content.Scale = _currentScale;
            }

            if (e.Status == GestureStatus.Completed)
            {
                // The clamped translation becomes the base for the next pan or pinch.
                _lastTransX = Content.TranslationX;
                _lastTransY = Content.TranslationY;

                if (Content.Scale > CarouselSwipeCutoff)
                {
                    if (Device.RuntimePlatform == "iOS")
                    {
                        // Unsubscribing first keeps the handler from being attached twice across
                        // repeated zooms.
                        _panGestureRecognizer.PanUpdated -= OnPanUpdated;
                        _panGestureRecognizer.PanUpdated += OnPanUpdated;
                        GestureRecognizers.Add(_panGestureRecognizer);
                    }
                    
                    MessagingCenter.Send(this, "disableSwipe");
                }
                else
                {
                    ResetViewAndReenableCarouselSwipe();
                }
            }
        }

        /// <summary>
        /// A double-tap resets the view at any zoom level.
        /// </summary>
        private void OnTapped(object sender, EventArgs e)
        {
            ResetViewAndReenableCarouselSwipe();
        }

        private void ResetViewAndReenableCarouselSwipe()
        {
            ResetView();
            if (Device.RuntimePlatform == "iOS")
            {
                // Removes the iOS pan recognizer that was added when zooming.
                _panGestureRecognizer.PanUpdated -= OnPanUpdated;
                GestureRecognizers.Remove(_panGestureRecognizer);
            }
            
            MessagingCenter.Send(this, "enableSwipe");
        }
    }
}
