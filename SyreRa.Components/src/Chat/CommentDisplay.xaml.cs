/*
 * Exposes a chat comment view's inputs as bindable properties, so a page can bind a comment, two
 * commands, a date toggle and a date format to it. Each property keeps its value in the bindable
 * store through GetValue and SetValue on a static property key, so bindings and styles can set it.
 * The date-format handler writes the chosen format's enum name into UserDateFormatLabel.
 */
using System.Windows.Input;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Comments;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.Components.Chat
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommentDisplay : ContentView
    {
        public CommentDisplay()
        {
            // Builds the XAML-defined children, including UserDateFormatLabel, which the
            // date-format handler writes to.
            InitializeComponent();
        }

        public ICommand ToggleCommentVisibilityCommand
        {
            // Reading from the bindable store means the getter returns whatever a binding last
            // set; a stored value that is not an ICommand makes the cast throw.
            get => (ICommand)GetValue(ToggleCommentVisibilityCommandProperty);
            set => SetValue(ToggleCommentVisibilityCommandProperty, value);
        }

        public ICommand CommentAttachmentSelectedCommand
        {
            get => (ICommand)GetValue(CommentAttachmentSelectedCommandProperty);
            set => SetValue(CommentAttachmentSelectedCommandProperty, value);
        }

        public Comment CommentToDisplay
        {
            get => (Comment)GetValue(CommentToDisplayProperty);
            set => SetValue(CommentToDisplayProperty, value);
        }

        public bool ShowCommentDate
        {
            // Casting unboxes the stored value, so a null in the store would throw here instead of
            // reading as false.
            get => (bool)GetValue(ShowCommentDateProperty);
            set => SetValue(ShowCommentDateProperty, value);
        }

        public DateFormat UserDateFormat
        {
            get => (DateFormat)GetValue(UserDateFormatProperty);
            set => SetValue(UserDateFormatProperty, value);
        }

        /// <summary>
        /// Has the shape of a bindable-property change callback: static, taking the owning object
        /// and the old and new values.
        /// </summary>
        private static void OnUserDateFormatChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (oldValue != newValue)
            {
                // The type checks require the sender to be this view and the value to be a
                // DateFormat; otherwise, including a null value, the label stays as it was.
                if (bindable is CommentDisplay display && newValue is DateFormat newDate)
                {
                    // Enum ToString gives the member's name, or its number when the value matches
                    // no defined member.
                    display.UserDateFormatLabel.Text = newDate.ToString();
                }
            }
        }
    }
}
