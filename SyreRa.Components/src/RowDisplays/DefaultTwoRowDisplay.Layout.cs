/*
 * Builds a list row in code: a 45-unit image slot, a column of up to three text lines, and a
 * decoration area with indicators, text and a chevron image. Every binding names this control as
 * Source, never the BindingContext. In the image slot, later layers draw over earlier ones.
 */
using System;
using Xamarin.Forms;

namespace SyreRa.Components.RowDisplays
{
	public partial class DefaultTwoRowDisplay : ContentView
	{
		// The named elements of the row, as a XAML file's x:Name entries would declare them;
		// InitializeComponent below creates each one.
		private DefaultTwoRowDisplay TwoRowDisplay;
		private StackLayout CellLayout;
		private Grid CellGrid;
		private Label PlaceholderTextLabel;
		private FFImageLoading.Svg.Forms.SvgCachedImage IconImage;
		private FFImageLoading.Svg.Forms.SvgCachedImage MainImageWithBytes;
		private FFImageLoading.Svg.Forms.SvgCachedImage MainImage;
		private FFImageLoading.Svg.Forms.SvgCachedImage OverlayImage;
		private StackLayout LabelsLayout;
		private Label PrimaryTextLabel;
		private Label SecondaryTextLabel;
		private Label TertiaryTextLabel;
		private StackLayout DecorationLayout;
		private Grid DecorationGrid;
		private Label DecorationTextLabel;
		private FFImageLoading.Svg.Forms.SvgCachedImage RightImage;

