/*
 * Builds the row template for the projects list. Each row is a ViewCell holding a two-row,
 * four-column grid with a rounded project icon, a name, an address line and overdue and approval
 * counts. The factory lambda runs once for each cell that is created, so every row gets its own
 * controls, bound to ProjectName, AddressLine1, ImageUrl, TotalOverdueCount and
 * TotalApprovalsCount on the item. Styles, colors and converters are looked up through
 * FindTemplateResource while each cell is built, so those keys must already exist in the page or
 * application resources by then.
 */
using Xamarin.Forms;
using FFImageLoading.Cache;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;

namespace SyreRa.UI.Pages.MainTabs.Projects
{
	public sealed partial class ProjectsPage
	{
        private DataTemplate LoadDataTemplate() => new DataTemplate(() =>
        {
            var grid = new Grid
            {
                Padding = new Thickness(10),
                RowSpacing = 0,
				ColumnSpacing = 8,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,

                RowDefinitions =
                {
                    new RowDefinition{Height = new GridLength(1, GridUnitType.Star)},
                    new RowDefinition{Height = new GridLength(1, GridUnitType.Star)}
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                }
            };

			var iconFrame = new Frame
			{
				HeightRequest = 44, WidthRequest = 44, HorizontalOptions = LayoutOptions.Center, IsClippedToBounds = true,
				BackgroundColor = (Color)FindTemplateResource("Color26"), BorderColor = Color.Transparent, CornerRadius = 4,
				HasShadow = false, IsVisible = true, Margin = 0, Padding = 0, VerticalOptions = LayoutOptions.CenterAndExpand
			};
			// The icon spans both rows so it stays centered beside the name and address lines.
			Grid.SetRowSpan(iconFrame, 2);

			var iconLayout = new AbsoluteLayout
			{
				HeightRequest = 44, WidthRequest = 44, HorizontalOptions = LayoutOptions.FillAndExpand,
				MinimumHeightRequest = 44, MinimumWidthRequest = 44, VerticalOptions = LayoutOptions.FillAndExpand
			};

			var placeholderImage = new CachedImage
			{
				BackgroundColor = Color.Transparent, LoadingDelay = 50,
				Source = ImageSource.FromFile("icon_project.png")
			};
			// With all flags proportional, (0.5, 0.5, 0.66, 0.66) centers the placeholder at about
			// 29 of the 44 points, so it shows as a smaller glyph inside the box.
			AbsoluteLayout.SetLayoutBounds(placeholderImage, new Rectangle(0.5, 0.5, 0.66, 0.66));
			AbsoluteLayout.SetLayoutFlags(placeholderImage, AbsoluteLayoutFlags.All);
			iconLayout.Children.Add(placeholderImage);

			// This image is added after the placeholder, so it draws on top of it once the URL
			// loads. Its full (0, 0, 1, 1) bounds and AspectFill crop it to cover the whole
			// 44-point box.
			var projectImage = new CachedImage
			{
				Aspect = Aspect.AspectFill, BackgroundColor = Color.Transparent,
				CacheType = CacheType.Disk, DownsampleToViewSize = false, LoadingDelay = 50,
				TransformPlaceholders = true
			};
			AbsoluteLayout.SetLayoutBounds(projectImage, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(projectImage, AbsoluteLayoutFlags.All);
			projectImage.SetBinding(CachedImage.SourceProperty, "ImageUrl");
			// Rounds each corner by 8 on the loaded bitmap, and also on this image's placeholders
			// because TransformPlaceholders is set.
			projectImage.Transformations.Add(new CornersTransformation
			{
				BottomLeftCornerSize = 8, BottomRightCornerSize = 8, TopLeftCornerSize = 8,
				TopRightCornerSize = 8, CornersTransformType = CornerTransformType.AllRounded
			});
			iconLayout.Children.Add(projectImage);

			iconFrame.Content = iconLayout;
			grid.Children.Add(iconFrame);

			var primaryLabel = new Label
			{
				AutomationId = "PrimaryTextDisplay", Style = (Style)FindTemplateResource("DefaultRowTitleBoldStyle"),
				Margin = new Thickness(0, 0, 1, 0), LineBreakMode = LineBreakMode.TailTruncation,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};
			Grid.SetColumn(primaryLabel, 1);
			Grid.SetRow(primaryLabel, 0);
			// The name's row span and vertical alignment come from AddressLine1 through
			// converters, so its layout follows the address value rather than its own text.
			primaryLabel.SetBinding(Grid.RowSpanProperty, new Binding("AddressLine1", converter: (IValueConverter)FindTemplateResource("SecondaryTextToRowSpanConverter")));
			primaryLabel.SetBinding(Label.TextProperty, new Binding("ProjectName"));
			primaryLabel.SetBinding(View.VerticalOptionsProperty, new Binding("AddressLine1", converter: (IValueConverter)FindTemplateResource("SecondaryTextToPrimaryTextVerticalOptionsConverter")));
			grid.Children.Add(primaryLabel);

			var secondaryLabel = new Label
			{
				AutomationId = "SecondaryTextDisplay",
				Style = (Style)FindTemplateResource("DefaultRowSubtitleTextStyle"), Margin = new Thickness(0, 2, 1, 0),
				LineBreakMode = LineBreakMode.TailTruncation
			};
			Grid.SetColumn(secondaryLabel, 1);
			// The address runs under the indicator column too, while the name stays in column 1.
			Grid.SetColumnSpan(secondaryLabel, 2);
			Grid.SetRow(secondaryLabel, 1);
			secondaryLabel.SetBinding(Label.TextProperty, new Binding("AddressLine1"));
			grid.Children.Add(secondaryLabel);

			var indicators = new Components.Indicators.Indicators
			{
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetColumn(indicators, 2);
			Grid.SetRow(indicators, 0);
			// Red shows the overdue total and yellow the approvals total.
			indicators.SetBinding(Components.Indicators.Indicators.RedItemCountProperty, new Binding("TotalOverdueCount"));
			indicators.SetBinding(Components.Indicators.Indicators.YellowItemCountProperty, new Binding("TotalApprovalsCount"));
			grid.Children.Add(indicators);

			// A fixed height of 64 matches the 44-point icon plus 10 points of grid padding above
			// and below.
			return new ViewCell
			{
				Height = 64,
				View = grid
			};
		});

		/// <summary>
		/// Keys in the page's own resources take precedence. Otherwise the application dictionary's
		/// indexer is used, which throws KeyNotFoundException when neither dictionary has the key.
		/// </summary>
		private object FindTemplateResource(string key)
		{
			if (Resources.TryGetValue(key, out var value))
				return value;

			return Application.Current.Resources[key];
		}
    }
}
