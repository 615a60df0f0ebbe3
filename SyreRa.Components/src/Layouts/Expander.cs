/*
 * ContentView laid out as a two-row Grid: an auto-height header row above a star-height content
 * row. The content row stays hidden until IsExpanded is true. Header and InnerContent each replace
 * the single child of their container through change callbacks. HeaderContentSpacing sets the
 * grid's row spacing. No code here toggles IsExpanded on a tap, so it changes only when set or
 * bound.
 */
using Xamarin.Forms;

namespace SyreRa.Components.Layouts;

public class Expander : ContentView
{
    public Grid ContentGrid { get; set; }
    public Grid HeaderContainer { get; set; }
    public Grid InnerContentContainer { get; set; }

    public Expander()
    {
        ContentGrid = new Grid()
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };

        // The auto row sizes to the header; the star row below takes the remaining height.
        ContentGrid.RowDefinitions.Add(new RowDefinition()
        {
            Height = new GridLength(1, GridUnitType.Auto)
        });

        ContentGrid.RowDefinitions.Add(new RowDefinition()
        {
            Height = new GridLength(1, GridUnitType.Star)
        });

        HeaderContainer = new Grid();
        // Starts hidden, matching IsExpanded's null default, which reads as false.
        InnerContentContainer = new Grid() { IsVisible = false };

        Grid.SetRow(HeaderContainer, 0);
        ContentGrid.Children.Add(HeaderContainer);

        Grid.SetRow(InnerContentContainer, 1);
        ContentGrid.Children.Add(InnerContentContainer);

        Content = ContentGrid;
    }

    public static readonly BindableProperty HeaderContentSpacingProperty =
        BindableProperty.Create(nameof(HeaderContentSpacing), typeof(int), typeof(Expander), 0, BindingMode.TwoWay, null, OnHeaderContentSpacingChanged);

    private static void OnHeaderContentSpacingChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var ctrl = (Expander)bindable;
        // The row spacing is the gap between header and content; it only matters once the content
        // row is visible.
        ctrl.ContentGrid.RowSpacing = (int)newValue;
    }

    public int HeaderContentSpacing
    {
        get => (int)GetValue(HeaderContentSpacingProperty);
        set => SetValue(HeaderContentSpacingProperty, value);
    }

    public bool IsExpanded
    {
        // The stored value is a nullable bool with a null default, and the getter reads null as
        // false.
        get => (bool?)GetValue(IsExpandedProperty) ?? false;
        set => SetValue(IsExpandedProperty, value);
    }

    public static readonly BindableProperty IsExpandedProperty =
        BindableProperty.Create(nameof(IsExpanded), typeof(bool?), typeof(Expander), null, BindingMode.TwoWay, null,
            OnIsExpandedChanged);

    private static void OnIsExpandedChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var ctrl = (Expander)bindable;
        // Null collapses the content, the same as false.
        ctrl.InnerContentContainer.IsVisible = (bool?)newValue ?? false;
    }

    public View Header
    {
        get => (View)GetValue(HeaderProperty);
        set => SetValue(HeaderProperty, value);
    }

    public static readonly BindableProperty HeaderProperty =
        BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander), null, BindingMode.TwoWay, null,
            OnHeaderChanged);

    private static void OnHeaderChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var ctrl = (Expander)bindable;
        // Clearing first keeps at most one header in the container, and a null value simply
        // removes the current one.
        ctrl.HeaderContainer.Children.Clear();
        if (newValue != null)
            ctrl.HeaderContainer.Children.Add((View)newValue);
    }

    public View InnerContent
    {
        get => (View)GetValue(InnerContentProperty);
        set => SetValue(InnerContentProperty, value);
    }

    public static readonly BindableProperty InnerContentProperty =
        BindableProperty.Create(nameof(InnerContent), typeof(View), typeof(Expander), null, BindingMode.TwoWay, null,
            OnInnerContentChanged);

    private static void OnInnerContentChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var ctrl = (Expander)bindable;
        // Works the same way as the header: at most one child, and null empties the content area.
        ctrl.InnerContentContainer.Children.Clear();
        if (newValue != null)
            ctrl.InnerContentContainer.Children.Add((View)newValue);
    }
}
