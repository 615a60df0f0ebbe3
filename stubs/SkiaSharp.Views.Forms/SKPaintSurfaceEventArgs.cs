// Stand-in for SkiaSharp.Views.Forms.SKPaintSurfaceEventArgs (the surface a canvas view is painted on).
using System;

namespace SkiaSharp.Views.Forms
{
    /// <summary>
    /// The surface to paint, and its size and format.
    /// </summary>
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// Creates the arguments for painting the given surface.
        /// </summary>
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The surface to paint on.
        /// </summary>
        public SKSurface Surface { get; }

        /// <summary>
        /// Size and pixel format of the surface.
        /// </summary>
        public SKImageInfo Info { get; }

        #endregion
    }
}
