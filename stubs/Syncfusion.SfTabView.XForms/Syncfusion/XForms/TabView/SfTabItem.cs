// Stand-in for Syncfusion.XForms.TabView.SfTabItem (one tab of a tab view: its content and title styling).
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    /// <summary>
    /// One tab: its content, and how its title is drawn.
    /// </summary>
    public class SfTabItem : ContentView
    {
        #region Bindable Properties

        /// <summary>
        /// Backs <see cref="TitleFontSize"/>.
        /// </summary>
        public static readonly BindableProperty TitleFontSizeProperty =
            BindableProperty.Create(nameof(TitleFontSize), typeof(double), typeof(SfTabItem), 14d);

        /// <summary>
        /// Backs <see cref="TitleFontColor"/>.
        /// </summary>
        public static readonly BindableProperty TitleFontColorProperty =
            BindableProperty.Create(nameof(TitleFontColor), typeof(Color), typeof(SfTabItem), Color.Default);

        /// <summary>
        /// Backs <see cref="SelectionColor"/>.
        /// </summary>
        public static readonly BindableProperty SelectionColorProperty =
            BindableProperty.Create(nameof(SelectionColor), typeof(Color), typeof(SfTabItem), Color.Default);

        #endregion

        #region Properties

        /// <summary>
        /// Font size of the tab title.
        /// </summary>
        public double TitleFontSize
        {
            get => (double)GetValue(TitleFontSizeProperty);
            set => SetValue(TitleFontSizeProperty, value);
        }

        /// <summary>
        /// Colour of the tab title.
        /// </summary>
        public Color TitleFontColor
        {
            get => (Color)GetValue(TitleFontColorProperty);
            set => SetValue(TitleFontColorProperty, value);
        }

        /// <summary>
        /// Colour of the tab title while the tab is selected.
        /// </summary>
        public Color SelectionColor
        {
            get => (Color)GetValue(SelectionColorProperty);
            set => SetValue(SelectionColorProperty, value);
        }

        #endregion
    }
}
