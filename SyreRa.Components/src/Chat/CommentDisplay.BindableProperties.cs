/*
 * Declares the bindable properties of the comment view, so a page can bind the comment, its date
 * options and two commands. Every property is one-way, so values flow from the binding source into
 * the view and never back. Only the date format registers a change callback.
 */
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
        /// Defaults to null, so the view holds no visibility command until one is bound.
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
        /// Null by default, meaning no comment is shown until a binding supplies one.
        /// </summary>
        public static readonly BindableProperty CommentToDisplayProperty = BindableProperty.Create(
            propertyName: nameof(CommentToDisplay),
            returnType: typeof(Comment),
            declaringType: typeof(CommentDisplay),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// False by default, so the date stays hidden unless a binding turns it on.
        /// </summary>
        public static readonly BindableProperty ShowCommentDateProperty = BindableProperty.Create(nameof(ShowCommentDate), typeof(bool), typeof(CommentDisplay), false, BindingMode.OneWay);

        /// <summary>
        /// OnUserDateFormatChanged runs only when the value actually changes, so a view left on
        /// International never invokes it.
        /// </summary>
        public static readonly BindableProperty UserDateFormatProperty = BindableProperty.Create(nameof(UserDateFormat), typeof(DateFormat), typeof(CommentDisplay), DateFormat.International, BindingMode.OneWay, propertyChanged: OnUserDateFormatChanged);

        #endregion Bindable Properties
    }
}
