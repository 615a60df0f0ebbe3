/*
 * Code-behind for a compiled XAML view that exposes one bindable command property, so a containing
 * page can supply an ICommand through data binding.
 */
using System.Windows.Input;
using SyreRa.Components.MarkupExtensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.ContentViews.MainTabs.Communications
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConversationsEmptyDisplay
    {
        /// <summary>
        /// No default value is given, so the command stays null until a binding or setter supplies
        /// one.
        /// </summary>
        public static readonly BindableProperty ComposeNewMessageCommandProperty = BindableProperty.Create(
            nameof(ComposeNewMessageCommand),
            typeof(ICommand),
            typeof(ConversationsEmptyDisplay));

        public ICommand ComposeNewMessageCommand
        {
            // Reads and writes go through the bindable property store, so bound and directly set
            // values share one slot.
            get => (ICommand)GetValue(ComposeNewMessageCommandProperty);
            set => SetValue(ComposeNewMessageCommandProperty, value);
        }

        public ConversationsEmptyDisplay()
        {
            // Builds the view from its compiled XAML.
            InitializeComponent();
        }
    }
}
