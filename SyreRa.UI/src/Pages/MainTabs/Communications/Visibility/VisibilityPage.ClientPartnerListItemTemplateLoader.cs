using FFImageLoading.Forms;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.Visibility;
using Xamarin.Forms;

namespace SyreRa.UI.Pages.MainTabs.Communications.Visibility
{
    public partial class VisibilityPage : BaseAppPage<IVisibilityPageViewModel>
    {
        /// <summary>
        /// Builds the row of one client or partner in the visibility lists: the avatar (photo, or
        /// initials while there is none) beside the full name.
        /// </summary>
        private sealed class ClientPartnerListItemTemplateLoader
        {
            /// <summary>
            /// The template, the page's resources and the page, searched in that order for
            /// resources.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// The page the rows belong to.
            /// </summary>
            internal VisibilityPage root;

            /// <summary>
            /// Creates one row as a ViewCell, the form ItemsStack takes.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var initialsLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                initialsLabel.SetBinding(Label.TextProperty, new Binding("AvatarText"));

                var photo = new CachedImage
                {
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 45,
                    WidthRequest = 45
                };
                photo.SetBinding(CachedImage.SourceProperty, new Binding("PhotoName"));

                var avatar = new Grid
                {
                    HeightRequest = 45,
                    WidthRequest = 45,
                    Margin = new Thickness(19, 9, 0, 7),
                    BackgroundColor = (Color)FindResource("Gray25"),
                    Children = { initialsLabel, photo }
                };

                var nameLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(16, 0, 0, 0)
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("FullName"));

                var row = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = (Color)FindResource("Color10"),
                    Children = { avatar, nameLabel }
                };

                return new ViewCell
                {
                    Height = 64,
                    View = row
                };
            }

            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is ResourceDictionary dictionary && dictionary.TryGetValue(key, out var value))
                            return value;
                    }
                }

                if (root?.Resources != null && root.Resources.TryGetValue(key, out var rootValue))
                    return rootValue;

                return Application.Current.Resources[key];
            }
        }
    }
}
