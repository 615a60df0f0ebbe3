/*
 * A XAML markup extension that turns its Key into text through TranslateHelper. It uses the
 * IDevice culture when the components container exists and the current thread culture otherwise. A
 * blank key gives an empty string, and the casing flags pass through unchanged.
 */
using System;
using System.Globalization;

using Autofac;

using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Resources;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.MarkupExtensions
{
    /// <summary>
    /// Lets XAML supply the key as the extension's content without naming Key.
    /// </summary>
    [ContentProperty(nameof(Key))]
    public class TranslateExtension : IMarkupExtension
    {
        public static CultureInfo CurrentCulture => ComponentsInitializer.Container == null
            ? CultureInfo.CurrentCulture
            : ComponentsInitializer.Container.Resolve<IDevice>().GetCurrentCulture();

        public string Key { get; set; }

        public bool AllCaps { get; set; }

        public bool AllLower { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Key.IsBlank())
                return string.Empty;

            return GetValue(Key, AllCaps, AllLower);
        }

        public static string GetValue(string key, bool allCaps = false, bool allLower = false) => TranslateHelper.GetValue(CurrentCulture, key, allCaps, allLower);
    }
}
