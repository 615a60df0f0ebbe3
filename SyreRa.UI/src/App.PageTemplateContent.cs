using SyreRa.UI.ContentViews;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;

namespace SyreRa.UI {
    
    
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("App.xaml")]
    public partial class App : global::Xamarin.Forms.Application {

        private sealed partial class PageTemplateContent {
            
            internal object LoadDataTemplate() {
                var resources = Application.Current.Resources;

                var rootGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                var banner = new StackLayout
                {
                    HeightRequest = 40D,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Grid.SetRow(banner, 0);
                banner.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("ShouldShowBanner"));
                banner.SetBinding(VisualElement.BackgroundColorProperty, new TemplateBinding("BannerBackgroundColor"));
                banner.SetBinding(VisualElement.InputTransparentProperty, new TemplateBinding("IsTapToRetryDisabled"));
                var retryTap = new TapGestureRecognizer();
                retryTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("RetryCommand"));
                banner.GestureRecognizers.Add(retryTap);

                var bannerContent = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 4D,
                    Margin = new Thickness(10D, 0D, 10D, 0D),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var bannerIcon = new SvgCachedImage
                {
                    WidthRequest = 20D,
                    HeightRequest = 20D,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                bannerIcon.SetBinding(SvgCachedImage.ReplaceStringMapProperty, new TemplateBinding("BannerTintColor"));
                bannerIcon.SetValue(CachedImage.SourceProperty, new global::FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://SyreRa.UI.Resources.IconExclamationCircle.svg"));
                bannerContent.Children.Add(bannerIcon);

                var bannerLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    LineBreakMode = LineBreakMode.WordWrap,
                    Style = (Style)resources["Typo22"],
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                bannerLabel.SetBinding(Label.TextProperty, new TemplateBinding("BannerMessage"));
                bannerLabel.SetBinding(Label.TextColorProperty, new TemplateBinding("BannerTextColor"));
                bannerContent.Children.Add(bannerLabel);

                banner.Children.Add(bannerContent);
                rootGrid.Children.Add(banner);

                var contentPresenter = new ContentPresenter();
                Grid.SetColumn(contentPresenter, 0);
                Grid.SetRow(contentPresenter, 1);
                Grid.SetRowSpan(contentPresenter, 2);
                contentPresenter.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("LoadCompleted"));
                rootGrid.Children.Add(contentPresenter);

                var busyGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = (Color)resources["Color07"]
                };
                Grid.SetColumn(busyGrid, 0);
                Grid.SetRow(busyGrid, 1);
                Grid.SetRowSpan(busyGrid, 2);
                busyGrid.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("IsBusy"));

                var activityIndicator = new ActivityIndicator
                {
                    AutomationId = "activityIndicator",
                    IsRunning = true,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    IsVisible = true,
                    Color = (Color)resources["Color03"],
                    HeightRequest = 60D,
                    WidthRequest = 60D
                };
                busyGrid.Children.Add(activityIndicator);
                rootGrid.Children.Add(busyGrid);

                var errorGrid = new Grid
                {
                    BackgroundColor = (Color)resources["PrimaryWhite"],
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetColumn(errorGrid, 0);
                Grid.SetRow(errorGrid, 1);
                Grid.SetRowSpan(errorGrid, 2);
                errorGrid.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("ShowErrorScreen"));

                var errorStateView = new DefaultErrorStateView
                {
                    AutomationId = "errorStateView"
                };
                errorStateView.SetBinding(DefaultErrorStateView.RetryCommandProperty, new TemplateBinding("RetryCommand"));
                errorStateView.SetBinding(DefaultErrorStateView.SubtitleErrorTextProperty, new TemplateBinding("ErrorText"));
                errorGrid.Children.Add(errorStateView);
                rootGrid.Children.Add(errorGrid);

                var offlineAlertView = new OfflineAlertView();
                Grid.SetRow(offlineAlertView, 0);
                Grid.SetRowSpan(offlineAlertView, 3);
                offlineAlertView.SetBinding(OfflineAlertView.IconSourceProperty, new TemplateBinding("OfflineAlertViewIconSource"));
                offlineAlertView.SetBinding(OfflineAlertView.DescriptionTextProperty, new TemplateBinding("OfflineAlertViewDescription"));
                offlineAlertView.SetBinding(OfflineAlertView.HeaderTextProperty, new TemplateBinding("OfflineAlertViewHeader"));
                offlineAlertView.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("ShowOfflineNotSupportedScreen"));
                rootGrid.Children.Add(offlineAlertView);

                return rootGrid;
            }
        }
    }
}
