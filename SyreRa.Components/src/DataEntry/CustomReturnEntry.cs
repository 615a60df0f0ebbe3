/*
 * Extends the Xamarin.Forms Entry with three bindable properties (return key type, underline color
 * and a padding flag) and its own Completed event. Within this class, that event is raised only
 * when outside code calls InvokeCompleted.
 */
using System;
using SyreRa.Components.Enums;
using Xamarin.Forms;

namespace SyreRa.Components.DataEntry
{
    public class CustomReturnEntry : Entry
    {
        public const string ReturnKeyPropertyName = "ReturnKeyType";

        public event EventHandler Completed;

        /// <summary>
        /// Registered under ReturnKeyPropertyName. It defaults to Done and binds two-way.
        /// </summary>
        public static readonly BindableProperty ReturnKeyTypeProperty = BindableProperty.Create(ReturnKeyPropertyName, typeof(CustomReturnKeyType), typeof(CustomReturnEntry), defaultValue: CustomReturnKeyType.Done, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The default color is looked up in Application.Current.Resources under "PrimaryWhite"
        /// when the static fields initialize, so the application and that resource must exist
        /// before the class is first touched.
        /// </summary>
        public static readonly BindableProperty UnderlineColorProperty = BindableProperty.Create(
            nameof(UnderlineColor),
            typeof(Color),
            typeof(CustomReturnEntry), (Color)Application.Current.Resources["PrimaryWhite"], BindingMode.OneWay);

        public static readonly BindableProperty NeedToAdjustPaddingProperty = BindableProperty.Create(nameof(NeedToAdjustPadding), typeof(bool), typeof(CustomReturnEntry), false, BindingMode.OneWay);

        public Color UnderlineColor
        {
            get => (Color)GetValue(UnderlineColorProperty);
            set => SetValue(UnderlineColorProperty, value);
        }

        public bool NeedToAdjustPadding
        {
            get => (bool)GetValue(NeedToAdjustPaddingProperty);
            set => SetValue(NeedToAdjustPaddingProperty, value);
        }

        public CustomReturnKeyType ReturnKeyType
        {
            get => (CustomReturnKeyType)GetValue(ReturnKeyTypeProperty);
            set => SetValue(ReturnKeyTypeProperty, value);
        }

        #region Methods

        /// <summary>
        /// Handlers receive null instead of an EventArgs instance.
        /// </summary>
        public void InvokeCompleted()
        {
            Completed?.Invoke(this, null);
        }

        #endregion
    }
}
