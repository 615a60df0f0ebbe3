using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Comments;
using System.Windows.Input;
using Xamarin.Forms;

namespace SyreRa.Components.Chat
{
    public partial class CommentDisplay : ContentView
    {
        #region Commands

        /// <summary>
        /// The visibility button passes the whole CommentToDisplay as the command parameter, so the
        /// handler gets the Comment itself. With the default null command, tapping the badge does
        /// nothing.
        /// </summary>
        public static readonly BindableProperty ToggleCommentVisibilityCommandProperty = BindableProperty.Create(
            propertyName: nameof(ToggleCommentVisibilityCommand),
            returnType: typeof(ICommand),
            declaringType: typeof(CommentDisplay),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty CommentAttachmentSelectedCommandProperty = BindableProperty.Create(
            propertyName: nameof(CommentAttachmentSelectedCommand),
            returnType: typeof(ICommand),
            declaringType: typeof(CommentDisplay),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);

        #endregion Commands

        #region Bindable Properties

        /// <summary>
        /// Everything the control shows comes from this Comment. While it is null, the bound labels
        /// and images stay empty.
        /// </summary>
        public static readonly BindableProperty CommentToDisplayProperty = BindableProperty.Create(
            propertyName: nameof(CommentToDisplay),
            returnType: typeof(Comment),
            declaringType: typeof(CommentDisplay),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty ShowCommentDateProperty = BindableProperty.Create(nameof(ShowCommentDate), typeof(bool), typeof(CommentDisplay), false, BindingMode.OneWay);

        /// <summary>
        /// Defaults to International. A change runs OnUserDateFormatChanged, so the date label can
        /// follow the user's format.
        /// </summary>
        public static readonly BindableProperty UserDateFormatProperty = BindableProperty.Create(nameof(UserDateFormat), typeof(DateFormat), typeof(CommentDisplay), DateFormat.International, BindingMode.OneWay, propertyChanged: OnUserDateFormatChanged);

        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(int), typeof(CommentDisplay), 12, propertyChanged: OnFontSizePropertyChanged);

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public static readonly BindableProperty ToggleVisibilityActionEnabledProperty = BindableProperty.Create(nameof(ToggleVisibilityActionEnabled), typeof(bool), typeof(CommentDisplay), false);

        /// <summary>
        /// Defaults to true, so question and answer marks show unless a caller turns them off.
        /// </summary>
        public static readonly BindableProperty ShowQuestionAnswerProperty = BindableProperty.Create(nameof(ShowQuestionAnswer), typeof(bool), typeof(CommentDisplay), true);

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public static readonly BindableProperty ShowFilesOnlyProperty = BindableProperty.Create(nameof(ShowFilesOnly), typeof(bool), typeof(CommentDisplay), false);

        #endregion Bindable Properties
    }
}
