/*
 * Cached image view that adds its own aspect setting, with extra sizing modes, on top of the base
 * Aspect. Setting TrueAspect copies the value to Aspect when Aspect has a member of the same name.
 * OnMeasure reshapes the image's natural size according to the chosen mode. Images are cached on
 * disk from construction onward.
 */
using System;
using Xamarin.Forms;

namespace SyreRa.Components.Image
{
    public class ImageEx : FFImageLoading.Forms.CachedImage
    {
        /// <summary>
        /// Defaults to AspectFit, and every change runs OnAspectExPropertyChanged to keep the base
        /// Aspect in step.
        /// </summary>
        public static readonly BindableProperty TrueAspectProperty =
            BindableProperty.Create(
                "TrueAspect",
                typeof(AspectEx),
                typeof(AspectEx),
                AspectEx.AspectFit,
                BindingMode.TwoWay,
                null,
                OnAspectExPropertyChanged);

        public AspectEx TrueAspect
        {
            get { return (AspectEx)GetValue(TrueAspectProperty); }
            set { SetValue(TrueAspectProperty, value); }
        }

        public ImageEx()
        {
            CacheType = FFImageLoading.Cache.CacheType.Disk;
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Measuring without constraints makes request hold the image's natural size, which
            // each mode below scales against.
            var request = base.OnMeasure(double.PositiveInfinity, double.PositiveInfinity);

            // Any exception in the switch leaves request at the natural size. Modes without a case
            // also keep the natural size.
            try
            {
                switch (TrueAspect)
                {
                    case AspectEx.Uniform:
                        // Uniform keeps the natural ratio. With both constraints finite it scales
                        // by the tighter side: a 400x200 image (ratio 2) in a 300x300 space (ratio
                        // 1) scales by 300/400 and measures 300x150.
                        var ratio = request.Request.Width / request.Request.Height;

                        // An infinite side is derived from the other side through the natural
                        // ratio; when both are infinite the natural size is kept.
                        if (double.IsInfinity(heightConstraint))
                        {
                            if (double.IsInfinity(widthConstraint))
                            {
                                widthConstraint = request.Request.Width;
                                heightConstraint = request.Request.Height;
                            }
                            else
                            {
                                heightConstraint = (widthConstraint * request.Request.Height) / request.Request.Width;
                            }
                        }
                        else if (double.IsInfinity(widthConstraint))
                        {
                            // Example: a 400x200 image given a height of 100 gets a width of 100 *
                            // 400 / 200 = 200.
                            widthConstraint = heightConstraint * request.Request.Width / request.Request.Height;
                        }
                        else
                        {
                            var local = widthConstraint / heightConstraint;

                            var scale = ratio >= local
                                ? widthConstraint / request.Request.Width
                                : heightConstraint / request.Request.Height;

                            widthConstraint = request.Request.Width * scale;
                            heightConstraint = request.Request.Height * scale;
                        }

                        request = new SizeRequest(new Size(widthConstraint, heightConstraint));
                        break;

                    // FitWidth takes the width given and the height of the natural ratio, so a
                    // 400x300 image given 200 across measures 200x150; with no width to fill it
                    // keeps its natural size.
                    case AspectEx.FitWidth:
                        // The check for a positive natural width keeps the ratio from dividing by
                        // zero.
                        if (!double.IsInfinity(widthConstraint) && request.Request.Width > 0)
                            request = new SizeRequest(new Size(widthConstraint, widthConstraint * request.Request.Height / request.Request.Width));
                        break;

                    case AspectEx.None:
                        // None reports half the natural size, so a 400x300 image measures 200x150.
                        request = new SizeRequest(new Size(request.Request.Width / 2, request.Request.Height / 2));
                        break;
                }
            }
            catch (Exception)
            {
            }

            return request;
        }

        private static void OnAspectExPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var aspectEx = (AspectEx)newValue;
            Aspect propValue;
            // The conversion matches by member name, so Uniform, FitWidth and None find no Aspect
            // member and leave Aspect as it was.
            if (Enum.TryParse(aspectEx.ToString(), out propValue))
            {
                ((ImageEx)bindable).Aspect = propValue;
            }
        }
    }
}
