using SyreRa.Core.Entities.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.ContentViews
{
    /// <summary>
    /// The list cell of the message pages' "more conversations" lists: one row per item type, its
    /// name in words and a chevron; a divider is a thin line between the rows.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageListViewItem : ViewCell
    {
        public MessageListViewItem()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // A divider has no text or chevron, and a tap leaves it alone.
            var isDivider = BindingContext is ItemType.Divider;
            IsEnabled = !isDivider;
            itemDisplay.IsVisible = !isDivider;
            dividerDisplay.IsVisible = isDivider;
        }
    }
}
