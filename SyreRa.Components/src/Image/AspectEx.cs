namespace SyreRa.Components.Image
{
    /// <summary>
    /// Extended PreserveAspectRatio options.
    /// </summary>
    public enum AspectEx
    {
        /// <summary>
        /// AspectFit preserves the aspect ratio while keeping the image completely within the image boundaries.
        /// For example, a 2000x1000 pixel image will scale smaller proportionately until it) is 300x150 pixels so it entirely fits in the space.
        /// The remaining space on the top and bottom or left and right will be shaded with the background selection.
        /// </summary>
        AspectFit,
        /// <summary>
        /// AspectFill preserves the aspect ratio while expanding to fill the image space entirely.
        /// The image will be scaled larger than the space available.
        /// For example, a 2000x1000 pixel image will be scaled larger to be 1000x500 pixels and then the center 500x500 will be displayed.
        /// </summary>
        AspectFill,
        /// <summary>
        /// Aspect is stretched so both width and height fill the available space.
        /// This does not preserve the image's original aspect ratio.
        /// </summary>
        Fill,
        /// <summary>
        /// Aspect ration is preserved to fill available space.
        /// Image can still be cropped and affected by LoadingPlaceholder Aspect.
        /// </summary>
        Uniform,
        /// <summary>
        /// No aspect is applied at all.
        /// </summary>
        None,
        /// <summary>
        /// The image takes the full width it is given and the height that keeps its aspect ratio.
        /// </summary>
        FitWidth
    }
}
