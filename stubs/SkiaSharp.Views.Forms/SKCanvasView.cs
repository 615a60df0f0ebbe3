// Stand-in for SkiaSharp.Views.Forms.SKCanvasView (a view whose content is painted with SkiaSharp).
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    /// <summary>
    /// A view painted by its PaintSurface handlers onto a SkiaSharp raster surface of the view's
    /// size. The last painting is kept as <see cref="Snapshot"/>.
    /// </summary>
    public class SKCanvasView : View
    {
        #region Fields

        private bool _isPainting;

        #endregion

        #region Events

        /// <summary>
        /// Raised to paint the view.
        /// </summary>
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        #endregion

        #region Properties

        /// <summary>
        /// Image of the last painting; null before the view has been painted.
        /// </summary>
        public SKImage Snapshot { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Paints the view again at its current size. Nothing is painted while the view has no
        /// size, and a call made while painting is already covered by that painting.
        /// </summary>
        public void InvalidateSurface()
        {
            var width = (int)Math.Ceiling(Width);
            var height = (int)Math.Ceiling(Height);
            if (_isPainting || width <= 0 || height <= 0)
            {
                return;
            }

            _isPainting = true;
            try
            {
                var info = new SKImageInfo(width, height);
                using (var surface = SKSurface.Create(info))
                {
                    PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(surface, info));
                    Snapshot?.Dispose();
                    Snapshot = surface.Snapshot();
                }
            }
            finally
            {
                _isPainting = false;
            }
        }

        /// <inheritdoc />
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }

        #endregion
    }
}