		/// <summary>
		/// Builds the row in code; resource keys must exist in Application resources.
		/// </summary>
		private void InitializeComponent()
		{
            TwoRowDisplay = this;
            CellLayout = new StackLayout();
            CellGrid = new Grid();
            PlaceholderTextLabel = new Label();
            IconImage = new FFImageLoading.Svg.Forms.SvgCachedImage();
            MainImageWithBytes = new FFImageLoading.Svg.Forms.SvgCachedImage();
            MainImage = new FFImageLoading.Svg.Forms.SvgCachedImage();
            OverlayImage = new FFImageLoading.Svg.Forms.SvgCachedImage();
            LabelsLayout = new StackLayout();
            PrimaryTextLabel = new Label();
            SecondaryTextLabel = new Label();
            TertiaryTextLabel = new Label();
            DecorationLayout = new StackLayout();
            DecorationGrid = new Grid();
            DecorationTextLabel = new Label();
            RightImage = new FFImageLoading.Svg.Forms.SvgCachedImage();
            BackgroundColor = (Color)Application.Current.Resources["Color10"];
            CellLayout.Margin = new Thickness(4, 0, 8, 0);
            CellLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            CellLayout.Padding = 10;
            CellLayout.Orientation = StackOrientation.Horizontal;
            CellLayout.MinimumHeightRequest = 69;
            CellLayout.Spacing = 0;
            CellLayout.VerticalOptions = LayoutOptions.StartAndExpand;
            CellGrid.SetBinding(BackgroundColorProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.CellGridBackgroundColor) });
            CellGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
            CellGrid.VerticalOptions = LayoutOptions.FillAndExpand;
            CellGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
            CellGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
            CellGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
            var placeholderContentView = new Frame
            {
                CornerRadius = 4,
                HasShadow = false,
                HeightRequest = 45,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 10, 0),
                BorderColor = Color.Transparent,
                IsClippedToBounds = true,
                MinimumHeightRequest = 45,
                MinimumWidthRequest = 45,
                Padding = 0,
                VerticalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 45
            };
            placeholderContentView.SetBinding(BackgroundColorProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.PlaceholderBackgroundColor) });
            placeholderContentView.SetBinding(IsVisibleProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.ShowImageGrid) });
            var imageLayout = new AbsoluteLayout();
            imageLayout.HeightRequest = 45;
            imageLayout.WidthRequest = 45;
            AbsoluteLayout.SetLayoutBounds(PlaceholderTextLabel, new Rectangle(0.5, 0.5, -1, -1));
            AbsoluteLayout.SetLayoutFlags(PlaceholderTextLabel, AbsoluteLayoutFlags.PositionProportional);
            PlaceholderTextLabel.BackgroundColor = Color.Transparent;
            PlaceholderTextLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.PlaceholderText), Converter = (IValueConverter)Application.Current.Resources["StringHasValueToTrue"] });
            PlaceholderTextLabel.Style = (Style)Application.Current.Resources["Typo35"];
            PlaceholderTextLabel.SetBinding(Label.TextProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.PlaceholderText) });
            PlaceholderTextLabel.VerticalOptions = LayoutOptions.Center;
            PlaceholderTextLabel.VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");
            imageLayout.Children.Add(PlaceholderTextLabel);
            AbsoluteLayout.SetLayoutBounds(IconImage, new Rectangle(0.5, 0.5, 0.66, 0.66));
            AbsoluteLayout.SetLayoutFlags(IconImage, AbsoluteLayoutFlags.All);
            IconImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.IconImageSource) });
            IconImage.BackgroundColor = Color.Transparent;
            IconImage.CacheType = FFImageLoading.Cache.CacheType.Disk;
            IconImage.IsVisible = (bool)new VisualElement.VisibilityConverter().ConvertFromInvariantString("true");
            imageLayout.Children.Add(IconImage);
            AbsoluteLayout.SetLayoutBounds(MainImageWithBytes, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(MainImageWithBytes, AbsoluteLayoutFlags.All);
            MainImageWithBytes.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.MainImageSourceWithBytes), Converter = (IValueConverter)Application.Current.Resources["BytesToImageSource"] });
            MainImageWithBytes.BackgroundColor = Color.Transparent;
            MainImageWithBytes.Aspect = Aspect.AspectFill;
            MainImageWithBytes.CacheType = FFImageLoading.Cache.CacheType.Disk;
            MainImageWithBytes.DownsampleToViewSize = false;
            MainImageWithBytes.TransformPlaceholders = true;
            MainImageWithBytes.Transformations.Add(new FFImageLoading.Transformations.CornersTransformation
            {
                CornersTransformType = FFImageLoading.Transformations.CornerTransformType.AllRounded,
                TopRightCornerSize = 8,
                TopLeftCornerSize = 8,
                BottomRightCornerSize = 8,
                BottomLeftCornerSize = 8
            });
            imageLayout.Children.Add(MainImageWithBytes);
            AbsoluteLayout.SetLayoutBounds(MainImage, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(MainImage, AbsoluteLayoutFlags.All);
            MainImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.MainImageSource) });
            MainImage.BackgroundColor = Color.Transparent;
            MainImage.Aspect = Aspect.AspectFill;
            MainImage.CacheType = FFImageLoading.Cache.CacheType.Disk;
            MainImage.DownsampleToViewSize = false;
            MainImage.TransformPlaceholders = true;
            MainImage.Transformations.Add(new FFImageLoading.Transformations.CornersTransformation
            {
                CornersTransformType = FFImageLoading.Transformations.CornerTransformType.AllRounded,
                TopRightCornerSize = 8,
                TopLeftCornerSize = 8,
                BottomRightCornerSize = 8,
                BottomLeftCornerSize = 8
            });
            imageLayout.Children.Add(MainImage);
            AbsoluteLayout.SetLayoutBounds(OverlayImage, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(OverlayImage, AbsoluteLayoutFlags.All);
            OverlayImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.OverlayImageSource) });
            OverlayImage.BackgroundColor = Color.Transparent;
            OverlayImage.Aspect = Aspect.AspectFill;
            OverlayImage.CacheType = FFImageLoading.Cache.CacheType.Memory;
            OverlayImage.DownsampleToViewSize = false;
            OverlayImage.TransformPlaceholders = true;
            imageLayout.Children.Add(OverlayImage);
            placeholderContentView.Content = imageLayout;
            CellGrid.Children.Add(placeholderContentView);
            Grid.SetColumn(LabelsLayout, 1);
            LabelsLayout.Orientation = StackOrientation.Vertical;
            LabelsLayout.MinimumHeightRequest = 65;
            LabelsLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            LabelsLayout.Spacing = 1;
            LabelsLayout.SetBinding(View.VerticalOptionsProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.LabelVerticalOptions) });
            PrimaryTextLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            PrimaryTextLabel.SetBinding(VisualElement.StyleProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.PrimaryTextStyle) });
            PrimaryTextLabel.SetBinding(Label.TextProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.PrimaryText) });
            PrimaryTextLabel.VerticalOptions = LayoutOptions.StartAndExpand;
            PrimaryTextLabel.Margin = new Thickness(0, 0, 1, 0);
            LabelsLayout.Children.Add(PrimaryTextLabel);
            SecondaryTextLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.SecondaryText), Converter = (IValueConverter)Application.Current.Resources["StringHasValueToTrue"] });
            SecondaryTextLabel.SetBinding(VisualElement.StyleProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.SecondaryTextStyle) });
            SecondaryTextLabel.SetBinding(Label.TextProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.SecondaryText) });
            SecondaryTextLabel.Margin = new Thickness(0, 0, 1, 0);
            LabelsLayout.Children.Add(SecondaryTextLabel);
            TertiaryTextLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.TertiaryText), Converter = (IValueConverter)Application.Current.Resources["StringHasValueToTrue"] });
            TertiaryTextLabel.Margin = new Thickness(0, 0, 1, 0);
            TertiaryTextLabel.Style = (Style)Application.Current.Resources["DefaultTertiaryTextStyle"];
            TertiaryTextLabel.SetBinding(Label.TextProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.TertiaryText) });
            LabelsLayout.Children.Add(TertiaryTextLabel);
            CellGrid.Children.Add(LabelsLayout);
            DecorationLayout.Margin = new Thickness(10, 0, 0, 0);
            DecorationLayout.HeightRequest = 21;
            DecorationLayout.Orientation = StackOrientation.Horizontal;
            DecorationLayout.SetBinding(View.VerticalOptionsProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.ChevronVerticalOptions) });
            Grid.SetColumn(DecorationLayout, 2);
            DecorationLayout.HorizontalOptions = LayoutOptions.EndAndExpand;
            DecorationGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.ShowDecorationGrid) });
            DecorationGrid.VerticalOptions = LayoutOptions.Center;
            DecorationGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
            Indicators.Indicators CellIndicators = new Indicators.Indicators();
            CellIndicators.SetValue(Grid.ColumnProperty, 0);
            CellIndicators.SetValue(Grid.RowProperty, 0);
            CellIndicators.SetBinding(Indicators.Indicators.RedItemCountProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.RedIndicatorCount) });
            CellIndicators.SetBinding(Indicators.Indicators.YellowItemCountProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.YellowIndicatorCount) });
            DecorationGrid.Children.Add(CellIndicators);
            DecorationTextLabel.SetValue(Grid.ColumnProperty, 0);
            DecorationTextLabel.SetValue(Grid.RowProperty, 0);
            DecorationTextLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            DecorationTextLabel.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End");
            DecorationTextLabel.LineBreakMode = LineBreakMode.TailTruncation;
            DecorationTextLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.ShowDecorationText) });
            DecorationTextLabel.SetBinding(VisualElement.StyleProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.DecorationTextStyle) });
            DecorationTextLabel.SetBinding(Label.TextProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.DecorationText) });
            DecorationTextLabel.VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center");
            DecorationGrid.Children.Add(DecorationTextLabel);
            DecorationLayout.Children.Add(DecorationGrid);
            RightImage.Margin = new Thickness(10, 0, 0, 0);
            RightImage.HeightRequest = 13;
            RightImage.HorizontalOptions = LayoutOptions.End;
            RightImage.SetBinding(VisualElement.IsVisibleProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.RightImageSource), Converter = (IValueConverter)Application.Current.Resources["StringHasValueToTrue"] });
            RightImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding { Source = TwoRowDisplay, Path = nameof(TwoRowDisplay.RightImageSource) });
            RightImage.WidthRequest = 8;
            RightImage.VerticalOptions = LayoutOptions.Center;
            DecorationLayout.Children.Add(RightImage);
            CellGrid.Children.Add(DecorationLayout);
            CellLayout.Children.Add(CellGrid);
            Content = CellLayout;
        }
	}
}
