/*
 * A list cell that hosts an expander, sets its opening and closing easing, fades the borders
 * around the expander's content and turns a header element as the expander opens or closes.
 */
using SyreRa.Components.Extensions;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.Accordion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccordionItemDisplay : ViewCell
    {
        public AccordionItemDisplay()
        {
            InitializeComponent();

            CellExpander.ExpandAnimationEasing = Easing.CubicIn;
            CellExpander.CollapseAnimationEasing = Easing.CubicOut;

            // The expander's parent is cast to a Grid, with the top border as its first child and
            // the bottom border as its third; another layout breaks these casts or indexes.
            var grid = (Grid)CellExpander.Parent;
            var contentTopBorder = grid.Children[0];
            var contentBottomBorder = grid.Children[2];

            // Both fades start from the bottom border's current color.
            var fromColor = contentBottomBorder.BackgroundColor;

            contentBottomBorder.CancelColorTo();
            contentTopBorder.CancelColorTo();
            // Over 450 ms, the top border fades to transparent and the bottom one to the
            // application's "Color26" resource.
            contentTopBorder.ColorTo(fromColor, Color.Transparent, color => contentTopBorder.BackgroundColor = color, 450);
            contentBottomBorder.ColorTo(fromColor, (Color)Application.Current.Resources["Color26"], color => contentBottomBorder.BackgroundColor = color, 450);
        }

        public ICommand LeafTappedCommand
        {
            get => (ICommand)GetValue(LeafTappedCommandProperty);
            set => SetValue(LeafTappedCommandProperty, value);
        }

        public static readonly BindableProperty LeafTappedCommandProperty =
            BindableProperty.Create("LeafTappedCommand", typeof(ICommand), typeof(AccordionItemDisplay), null, BindingMode.OneWay);
        
        public void OnExpanderPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other expander property changes are ignored.
            if (e.PropertyName != "IsExpanded") return;

            var expander = (Xamarin.CommunityToolkit.UI.Views.Expander)sender;
            var header = (Grid)expander.Header;

            // The header's second child turns to 180 degrees when expanded and back to 0 when
            // collapsed, over 150 ms.
            header.Children[1].RotateTo(expander.IsExpanded ? 180 : 0, 150);
        }
    }
}
