/*
 * Lays out a one-column grid whose rows come from a data template and a collection, followed by a
 * tappable footer row. It never edits rows in place: every change to the items, the item template,
 * the footer template, the footer height, Daty or the footer automation id runs BuildRows.
 * BuildRows clears all children and row definitions and then lays out every row again. The
 * footer's tap handler reads AllowAdding and AddingCommand only when the footer is tapped, so
 * changing either one takes effect without a rebuild.
 */
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace SyreRa.Components.SyncFusionControls
{
    /// <summary>
    /// Grid that lays out one row per item of <see cref="ItemsSource"/>, built from
    /// <see cref="ItemTemplate"/>, followed by a footer row built from <see cref="FooterTemplate"/>.
    /// While <see cref="AllowAdding"/> is true, tapping the footer runs <see cref="AddingCommand"/>.
    /// </summary>
    public class SfBindableGridLayout : Grid
    {
        /// <summary>
        /// Only assigning a new collection rebuilds; adding or removing items in the same
        /// collection never reaches BuildRows, so a refresh needs a new ItemsSource or a new Daty
        /// value.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfBindableGridLayout), null, propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfBindableGridLayout), null, propertyChanged: OnLayoutChanged);

        public static readonly BindableProperty FooterTemplateProperty = BindableProperty.Create(nameof(FooterTemplate), typeof(DataTemplate), typeof(SfBindableGridLayout), null, propertyChanged: OnLayoutChanged);

        /// <summary>
        /// Height of the footer row; zero or less sizes it to its content.
        /// </summary>
        public static readonly BindableProperty FooterRowHeightProperty = BindableProperty.Create(nameof(FooterRowHeight), typeof(double), typeof(SfBindableGridLayout), -1d, propertyChanged: OnLayoutChanged);

        /// <summary>
        /// This property has no change callback, because the footer's tap handler reads it each
        /// time the footer is tapped.
        /// </summary>
        public static readonly BindableProperty AllowAddingProperty = BindableProperty.Create(nameof(AllowAdding), typeof(bool), typeof(SfBindableGridLayout), false);

        /// <summary>
        /// Run when the footer is tapped while adding is allowed.
        /// </summary>
        public static readonly BindableProperty AddingCommandProperty = BindableProperty.Create(nameof(AddingCommand), typeof(ICommand), typeof(SfBindableGridLayout), null);

        public static readonly BindableProperty AllowBindingProperty = BindableProperty.Create(nameof(AllowBinding), typeof(bool), typeof(SfBindableGridLayout), false);

        public static readonly BindableProperty HasBorderProperty = BindableProperty.Create(nameof(HasBorder), typeof(bool), typeof(SfBindableGridLayout), true);

        public static readonly BindableProperty HasHeaderBorderProperty = BindableProperty.Create(nameof(HasHeaderBorder), typeof(bool), typeof(SfBindableGridLayout), true);

        public static readonly BindableProperty IsRefreshableProperty = BindableProperty.Create(nameof(IsRefreshable), typeof(bool), typeof(SfBindableGridLayout), false);

        /// <summary>
        /// Object whose change asks the layout to rebuild its rows.
        /// </summary>
        public static readonly BindableProperty DatyProperty = BindableProperty.Create(nameof(Daty), typeof(object), typeof(SfBindableGridLayout), null, propertyChanged: OnLayoutChanged);

        /// <summary>
        /// This is held in a plain field rather than a bindable property, and its setter rebuilds
        /// so that the current footer picks up the id.
        /// </summary>
        private string _addRowAutomationId;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public DataTemplate FooterTemplate
        {
            get => (DataTemplate)GetValue(FooterTemplateProperty);
            set => SetValue(FooterTemplateProperty, value);
        }

        public double FooterRowHeight
        {
            get => (double)GetValue(FooterRowHeightProperty);
            set => SetValue(FooterRowHeightProperty, value);
        }

        public bool AllowAdding
        {
            get => (bool)GetValue(AllowAddingProperty);
            set => SetValue(AllowAddingProperty, value);
        }

        public ICommand AddingCommand
        {
            get => (ICommand)GetValue(AddingCommandProperty);
            set => SetValue(AddingCommandProperty, value);
        }

        public bool AllowBinding
        {
            get => (bool)GetValue(AllowBindingProperty);
            set => SetValue(AllowBindingProperty, value);
        }

        public bool HasBorder
        {
            get => (bool)GetValue(HasBorderProperty);
            set => SetValue(HasBorderProperty, value);
        }

        public bool HasHeaderBorder
        {
            get => (bool)GetValue(HasHeaderBorderProperty);
            set => SetValue(HasHeaderBorderProperty, value);
        }

        public bool IsRefreshable
        {
            get => (bool)GetValue(IsRefreshableProperty);
            set => SetValue(IsRefreshableProperty, value);
        }

        public object Daty
        {
            get => GetValue(DatyProperty);
            set => SetValue(DatyProperty, value);
        }

        /// <summary>
        /// Automation id given to the footer (add) row.
        /// </summary>
        public string AddRowAutomationId
        {
            get => _addRowAutomationId;
            set
            {
                _addRowAutomationId = value;
                // If this is set before any footer template is assigned, the rebuild only clears
                // the grid, because BuildRows returns once it finds no footer template.
                BuildRows();
            }
        }

        /// <summary>
        /// This callback is shared by every property that affects the layout; the cast expects the
        /// grid on which the property was set.
        /// </summary>
        private static void OnLayoutChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((SfBindableGridLayout)bindable).BuildRows();
        }

        private void BuildRows()
        {
            // Both collections are cleared first so that no row from the previous items survives.
            // Every rebuild creates fresh views, so any state held in the old item views is lost.
            Children.Clear();
            RowDefinitions.Clear();

            var row = 0;
            // Item rows need both a collection and a template. If either is missing, only the
            // footer (if there is one) is laid out, and it goes at row 0.
            if (ItemsSource != null && ItemTemplate != null)
            {
                foreach (var item in ItemsSource)
                {
                    // The template must produce a View, or this cast throws. Each item's view
                    // takes that item as its binding context.
                    var view = (View)ItemTemplate.CreateContent();
                    view.BindingContext = item;
                    RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    // row++ places the items at rows 0, 1, 2 and so on, in enumeration order; with
                    // three items the footer lands at row 3.
                    Children.Add(view, 0, row++);
                }
            }

            // Without a footer template the grid holds only the item rows, and no tap handler is
            // created.
            if (FooterTemplate == null)
                return;

            var footer = (View)FooterTemplate.CreateContent();
            // A null or empty id leaves the footer's AutomationId as the template produced it.
            if (!string.IsNullOrEmpty(_addRowAutomationId))
                footer.AutomationId = _addRowAutomationId;

            var tapped = new TapGestureRecognizer();
            tapped.Tapped += (o, e) =>
            {
                // A null command turns into false through ?? so Execute never runs, and CanExecute
                // is checked again on every tap.
                if (AllowAdding && (AddingCommand?.CanExecute(null) ?? false))
                    AddingCommand.Execute(null);
            };
            footer.GestureRecognizers.Add(tapped);

            // For example, a FooterRowHeight of 44 gives a fixed 44-unit row, while the default of
            // -1, or 0, gives an Auto row.
            RowDefinitions.Add(new RowDefinition { Height = FooterRowHeight > 0 ? new GridLength(FooterRowHeight) : GridLength.Auto });
            Children.Add(footer, 0, row);
        }
    }
}
