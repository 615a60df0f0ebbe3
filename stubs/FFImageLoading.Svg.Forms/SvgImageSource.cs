// Stand-in for FFImageLoading.Svg.Forms.SvgImageSource (an SVG drawing read from an embedded resource).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FFImageLoading.Svg.Forms
{
    /// <summary>
    /// An image source whose stream is the SVG text of an embedded resource, with each key of
    /// <see cref="ReplaceStringMap"/> replaced by its value.
    /// </summary>
    public class SvgImageSource : StreamImageSource
    {
        #region Bindable Properties

        /// <summary>
        /// Backs <see cref="ResourcePath"/>.
        /// </summary>
        public static readonly BindableProperty ResourcePathProperty =
            BindableProperty.Create(nameof(ResourcePath), typeof(string), typeof(SvgImageSource));

        /// <summary>
        /// Backs <see cref="ReplaceStringMap"/>.
        /// </summary>
        public static readonly BindableProperty ReplaceStringMapProperty =
            BindableProperty.Create(nameof(ReplaceStringMap), typeof(Dictionary<string, string>), typeof(SvgImageSource));

        /// <summary>
        /// Backs <see cref="AutoRestart"/>.
        /// </summary>
        public static readonly BindableProperty AutoRestartProperty =
            BindableProperty.Create(nameof(AutoRestart), typeof(bool), typeof(SvgImageSource), false);

        /// <summary>
        /// Backs <see cref="WidthRequest"/>.
        /// </summary>
        public static readonly BindableProperty WidthRequestProperty =
            BindableProperty.Create(nameof(WidthRequest), typeof(int), typeof(SvgImageSource), 0);

        /// <summary>
        /// Backs <see cref="HeightRequest"/>.
        /// </summary>
        public static readonly BindableProperty HeightRequestProperty =
            BindableProperty.Create(nameof(HeightRequest), typeof(int), typeof(SvgImageSource), 0);

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a source whose stream reads the SVG named by <see cref="ResourcePath"/>.
        /// </summary>
        public SvgImageSource()
        {
            Stream = token => Task.FromResult(OpenSvg());
        }

        #endregion

        #region Properties

        /// <summary>
        /// Name of the embedded resource that holds the SVG text.
        /// </summary>
        public string ResourcePath
        {
            get => (string)GetValue(ResourcePathProperty);
            set => SetValue(ResourcePathProperty, value);
        }

        /// <summary>
        /// Text replacements applied to the SVG before it is drawn.
        /// </summary>
        public Dictionary<string, string> ReplaceStringMap
        {
            get => (Dictionary<string, string>)GetValue(ReplaceStringMapProperty);
            set => SetValue(ReplaceStringMapProperty, value);
        }

        /// <summary>
        /// True to restart an animated SVG when it ends.
        /// </summary>
        public bool AutoRestart
        {
            get => (bool)GetValue(AutoRestartProperty);
            set => SetValue(AutoRestartProperty, value);
        }

        /// <summary>
        /// Width the SVG is drawn at; 0 uses its own width.
        /// </summary>
        public int WidthRequest
        {
            get => (int)GetValue(WidthRequestProperty);
            set => SetValue(WidthRequestProperty, value);
        }

        /// <summary>
        /// Height the SVG is drawn at; 0 uses its own height.
        /// </summary>
        public int HeightRequest
        {
            get => (int)GetValue(HeightRequestProperty);
            set => SetValue(HeightRequestProperty, value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the SVG text from whichever loaded assembly holds the resource and applies the
        /// replacements; null when no assembly holds it.
        /// </summary>
        private Stream OpenSvg()
        {
            var name = ResourcePath;
            var assembly = AppDomain.CurrentDomain.GetAssemblies()
                .FirstOrDefault(a => !a.IsDynamic && a.GetManifestResourceNames().Contains(name));
            if (assembly == null)
            {
                return null;
            }

            string svg;
            using (var reader = new StreamReader(assembly.GetManifestResourceStream(name)))
            {
                svg = reader.ReadToEnd();
            }

            foreach (var pair in ReplaceStringMap ?? new Dictionary<string, string>())
            {
                svg = svg.Replace(pair.Key, pair.Value);
            }

            return new MemoryStream(Encoding.UTF8.GetBytes(svg));
        }

        #endregion
    }
}
