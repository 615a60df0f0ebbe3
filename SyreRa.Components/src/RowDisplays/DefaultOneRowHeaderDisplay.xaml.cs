/*
 * A header row view for Xamarin.Forms that shows a header label, a subtitle label and a tappable
 * image on the right, all configured through bindable properties. The change callbacks for header
 * text, subtitle, command, command parameter and image visibility copy each new value into the
 * named child controls HeaderTextLabel, SubTitleLabel and RightImage. The other bindable
 * properties have no callback, so nothing in this class pushes them to a child. Several write-only
 * properties set child attributes directly, with no stored value. Because the callbacks and
 * setters reach into child controls, InitializeComponent must run in the constructor before any of
 * them are used.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.RowDisplays
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DefaultOneRowHeaderDisplay : ContentView
    {
        /// <summary>
        /// Changes to this property are copied into HeaderTextLabel by OnHeaderTextChanged.
        /// </summary>
        public static readonly BindableProperty HeaderTextProperty =
            BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(DefaultOneRowHeaderDisplay), null, BindingMode.OneWay,
                                    propertyChanged: OnHeaderTextChanged);

        /// <summary>
        /// Has no change callback, so no code in this class copies it to a child control.
        /// </summary>
        public static readonly BindableProperty RightHeaderTextProperty =
            BindableProperty.Create(nameof(RightHeaderText), typeof(string), typeof(DefaultOneRowHeaderDisplay));

        /// <summary>
        /// Registered under the name SubTitleText, which is the wrapper property that reads and
        /// writes this field.
        /// </summary>
        public static readonly BindableProperty SubTitleProperty=
            BindableProperty.Create(nameof(SubTitleText), typeof(string), typeof(DefaultOneRowHeaderDisplay), null, BindingMode.OneWay,
                                    propertyChanged: OnSubTitleTextChanged);

        public static readonly BindableProperty RightImageSourceProperty =
            BindableProperty.Create(nameof(RightImageSource), typeof(string), typeof(DefaultOneRowHeaderDisplay));
        
        /// <summary>
        /// Registered under the name "Command", not under its wrapper's name; RightImageCommand
        /// reads and writes it through this field.
        /// </summary>
        public static readonly BindableProperty RightImageCommandProperty =
            BindableProperty.Create("Command", typeof(ICommand), typeof(DefaultOneRowHeaderDisplay), null, BindingMode.OneWay,
                                    propertyChanged: OnRightImageCommandChanged);

        public static readonly BindableProperty RightImageCommandParameterProperty =
            BindableProperty.Create(nameof(RightImageCommandParameter), typeof(object), typeof(DefaultOneRowHeaderDisplay), null, BindingMode.OneWay,
                                    propertyChanged: OnRightImageCommandParameterChanged);

        /// <summary>
        /// The callback fires only when the value changes. Assigning false while the property is
        /// still at its default false does not touch RightImage, which keeps its markup state.
        /// </summary>
        public static readonly BindableProperty RightImageVisibilityProperty =
            BindableProperty.Create(nameof(RightImageVisibility), typeof(bool), typeof(DefaultOneRowHeaderDisplay), false, BindingMode.OneWay,
                            propertyChanged: OnRightImageVisibilityChanged);

        /// <summary>
        /// Has no change callback; only the wrapper below reads or writes it.
        /// </summary>
        public static readonly BindableProperty HasOneRowSubTitleProperty =
            BindableProperty.Create(nameof(HasOneRowSubTitle), typeof(bool), typeof(DefaultOneRowHeaderDisplay), false, BindingMode.OneWay);

        public static readonly BindableProperty HeaderTextFontFamilyProperty =
            BindableProperty.Create(nameof(HeaderTextFontFamily), typeof(string), typeof(DefaultOneRowHeaderDisplay), "Inter-SemiBold", BindingMode.OneWay);
        
        /// <summary>
        /// Font size is an int with a default of 12; like the font family above, it has no
        /// callback.
        /// </summary>
        public static readonly BindableProperty HeaderTextFontSizeProperty =
            BindableProperty.Create(nameof(HeaderTextFontSize), typeof(int), typeof(DefaultOneRowHeaderDisplay), 12, BindingMode.OneWay);

        /// <summary>
        /// The default comes from the application resource dictionary when this static field is
        /// first initialized. That needs Application.Current set and the key present, otherwise
        /// type initialization fails. The same Style instance is the default for every instance.
        /// </summary>
        public static readonly BindableProperty RightHeaderStyleProperty =
            BindableProperty.Create(
                nameof(RightHeaderStyle),
                typeof(Style),
                typeof(DefaultOneRowHeaderDisplay),
                (Style)Application.Current.Resources["DefaultSecondaryTextStyle"]);

        public DefaultOneRowHeaderDisplay()
        {
            // The catch rethrows with a bare throw, so the original exception and its stack trace
            // reach the caller unchanged.
            try
            {
                InitializeComponent();
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        public Style RightHeaderStyle
        {
            get => (Style)GetValue(RightHeaderStyleProperty);
            set => SetValue(RightHeaderStyleProperty, value);
        }

        public string HeaderText
        {
            get => (string)GetValue(HeaderTextProperty);
            set => SetValue(HeaderTextProperty, value);
        }

        /// <summary>
        /// Write-only and not backed by a bindable property, so it cannot be bound or read back.
        /// The value goes straight to the label.
        /// </summary>
        public LineBreakMode HeaderLabelLineBreakMode 
        {
            set => HeaderTextLabel.LineBreakMode = value;
        }
        
        public string RightHeaderText
        {
            get => (string)GetValue(RightHeaderTextProperty);
            set => SetValue(RightHeaderTextProperty, value);
        }

        public string SubTitleText
        {
            get => (string)GetValue(SubTitleProperty);
            set => SetValue(SubTitleProperty, value);
        }

        /// <summary>
        /// This and the other automation id setters write straight to their child control and store
        /// nothing.
        /// </summary>
        public string HeaderTextAutomationId 
        {
            set => HeaderTextLabel.AutomationId = value;
        }

        public TextAlignment HeaderTextVerticalAlignment 
        {
            set => HeaderTextLabel.VerticalTextAlignment = value;
        }
        
        public string SubTitleTextAutomationId 
        {
            set => SubTitleLabel.AutomationId = value;
        }

        public string RightImageAutomationId 
        {
            set => RightImage.AutomationId = value;
        }

        public ICommand RightImageCommand
        {
            get => (ICommand)GetValue(RightImageCommandProperty);
            set => SetValue(RightImageCommandProperty, value);
        }

        public object RightImageCommandParameter
        {
            get => GetValue(RightImageCommandParameterProperty);
            set => SetValue(RightImageCommandParameterProperty, value);
        }

        public string RightImageSource
        {
            get => (string)GetValue(RightImageSourceProperty);
            set => SetValue(RightImageSourceProperty, value);
        }
        
        public bool RightImageVisibility
        {
            get => (bool)GetValue(RightImageVisibilityProperty);
            set=>SetValue(RightImageVisibilityProperty, value);
        }

        /// <summary>
        /// Has no change callback; this class never uses the value itself.
        /// </summary>
        public bool HasOneRowSubTitle
        {
            get => (bool)GetValue(HasOneRowSubTitleProperty);
            set=>SetValue(HasOneRowSubTitleProperty, value);
        }

        public string HeaderTextFontFamily
        {
            get => (string)GetValue(HeaderTextFontFamilyProperty);
            set => SetValue(HeaderTextFontFamilyProperty, value);
        }

        public int HeaderTextFontSize
        {
            get => (int)GetValue(HeaderTextFontSizeProperty);
            set => SetValue(HeaderTextFontSizeProperty, value);
        }

        /// <summary>
        /// Any null or non-string value clears the label to an empty string rather than leaving the
        /// previous text.
        /// </summary>
        static void OnHeaderTextChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var HeaderViewInstance = bindable as DefaultOneRowHeaderDisplay;
            if(HeaderViewInstance == null)
            {
                return;
            }

            var valueString = newvalue as string;
            if(valueString != null)
            {
                HeaderViewInstance.HeaderTextLabel.Text = valueString;
            }
            else
            {
                HeaderViewInstance.HeaderTextLabel.Text = string.Empty;
            }
        }

        /// <summary>
        /// Same pattern as OnHeaderTextChanged, aimed at SubTitleLabel.
        /// </summary>
        static void OnSubTitleTextChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var HeaderViewInstance = bindable as DefaultOneRowHeaderDisplay;
            if (HeaderViewInstance == null)
            {
                return;
            }

            var valueString = newvalue as string;
            if (valueString != null)
            {
                HeaderViewInstance.SubTitleLabel.Text = valueString;
            }
            else
            {
                HeaderViewInstance.SubTitleLabel.Text = string.Empty;
            }
        }

        static void OnRightImageCommandChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var HeaderViewInstance = bindable as DefaultOneRowHeaderDisplay;
            if (HeaderViewInstance == null)
            {
                return;
            }

            // Clearing first means a value that is not an ICommand, such as null, leaves
            // RightImage with no command instead of the old one.
            HeaderViewInstance.RightImage.Command = null;
            var valueCommand = newvalue as ICommand;
            if (valueCommand != null)
            {
                HeaderViewInstance.RightImage.Command = valueCommand;
            }            
        }

        static void OnRightImageCommandParameterChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var HeaderViewInstance = bindable as DefaultOneRowHeaderDisplay;
            if (HeaderViewInstance == null)
            {
                return;
            }

            // The value is passed through without a type check, so null or any object becomes the
            // parameter.
            HeaderViewInstance.RightImage.CommandParameter = newvalue;
        }

        static void OnRightImageVisibilityChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var headerViewInstance = bindable as DefaultOneRowHeaderDisplay;
            if (headerViewInstance == null)
            {
                return;
            }

            // Any non-bool value, for example null, hides the image. A boxed true shows it.
            var boolValue = false;
            if (newvalue is bool)
            {
                boolValue = (bool)newvalue;
                headerViewInstance.RightImage.IsVisible = boolValue;
            }
            else
            {
                headerViewInstance.RightImage.IsVisible = false;
            }            
        }
    }
}
