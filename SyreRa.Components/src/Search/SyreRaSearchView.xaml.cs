/*
 * Wraps a Xamarin.Forms SearchBar in a Grid and exposes commands and visibility flags as bindable
 * properties for the page to bind. Text and focus events on the inner SearchBar decide whether the
 * cancel or the filter button is shown. Any change to one of the three show flags resizes the
 * grid's second column through UpdateColumnWidth. Focus changes also animate the border color of
 * the Frame that holds the SearchBar. Clearing the text invokes CancelSearch only while
 * SearchTextChanged.IsAssigned() is false.
 */
using System;
using System.Windows.Input;
using SyreRa.Components.MarkupExtensions;
using SyreRa.Core.Entities.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static SyreRa.Components.Extensions.ViewExtensions;

namespace SyreRa.Components.Search
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SyreRaSearchView : Grid
    {
        /// <summary>
        /// Invoked from SearchBar_TextChanged when the text becomes blank and
        /// SearchTextChanged.IsAssigned() is false.
        /// </summary>
        public static readonly BindableProperty CancelSearchProperty = BindableProperty.Create(
            nameof(CancelSearch),
            typeof(ICommand),
            typeof(SyreRaSearchView),
            null,
            BindingMode.OneWay);

        public static readonly BindableProperty FilterProperty = BindableProperty.Create(
            nameof(Filter),
            typeof(ICommand),
            typeof(SyreRaSearchView),
            null,
            BindingMode.OneWay);

        public static readonly BindableProperty SearchBarFocusedProperty = BindableProperty.Create(
            nameof(SearchBarFocused),
            typeof(ICommand),
            typeof(SyreRaSearchView),
            null,
            BindingMode.OneWay);

        public static readonly BindableProperty SearchCommandProperty = BindableProperty.Create(
            nameof(SearchCommand),
            typeof(ICommand),
            typeof(SyreRaSearchView),
            null,
            BindingMode.OneWay);

        public static readonly BindableProperty SearchTextChangedProperty = BindableProperty.Create(
            nameof(SearchTextChanged),
            typeof(ICommand),
            typeof(SyreRaSearchView),
            null,
            BindingMode.OneWay);

        public static readonly BindableProperty SearchTextProperty = BindableProperty.Create(
            nameof(SearchText),
            typeof(string),
            typeof(SyreRaSearchView),
            null,
            BindingMode.OneWay);

        /// <summary>
        /// ShowCancelButton, ShowSearchButtons and ShowFilterButton share OnShowButtonChanged, so a
        /// change to any of the three recomputes the width of column 1.
        /// </summary>
        public static readonly BindableProperty ShowCancelButtonProperty = BindableProperty.Create(
            nameof(ShowCancelButton),
            typeof(bool),
            typeof(SyreRaSearchView),
            false,
            BindingMode.OneWay,
            propertyChanged: OnShowButtonChanged);


        public static readonly BindableProperty ShowSearchButtonsProperty = BindableProperty.Create(
            nameof(ShowSearchButtons),
            typeof(bool),
            typeof(SyreRaSearchView),
            true,
            BindingMode.OneWay,
            propertyChanged: OnShowButtonChanged);

        public static readonly BindableProperty ShowFilterButtonProperty = BindableProperty.Create(
            nameof(ShowFilterButton),
            typeof(bool),
            typeof(SyreRaSearchView),
            false,
            BindingMode.OneWay, 
            propertyChanged: OnShowButtonChanged);

        public static readonly BindableProperty PlaceHolderTextProperty = BindableProperty.Create(
            nameof(PlaceHolderText),
            typeof(string),
            typeof(SyreRaSearchView),
            "Search",
            BindingMode.OneWay);

        public SyreRaSearchView()
        {
            InitializeComponent();
            // Runs once with the default values (ShowSearchButtons true, the other two false), so
            // column 1 starts at Auto before any binding is applied.
            UpdateColumnWidth(this);

            SearchBar.TextChanged += SearchBar_TextChanged;
            // Focused and Unfocused share one handler, which reads SearchBar.IsFocused to tell
            // them apart.
            SearchBar.Focused += SearchBar_FocusChanged;
            SearchBar.Unfocused += SearchBar_FocusChanged;
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Button state is updated on every keystroke, before the early returns below can skip
            // it.
            HandleSearchButtonsVisualState();

            // Execution continues only when the new text is blank and
            // SearchTextChanged.IsAssigned() is false; in every other case the handler stops here.
            if (!e.NewTextValue.IsBlank() || SearchTextChanged.IsAssigned())
                return;

            if (CancelSearch == null)
                return;

            // CanExecute gets the same null parameter that Execute receives.
            if (CancelSearch.CanExecute(null))
                CancelSearch.Execute(null);
        }

        private void SearchBar_FocusChanged(object sender, EventArgs e)
        {
            HandleSearchButtonsVisualState();
            
            // The cast requires the SearchBar's direct parent in the XAML to be a Frame; any other
            // parent throws InvalidCastException.
            var searchBarFrame = (Frame)SearchBar.Parent;

            var borderFadeToColor = searchBarFrame.BorderColor;
            // Gaining focus selects the "PrimaryBlue" resource and losing it selects "BorderGray";
            // if either key is missing from the application resources, the indexer throws.
            var borderFromColor = SearchBar.IsFocused ? (Color)Application.Current.Resources["PrimaryBlue"] : (Color)Application.Current.Resources["BorderGray"];
            var easing = SearchBar.IsFocused ? Easing.CubicIn : Easing.CubicOut;
            
            // ColorTo gets the frame's current border color, the resource color, a callback that
            // writes each value back to BorderColor, a length of 250 and the easing chosen above.
            searchBarFrame.ColorTo(borderFadeToColor,
                borderFromColor,
                color => searchBarFrame.BorderColor = color,
                250,
                easing);
        }

        /// <summary>
        /// Blank text on an unfocused bar shows the filter button and hides cancel; any text or
        /// focus does the reverse, so a focused empty bar still shows cancel. Each assignment goes
        /// through SetValue and can trigger OnShowButtonChanged.
        /// </summary>
        private void HandleSearchButtonsVisualState()
        {
            if (SearchBar.Text.IsBlank() && !SearchBar.IsFocused)
            {
                ShowCancelButton = false;
                ShowFilterButton = true;
            }
            else
            {
                ShowCancelButton = true;
                ShowFilterButton = false;
            }
        }

        public ICommand CancelSearch
        {
            get => (ICommand)GetValue(CancelSearchProperty);
            set => SetValue(CancelSearchProperty, value);
        }

        /// <summary>
        /// Write-only: the value goes straight to the XAML CancelButton and is not kept in a
        /// bindable property.
        /// </summary>
        public string CancelSearchAutomationId
        {
            set => CancelButton.AutomationId = value;
        }

        public ICommand Filter
        {
            get => (ICommand)GetValue(FilterProperty);
            set => SetValue(FilterProperty, value);
        }

        public string PlaceHolderText
        {
            get => (string)GetValue(PlaceHolderTextProperty);
            set => SetValue(PlaceHolderTextProperty, value);
        }

        public ICommand SearchBarFocused
        {
            get => (ICommand)GetValue(SearchBarFocusedProperty);
            set => SetValue(SearchBarFocusedProperty, value);
        }

        public string SearchText
        {
            get => (string)GetValue(SearchTextProperty);
            set => SetValue(SearchTextProperty, value);
        }

        public string SearchTextAutomationId
        {
            set => SearchBar.AutomationId = value;
        }

        public ICommand SearchCommand
        {
            get => (ICommand)GetValue(SearchCommandProperty);
            set => SetValue(SearchCommandProperty, value);
        }

        public ICommand SearchTextChanged
        {
            get => (ICommand)GetValue(SearchTextChangedProperty);
            set => SetValue(SearchTextChangedProperty, value);
        }

        public bool ShowCancelButton
        {
            get => (bool)GetValue(ShowCancelButtonProperty);
            set => SetValue(ShowCancelButtonProperty, value);
        }

        /// <summary>
        /// Reading this property also sets the width of column 1 from the cancel and filter flags
        /// alone, without the ShowSearchButtons check that UpdateColumnWidth makes.
        /// </summary>
        public bool ShowFilterButton
        {
            get
            {
                var showCancelButton = (bool)GetValue(ShowCancelButtonProperty);
                var showFilterButton = (bool)GetValue(ShowFilterButtonProperty);

                if (!showFilterButton && !showCancelButton)
                    ColumnDefinitions[1].Width = GridLength.Auto;
                else
                    ColumnDefinitions[1].Width = new GridLength(65);
                return showFilterButton;
            }
            set => SetValue(ShowFilterButtonProperty, value);
        }

        public bool ShowSearchButtons
        {
            get => (bool) GetValue(ShowSearchButtonsProperty);
            set => SetValue(ShowSearchButtonsProperty, value);
        }

        static void OnShowButtonChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            // Only a SyreRaSearchView can register this callback, but the pattern match returns
            // quietly for any other object.
            if (!(bindable is SyreRaSearchView search))
                return;

            UpdateColumnWidth(search);
        }

        /// <summary>
        /// Column 1 holds the buttons. With ShowSearchButtons false its width is 0, whatever the
        /// other flags are. Otherwise it is Auto when neither cancel nor filter is shown, and 65
        /// when either is. For example, cancel true and filter false gives 65.
        /// </summary>
        private static void UpdateColumnWidth(SyreRaSearchView search)
        {
            if (!search.ShowSearchButtons)
            {
                search.ColumnDefinitions[1].Width = 0;
                return;
            }

            // The values are read with GetValue rather than through the ShowFilterButton getter,
            // which would set the column width itself.
            var showCancelButton = (bool) search.GetValue(ShowCancelButtonProperty);
            var showFilterButton = (bool) search.GetValue(ShowFilterButtonProperty);

            if (!showFilterButton && !showCancelButton)
                search.ColumnDefinitions[1].Width = GridLength.Auto;
            else
                search.ColumnDefinitions[1].Width = new GridLength(65);
        }
    }
}
