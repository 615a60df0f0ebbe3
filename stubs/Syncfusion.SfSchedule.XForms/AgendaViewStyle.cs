// Stand-in for Syncfusion.SfSchedule.XForms.AgendaViewStyle (how the agenda under the month is drawn).
using Xamarin.Forms;

namespace Syncfusion.SfSchedule.XForms
{
    /// <summary>
    /// How the agenda under the month view is drawn.
    /// </summary>
    public class AgendaViewStyle : BindableObject
    {
        #region Bindable Properties

        /// <summary>
        /// Backs <see cref="DateFontColor"/>.
        /// </summary>
        public static readonly BindableProperty DateFontColorProperty =
            BindableProperty.Create(nameof(DateFontColor), typeof(Color), typeof(AgendaViewStyle), Color.Default);

        /// <summary>
        /// Backs <see cref="DateFontFamily"/>.
        /// </summary>
        public static readonly BindableProperty DateFontFamilyProperty =
            BindableProperty.Create(nameof(DateFontFamily), typeof(string), typeof(AgendaViewStyle));

        /// <summary>
        /// Backs <see cref="DateFontSize"/>.
        /// </summary>
        public static readonly BindableProperty DateFontSizeProperty =
            BindableProperty.Create(nameof(DateFontSize), typeof(double), typeof(AgendaViewStyle), 14d);

        /// <summary>
        /// Backs <see cref="BackgroundColor"/>.
        /// </summary>
        public static readonly BindableProperty BackgroundColorProperty =
            BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(AgendaViewStyle), Color.Default);

        /// <summary>
        /// Backs <see cref="ItemHeight"/>.
        /// </summary>
        public static readonly BindableProperty ItemHeightProperty =
            BindableProperty.Create(nameof(ItemHeight), typeof(double), typeof(AgendaViewStyle), 50d);

        #endregion

        #region Properties

        /// <summary>
        /// Colour of the date text.
        /// </summary>
        public Color DateFontColor
        {
            get => (Color)GetValue(DateFontColorProperty);
            set => SetValue(DateFontColorProperty, value);
        }

        /// <summary>
        /// Font of the date text.
        /// </summary>
        public string DateFontFamily
        {
            get => (string)GetValue(DateFontFamilyProperty);
            set => SetValue(DateFontFamilyProperty, value);
        }

        /// <summary>
        /// Size of the date text.
        /// </summary>
        public double DateFontSize
        {
            get => (double)GetValue(DateFontSizeProperty);
            set => SetValue(DateFontSizeProperty, value);
        }

        /// <summary>
        /// Background of the agenda.
        /// </summary>
        public Color BackgroundColor
        {
            get => (Color)GetValue(BackgroundColorProperty);
            set => SetValue(BackgroundColorProperty, value);
        }

        /// <summary>
        /// Height of each agenda row.
        /// </summary>
        public double ItemHeight
        {
            get => (double)GetValue(ItemHeightProperty);
            set => SetValue(ItemHeightProperty, value);
        }

        #endregion
    }
}
