// Stand-in for FFImageLoading.Svg.Forms.SvgCachedImage (a cached image view for SVG sources).
using FFImageLoading.Forms;

namespace FFImageLoading.Svg.Forms
{
    /// <summary>
    /// A cached image view whose sources are SVG drawings; it takes every setting of
    /// <see cref="CachedImage"/>.
    /// </summary>
    public class SvgCachedImage : CachedImage
    {
    }
}
