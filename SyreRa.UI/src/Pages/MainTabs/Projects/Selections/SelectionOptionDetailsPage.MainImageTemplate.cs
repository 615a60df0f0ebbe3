/*
 * Builds the selection option details page and a template for its main image. The constructor
 * resolves dependencies and starts the view model's refresh before the XAML is loaded. The
 * template creates an uncached image bound to the item's main image bytes through a converter. The
 * converter is looked up first in the resources of parent elements and then in application
 * resources.
 */
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Selections;
using SyreRa.UI.Interfaces;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Projects.Selections
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectionOptionDetailsPage : BaseAppPage<ISelectionOptionDetailsPageViewModel>
    {
        public SelectionOptionDetailsPage()
        {
            Startup.Resolver.Inject(this);

            // ViewModel is only usable after the injection above, and the refresh starts before
            // InitializeComponent creates the bindings.
            ViewModel.RefreshCommand.Execute(null);

            InitializeComponent();
        }

        private sealed partial class MainImageTemplate
        {
            internal object LoadDataTemplate()
            {
                // With no delay, no fade and CacheType.None, every new byte value is shown at once
                // and nothing is cached.
                var image = new CachedImage
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Aspect = Aspect.AspectFit,
                    LoadingDelay = 0,
                    FadeAnimationEnabled = false,
                    CacheType = CacheType.None,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                // The converter is looked up by key each time a template item is built.
                image.SetBinding(CachedImage.SourceProperty,
                    new Binding("MainImageWithBytes", converter: (IValueConverter)FindResource("BytesToImageSource")));

                return image;
            }

            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    // The first parent in enumeration order whose resources hold the key wins,
                    // before any application-level value.
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element
                            && element.Resources != null
                            && element.Resources.TryGetValue(key, out var value))
                        {
                            return value;
                        }
                    }
                }

                var appResources = Application.Current?.Resources;
                if (appResources != null && appResources.TryGetValue(key, out var appValue))
                {
                    return appValue;
                }

                // Returns null when neither the parents nor the application define the key.
                return null;
            }
        }
    }
}
