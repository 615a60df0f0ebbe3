using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.ContentViews
{
    /// <summary>
    /// The list cell of the message pages' "more conversations" lists: one row per item type, its
    /// name and a chevron.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageListViewItem : ViewCell
    {
        public MessageListViewItem()
        {
            InitializeComponent();
        }
    }
}
