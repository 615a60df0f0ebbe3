/*
 * Label subclass that only declares bindable settings for underlining and for small, medium and
 * large font sizes. No code in this class reads them, so setting one has no visible effect unless
 * something else uses it.
 */
using Xamarin.Forms;

namespace SyreRa.Components.Labels;

public class CustomLabel : Label
{
    /// <summary>
    /// Defaults to false, and the binding is two-way like the other three properties.
    /// </summary>
    public static readonly BindableProperty IsTextUnderlinedProperty =
        BindableProperty.Create(propertyName: nameof(IsTextUnderlined), typeof(bool), typeof(CustomLabel), false, BindingMode.TwoWay);

    /// <summary>
    /// The default of -1, shared by all three font sizes, is not a real font size, so a reader of
    /// these values can tell an unset size from a chosen one.
    /// </summary>
    public static readonly BindableProperty SmallFontSizeProperty =
        BindableProperty.Create(propertyName: nameof(SmallFontSize), typeof(int), typeof(CustomLabel), -1, BindingMode.TwoWay);

    public static readonly BindableProperty MediumFontSizeProperty =
        BindableProperty.Create(propertyName: nameof(MediumFontSize), typeof(int), typeof(CustomLabel), -1, BindingMode.TwoWay);

    public static readonly BindableProperty LargeFontSizeProperty =
        BindableProperty.Create(propertyName: nameof(LargeFontSize), typeof(int), typeof(CustomLabel), -1, BindingMode.TwoWay);

    /// <summary>
    /// These wrappers only forward to GetValue and SetValue; none of the properties has a change
    /// callback.
    /// </summary>
    public bool IsTextUnderlined
    {
        get => (bool)GetValue(IsTextUnderlinedProperty);
        set => SetValue(IsTextUnderlinedProperty, value);
    }

    public int SmallFontSize
    {
        get => (int)GetValue(SmallFontSizeProperty);
        set => SetValue(SmallFontSizeProperty, value);
    }

    public int MediumFontSize
    {
        get => (int)GetValue(MediumFontSizeProperty);
        set => SetValue(MediumFontSizeProperty, value);
    }

    public int LargeFontSize
    {
        get => (int)GetValue(LargeFontSizeProperty);
        set => SetValue(LargeFontSizeProperty, value);
    }
}
