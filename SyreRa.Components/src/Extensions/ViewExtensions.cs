/*
 * Adds awaitable custom animations to views: an integer counter and a colour fade. Each one
 * interpolates over the animation's 0–1 progress and pushes every frame's value to a caller
 * callback. The public methods build the interpolation function and hand it to a private helper.
 * That helper runs View.Animate under a fixed handle name and completes a Task from the finished
 * callback's flag. The Cancel methods abort by that same handle name.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SyreRa.Components.Extensions
{
    public static class ViewExtensions
    {
        public static Task<bool> NumberTo(this View self, int fromNumber, int toNumber, Action<int> callback, uint length = 250, Easing easing = null)
        {
            // Example: from 0 to 100 at t = 0.255 gives 25.5, which the int cast truncates to 25,
            // so the end value appears only when t reaches 1.
            Func<double, int> transform = (t) => (int)(fromNumber + ((toNumber - fromNumber) * t));
            return NumberAnimation(self, "NumberTo", transform, callback, length, easing);
        }

        public static void CancelNumberTo(this View self)
        {
            // Uses the same handle name that NumberTo animates under, so only a NumberTo animation
            // is stopped.
            self.AbortAnimation("NumberTo");
        }

        static Task<bool> NumberAnimation(View frame, string name, Func<double, int> transform, Action<int> callback, uint length, Easing easing)
        {
            easing = easing ?? Easing.Linear;
            var taskCompletionSource = new TaskCompletionSource<bool>();
            // Frames come every 16 ms; the finished callback's bool, which is true when the
            // animation was cancelled, becomes the Task result.
            frame.Animate(name, transform, callback, 16, length, easing, (v, c) => taskCompletionSource.SetResult(c));
            return taskCompletionSource.Task;
        }

        public static Task<bool> ColorTo(this View self, Color fromColor, Color toColor, Action<Color> callback, uint length = 250, Easing easing = null)
        {
            // Each RGBA channel, in the 0–1 range, moves linearly; for example, halfway from black
            // to white gives R, G and B of 0.5 each.
            Func<double, Color> transform = (t) => Color.FromRgba(
                 fromColor.R + (t * (toColor.R - fromColor.R)),
                 fromColor.G + (t * (toColor.G - fromColor.G)),
                 fromColor.B + (t * (toColor.B - fromColor.B)),
                 fromColor.A + (t * (toColor.A - fromColor.A)));
            // A null easing falls back to Easing.Linear inside the helper.
            return ColorAnimation(self, "ColorTo", transform, callback, length, easing);
        }

        public static void CancelColorTo(this View self)
        {
            if (self.AnimationIsRunning("ColorTo"))
                self.AbortAnimation("ColorTo");
        }

        static Task<bool> ColorAnimation(View frame, string name, Func<double, Color> transform, Action<Color> callback, uint length, Easing easing)
        {
            easing = easing ?? Easing.Linear;
            var taskCompletionSource = new TaskCompletionSource<bool>();
            // Same pattern as NumberAnimation: a 16 ms frame rate, and the Task result is the
            // finished callback's cancelled flag.
            frame.Animate(name, transform, callback, 16, length, easing, (v, c) => taskCompletionSource.SetResult(c));
            return taskCompletionSource.Task;
        }
    }
}
