using System;
using System.Windows.Input;
using SyreRa.Components.MarkupExtensions;
using SyreRa.Core.Entities.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyreRa.UI.ContentViews.MainTabs.Communications
{
    /// <summary>
    /// One row of the inbox: a project's photo and name with the latest comment's author, type,
    /// item and date. Tapping the row runs Command with CommandParameter.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectConversationItemDisplay : ContentView
    {
        public static readonly BindableProperty AssociatedItemNameProperty = BindableProperty.Create(
            nameof(AssociatedItemName), typeof(string), typeof(ProjectConversationItemDisplay));

        public static readonly BindableProperty CommentDateTimeProperty = BindableProperty.Create(
            nameof(CommentDateTime), typeof(DateTime), typeof(ProjectConversationItemDisplay), default(DateTime));

        public static readonly BindableProperty CommentTypeDisplayProperty = BindableProperty.Create(
            nameof(CommentTypeDisplay), typeof(object), typeof(ProjectConversationItemDisplay),
            coerceValue: (bindable, value) => value is CommentType type ? TypeText(type) : value);

        public static readonly BindableProperty PrimaryPhotoUriProperty = BindableProperty.Create(
            nameof(PrimaryPhotoUri), typeof(string), typeof(ProjectConversationItemDisplay));

        public static readonly BindableProperty ProjectNameProperty = BindableProperty.Create(
            nameof(ProjectName), typeof(string), typeof(ProjectConversationItemDisplay));

        public static readonly BindableProperty UserDisplayNameProperty = BindableProperty.Create(
            nameof(UserDisplayName), typeof(string), typeof(ProjectConversationItemDisplay));

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            nameof(Command), typeof(ICommand), typeof(ProjectConversationItemDisplay));

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
            nameof(CommandParameter), typeof(object), typeof(ProjectConversationItemDisplay));

        public ProjectConversationItemDisplay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the name of the item the latest comment belongs to.
        /// </summary>
        public string AssociatedItemName
        {
            get => (string)GetValue(AssociatedItemNameProperty);
            set => SetValue(AssociatedItemNameProperty, value);
        }

        /// <summary>
        /// Gets or sets when the latest comment was made.
        /// </summary>
        public DateTime CommentDateTime
        {
            get => (DateTime)GetValue(CommentDateTimeProperty);
            set => SetValue(CommentDateTimeProperty, value);
        }

        /// <summary>
        /// Gets or sets the type of the latest comment; a CommentType is held and shown as its word
        /// from the strings.
        /// </summary>
        public object CommentTypeDisplay
        {
            get => GetValue(CommentTypeDisplayProperty);
            set => SetValue(CommentTypeDisplayProperty, value);
        }

        /// <summary>
        /// Gets or sets the address of the project's photo.
        /// </summary>
        public string PrimaryPhotoUri
        {
            get => (string)GetValue(PrimaryPhotoUriProperty);
            set => SetValue(PrimaryPhotoUriProperty, value);
        }

        /// <summary>
        /// Gets or sets the project's name.
        /// </summary>
        public string ProjectName
        {
            get => (string)GetValue(ProjectNameProperty);
            set => SetValue(ProjectNameProperty, value);
        }

        /// <summary>
        /// Gets or sets the name of the latest comment's author.
        /// </summary>
        public string UserDisplayName
        {
            get => (string)GetValue(UserDisplayNameProperty);
            set => SetValue(UserDisplayNameProperty, value);
        }

        /// <summary>
        /// Gets or sets the command run when the row is tapped.
        /// </summary>
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Gets or sets the parameter passed to Command.
        /// </summary>
        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        /// <summary>
        /// The word for a thread's type, chosen by its value (a value may have several names).
        /// </summary>
        private static string TypeText(CommentType type)
        {
            switch (type)
            {
                case CommentType.Message: return TranslateExtension.GetValue("Message");
                case CommentType.PublishedTask: return TranslateExtension.GetValue("ScheduleTask");
                case CommentType.Question: return TranslateExtension.GetValue("Question");
                case CommentType.Selection: return TranslateExtension.GetValue("Selection");
                case CommentType.ToDo: return TranslateExtension.GetValue("ToDo");
                case CommentType.Warranty: return TranslateExtension.GetValue("Warranty");
                case CommentType.Bidder: return TranslateExtension.GetValue("Bid");
                case CommentType.PurchaseOrder: return TranslateExtension.GetValue("PurchaseOrder");
                default: return string.Empty;
            }
        }
    }
}
