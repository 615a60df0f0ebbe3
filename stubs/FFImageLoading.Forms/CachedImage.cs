// Stand-in for FFImageLoading.Forms.CachedImage (an image view with caching settings).
using System;
using System.Collections.Generic;
using FFImageLoading.Cache;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>
    /// An image view that also carries the cache, downsampling and transformation settings its
    /// image is loaded with. Its source is shown as a plain Xamarin.Forms image.
    /// </summary>
    public class CachedImage : Image
    {
        #region Bindable Properties

        /// <summary>
        /// The image's <see cref="Image.SourceProperty"/>, named here so that XAML text for
        /// <see cref="Source"/> goes through this library's <see cref="ImageSourceConverter"/>.
        /// </summary>
        public static new readonly BindableProperty SourceProperty = Image.SourceProperty;

        /// <summary>
        /// Backs <see cref="CacheType"/>.
        /// </summary>
        public static readonly BindableProperty CacheTypeProperty =
            BindableProperty.Create(nameof(CacheType), typeof(CacheType?), typeof(CachedImage));

        /// <summary>
        /// Backs <see cref="CacheDuration"/>.
        /// </summary>
        public static readonly BindableProperty CacheDurationProperty =
            BindableProperty.Create(nameof(CacheDuration), typeof(TimeSpan?), typeof(CachedImage));

        /// <summary>
        /// Backs <see cref="DownsampleToViewSize"/>.
        /// </summary>
        public static readonly BindableProperty DownsampleToViewSizeProperty =
            BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);

        /// <summary>
        /// Backs <see cref="LoadingDelay"/>.
        /// </summary>
        public static readonly BindableProperty LoadingDelayProperty =
            BindableProperty.Create(nameof(LoadingDelay), typeof(int), typeof(CachedImage), 0);

        /// <summary>
        /// Backs <see cref="TransformPlaceholders"/>.
        /// </summary>
        public static readonly BindableProperty TransformPlaceholdersProperty =
            BindableProperty.Create(nameof(TransformPlaceholders), typeof(bool), typeof(CachedImage), false);

        /// <summary>
        /// Backs <see cref="MaxWidthHeight"/>.
        /// </summary>
        public static readonly BindableProperty MaxWidthHeightProperty =
            BindableProperty.Create(nameof(MaxWidthHeight), typeof(int), typeof(CachedImage), 0);

        /// <summary>
        /// Backs <see cref="TransparencyEnabled"/>.
        /// </summary>
        public static readonly BindableProperty TransparencyEnabledProperty =
            BindableProperty.Create(nameof(TransparencyEnabled), typeof(bool), typeof(CachedImage), true);

        /// <summary>
        /// Backs <see cref="Transformations"/>.
        /// </summary>
        public static readonly BindableProperty TransformationsProperty =
            BindableProperty.Create(nameof(Transformations), typeof(List<ITransformation>), typeof(CachedImage),
                defaultValueCreator: bindable => new List<ITransformation>());

        #endregion

        #region Properties

        /// <summary>
        /// The image shown; XAML text "resource://Name" names an embedded resource.
        /// </summary>
        [TypeConverter(typeof(ImageSourceConverter))]
        public new ImageSource Source
        {
            get => base.Source;
            set => base.Source = value;
        }

        /// <summary>
        /// Cache the image is kept in; null keeps it in memory and on disk.
        /// </summary>
        public CacheType? CacheType
        {
            get => (CacheType?)GetValue(CacheTypeProperty);
            set => SetValue(CacheTypeProperty, value);
        }

        /// <summary>
        /// How long the image stays cached; null uses the service's default.
        /// </summary>
        public TimeSpan? CacheDuration
        {
            get => (TimeSpan?)GetValue(CacheDurationProperty);
            set => SetValue(CacheDurationProperty, value);
        }

        /// <summary>
        /// True to decode the image at the size of the view rather than its own size.
        /// </summary>
        public bool DownsampleToViewSize
        {
            get => (bool)GetValue(DownsampleToViewSizeProperty);
            set => SetValue(DownsampleToViewSizeProperty, value);
        }

        /// <summary>
        /// Milliseconds to wait before loading starts.
        /// </summary>
        public int LoadingDelay
        {
            get => (int)GetValue(LoadingDelayProperty);
            set => SetValue(LoadingDelayProperty, value);
        }

        /// <summary>
        /// True to apply the transformations to placeholders as well.
        /// </summary>
        public bool TransformPlaceholders
        {
            get => (bool)GetValue(TransformPlaceholdersProperty);
            set => SetValue(TransformPlaceholdersProperty, value);
        }

        /// <summary>
        /// Largest width or height the image is decoded at; 0 for no limit.
        /// </summary>
        public int MaxWidthHeight
        {
            get => (int)GetValue(MaxWidthHeightProperty);
            set => SetValue(MaxWidthHeightProperty, value);
        }

        /// <summary>
        /// False to decode the image without its transparency channel.
        /// </summary>
        public bool TransparencyEnabled
        {
            get => (bool)GetValue(TransparencyEnabledProperty);
            set => SetValue(TransparencyEnabledProperty, value);
        }

        /// <summary>
        /// Transformations applied to the image, in order.
        /// </summary>
        public List<ITransformation> Transformations
        {
            get => (List<ITransformation>)GetValue(TransformationsProperty);
            set => SetValue(TransformationsProperty, value);
        }

        #endregion
    }
}
