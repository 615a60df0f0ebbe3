/*
 * Builds in code the list cell for one person on the comment visibility page. The cell is 64 high
 * and holds a two-column grid: a 45×45 rounded avatar on the left and the bound FullName on the
 * right. The avatar stacks a centered text label and a cached, corner-rounded image in an
 * AbsoluteLayout; HasProfilePic decides which of the two shows, PhotoName feeds the image and
 * AvatarText feeds the label. Styles, colors and converters are read from the application
 * resources, so Application.Current must hold those keys before the template is loaded.
 */
using System;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.Visibility;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.Pages.MainTabs.Communications.Visibility
{
    public partial class CommentVisibilityPage : BaseAppPage<ICommentVisibilityPageViewModel>
    {
        private sealed partial class VisibilityCellTemplate
        {
            /// <summary>
            /// Builds a new view tree on every call and returns the ViewCell as object. Every
            /// binding path resolves against the binding context of the cell.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var placeholderTextLabel = new Label
                {
                    BackgroundColor = Color.Transparent,
                    StyleId = "PlaceholderTextLabel",
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    Style = GetResource<Style>("Typo35"),
                };
                // With PositionProportional, the position 0.5,0.5 centers the label in the avatar
                // box. The size of -1,-1 lets the label measure itself to its text.
                AbsoluteLayout.SetLayoutBounds(placeholderTextLabel, new Rectangle(0.5, 0.5, -1, -1));
                AbsoluteLayout.SetLayoutFlags(placeholderTextLabel, AbsoluteLayoutFlags.PositionProportional);
                // The label's visibility is HasProfilePic passed through an inverting converter,
                // so the initials text shows only when there is no picture.
                placeholderTextLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasProfilePic", converter: GetResource<IValueConverter>("BoolToInvertBool")));
                placeholderTextLabel.SetBinding(Label.TextProperty, new Binding("AvatarText"));

                // The image uses a memory-only cache, and DownsampleToViewSize is false, so images
                // are not reduced to the 45×45 view size.
                var mainImage = new FFImageLoading.Forms.CachedImage
                {
                    BackgroundColor = Color.Transparent,
                    StyleId = "MainImage",
                    Aspect = Aspect.AspectFill,
                    CacheType = FFImageLoading.Cache.CacheType.Memory,
                    DownsampleToViewSize = false,
                    LoadingDelay = 50,
                    TransformPlaceholders = true,
                    Transformations =
                    {
                        new FFImageLoading.Transformations.CornersTransformation()
                        {
                            // Rounds all four corners of the picture by 8, and
                            // TransformPlaceholders applies the same rounding to placeholders.
                            CornersTransformType = FFImageLoading.Transformations.CornerTransformType.AllRounded,
                            TopRightCornerSize = 8d,
                            TopLeftCornerSize = 8d,
                            BottomRightCornerSize = 8d,
                            BottomLeftCornerSize = 8d,
                        }
                    },
                };
                // With AbsoluteLayoutFlags.All, the bounds 0,0,1,1 make the image fill the whole
                // 45×45 layout. It is added after the label, so it draws on top of it.
                AbsoluteLayout.SetLayoutBounds(mainImage, new Rectangle(0f, 0f, 1f, 1f));
                AbsoluteLayout.SetLayoutFlags(mainImage, AbsoluteLayoutFlags.All);
                // The image takes its visibility from the same HasProfilePic flag through a
                // separate converter, so the image and the label take turns on one value.
                mainImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasProfilePic", converter: GetResource<IValueConverter>("NullableBoolToBool")));
                mainImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding("PhotoName"));

                var layoutContent = new AbsoluteLayout()
                {
                    HeightRequest = 45,
                    WidthRequest = 45,
                    MinimumHeightRequest = 45,
                    MinimumWidthRequest = 45,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        placeholderTextLabel,
                        mainImage,
                    },
                };

                // The Gray25 background stays visible behind the initials when no picture is
                // shown. The vertical margins of 9 and 7 plus the height of 45 come to 61, which
                // fits inside the 64-high cell.
                var mainAvatarContainer = new Frame
                {
                    CornerRadius = 4f,
                    HasShadow = false,
                    HeightRequest = 45,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    WidthRequest = 45,
                    MinimumHeightRequest = 45,
                    MinimumWidthRequest = 45,
                    BackgroundColor = GetResource<Color>("Gray25"),
                    Padding = new Thickness(0),
                    Margin = new Thickness(19, 9, 0, 7),
                    Content = layoutContent,
                };
                Grid.SetColumn(mainAvatarContainer, 0);

                var textContainer = new Label()
                {
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(16, 0, 0, 0),
                    Style = GetResource<Style>("Typo08"),
                };
                Grid.SetColumn(textContainer, 1);
                textContainer.SetBinding(Label.TextProperty, new Binding("FullName"));

                // The Auto column takes the avatar's width, 45 plus its 19 left margin, and the
                // Star column gives the rest of the row to the name.
                var layoutContainer = new Grid()
                {
                    BackgroundColor = GetResource<Color>("Color10"),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    },
                    Children =
                    {
                        mainAvatarContainer,
                        textContainer,
                    },
                };

                var resultDataTemplate = new ViewCell()
                {
                    Height = 64,
                    View = layoutContainer,
                };

                // Registering these names on the cell lets name lookups such as FindByName find
                // the label and the image, as a name scope built from XAML would.
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(resultDataTemplate, nameScope);
                nameScope.RegisterName("PlaceholderTextLabel", placeholderTextLabel);
                nameScope.RegisterName("MainImage", mainImage);

                return resultDataTemplate;
            }

            /// <summary>
            /// Casts the resource directly, so a missing key or a value of another type throws
            /// instead of returning a default.
            /// </summary>
            private static T GetResource<T>(string key)
            {
                return (T)Application.Current.Resources[key];
            }
        }
    }
}
