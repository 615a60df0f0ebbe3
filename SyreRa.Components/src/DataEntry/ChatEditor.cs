/*
 * Multi-line chat input that grows with its text up to a height limit and tracks '@' mentions as
 * the user types. After SubscribeToEvents attaches the handlers, each text change first adjusts
 * auto-sizing and then compares the old and new text with GetTextChangedDetails. Typing '@' starts
 * a mention. Single-character edits at the end of the mention then extend or shorten the search
 * text and send it to SearchMentionUsersCommand. Any other edit, or losing focus, ends the
 * mention. IsMentioningInProgress and MentioningStartPosition are two-way bindable so a view model
 * can observe and reset the state, while the search text and end position stay private.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Responses.Projects;
using SyreRa.Core.Entities.Shared;
using Xamarin.Forms;

namespace SyreRa.Components.DataEntry
{
    public class ChatEditor : Editor
    {
        public static readonly BindableProperty SearchMentionUsersCommandProperty =
            BindableProperty.Create(nameof(SearchMentionUsersCommand),
                typeof(ICommand),
                typeof(ChatEditor));

        public static readonly BindableProperty ResetMentionUsersCommandProperty =
            BindableProperty.Create(nameof(ResetMentionUsersCommand),
                typeof(ICommand),
                typeof(ChatEditor));

        public static readonly BindableProperty IsMentioningInProgressProperty =
            BindableProperty.Create(nameof(IsMentioningInProgress),
                typeof(bool),
                typeof(ChatEditor), false, BindingMode.TwoWay);

        public static readonly BindableProperty MentioningStartPositionProperty =
            BindableProperty.Create(nameof(MentioningStartPosition),
                typeof(int),
                typeof(ChatEditor), 0, BindingMode.TwoWay);

        public static readonly BindableProperty InitialMentionUserListProperty =
            BindableProperty.Create(nameof(InitialMentionUserList),
                typeof(List<AssignableUser>),
                typeof(ChatEditor), null);

        /// <summary>
        /// Text typed after the '@' of the current mention, without the '@' itself; this is what
        /// SearchMentionUsersCommand receives.
        /// </summary>
        private string _mentionInProgressText;
        /// <summary>
        /// Position of the last character of the current mention. It equals the '@' position while
        /// the search text is empty, so the next character must arrive at this value plus one to
        /// extend the mention.
        /// </summary>
        private int _mentionLastCharPosition;
        /// <summary>
        /// Text length recorded while the editor was at most 150 units tall, used to detect that
        /// text has shrunk after auto-sizing was switched off.
        /// </summary>
        private int _messageLength;

        public ChatEditor()
        {
            AutoSize = EditorAutoSizeOption.TextChanges;
        }

        public bool IsMentioningInProgress
        {
            get => (bool)GetValue(IsMentioningInProgressProperty);
            set => SetValue(IsMentioningInProgressProperty, value);
        }

        public int MentioningStartPosition
        {
            get => (int)GetValue(MentioningStartPositionProperty);
            set => SetValue(MentioningStartPositionProperty, value);
        }

        public ICommand SearchMentionUsersCommand
        {
            get => (ICommand)GetValue(SearchMentionUsersCommandProperty);
            set => SetValue(SearchMentionUsersCommandProperty, value);
        }

        public ICommand ResetMentionUsersCommand
        {
            get => (ICommand)GetValue(ResetMentionUsersCommandProperty);
            set => SetValue(ResetMentionUsersCommandProperty, value);
        }

        public List<AssignableUser> InitialMentionUserList
        {
            get => (List<AssignableUser>)GetValue(InitialMentionUserListProperty);
            set => SetValue(InitialMentionUserListProperty, value);
        }

        private void OnEditorTextChanged(object sender, TextChangedEventArgs e)
        {
            // Above 150 units the editor stops growing, and if the text is now shorter than when
            // it last fit, the measure is invalidated so the height is recalculated. Under the
            // limit, the length is recorded and growth resumes.
            if (Height > 150)
            {
                AutoSize = EditorAutoSizeOption.Disabled;
                if (_messageLength > (Text?.Length ?? 0))
                {
                    InvalidateMeasure();
                }
            }
            else
            {
                _messageLength = Text?.Length ?? 0;
                AutoSize = EditorAutoSizeOption.TextChanges;
            }


            CheckAtMentionsForTextChanged(e);
        }

        /// <summary>
        /// Losing focus ends any mention in progress.
        /// </summary>
        private void OnEditorUnFocused(object sender, FocusEventArgs focusEventArgs)
        {
            if (IsMentioningInProgress)
            {
                IsMentioningInProgress = false;
            }
        }

        /// <summary>
        /// The handlers run only after this is called; ClearSubscribedEvents removes the same two
        /// handlers.
        /// </summary>
        public void SubscribeToEvents()
        {
            TextChanged += OnEditorTextChanged;
            Unfocused += OnEditorUnFocused;
        }

        public void ClearSubscribedEvents()
        {
            TextChanged -= OnEditorTextChanged;
            Unfocused -= OnEditorUnFocused;
        }

        private void CheckAtMentionsForTextChanged(TextChangedEventArgs eventArgs)
        {
            var oldValue = eventArgs.OldTextValue ?? string.Empty;
            var newValue = eventArgs.NewTextValue ?? string.Empty;

            // The change kind, the changed character and its starting position drive every mention
            // decision below.
            var compareResult = oldValue.GetTextChangedDetails(newValue);

            // **** When Not Searching ***** //
            if (!IsMentioningInProgress)
            {
                // A deletion outside a mention may leave the caret inside an earlier one, which
                // CheckAtMentionsTextRemoved detects and resumes.
                if (compareResult.StringCompareChangeType == StringCompareChangeType.Remove)
                {
                    CheckAtMentionsTextRemoved(compareResult, oldValue, newValue);
                }

                // Did we just start searching
                if (compareResult.StringCompareChangeType == StringCompareChangeType.Add &&
                    compareResult.ChangedCharacter == '@')
                {
                    StartAtMention(compareResult.StartingPosition);
                }

                return;
            }

            // **** When Searching ***** //
            switch (compareResult.StringCompareChangeType)
            {
                case StringCompareChangeType.NoChange:
                    // Do Nothing
                    break;

                case StringCompareChangeType.Add:
                    // Is it an extended at ??
                    if (compareResult.StartingPosition == _mentionLastCharPosition + 1)
                    {
                        _mentionInProgressText += compareResult.ChangedCharacter;
                        _mentionLastCharPosition += 1;

                        if (SearchMentionUsersCommand.CanExecute(_mentionInProgressText))
                            SearchMentionUsersCommand.Execute(_mentionInProgressText);
                    }
                    else
                    {
                        // nope - Back to normal
                        IsMentioningInProgress = false;
                    }

                    break;

                case StringCompareChangeType.Remove:
                    // Did we just delete a character inside the at range?
                    if (compareResult.StartingPosition == _mentionLastCharPosition)
                    {
                        // Did we just delete the @ symbol?
                        if (compareResult.StartingPosition == MentioningStartPosition)
                        {
                            // Back to normal
                            IsMentioningInProgress = false;
                        }
                        else
                        {
                            // update the search with what was left in the mention string
                            _mentionInProgressText = _mentionInProgressText.Substring(0, _mentionInProgressText.Length - 1);
                            _mentionLastCharPosition -= 1;

                            if (SearchMentionUsersCommand.CanExecute(_mentionInProgressText))
                                SearchMentionUsersCommand.Execute(_mentionInProgressText);
                        }
                    }
                    else
                    {
                        // nope - Back to normal
                        IsMentioningInProgress = false;
                    }

                    break;

                // Replacements and multi-character edits cannot be followed one character at a
                // time, so the mention is dropped.
                case StringCompareChangeType.Replace:
                case StringCompareChangeType.ManyChanges:
                    IsMentioningInProgress = false;
                    break;
                default:
                    // Any change type not handled above is rejected with an exception.
                    throw new System.ArgumentOutOfRangeException(
                        $"compareResult.StringCompareChangeType has invalid value {compareResult.StringCompareChangeType}");
            }
        }

        /// <summary>
        /// Resets the state to an empty search anchored at the '@' position and executes
        /// ResetMentionUsersCommand before raising IsMentioningInProgress. The reset and search
        /// commands are executed without null checks, so both need to be bound before mentions are
        /// typed.
        /// </summary>
        private void StartAtMention(int startingPosition)
        {
            MentioningStartPosition = startingPosition;
            _mentionInProgressText = string.Empty;
            _mentionLastCharPosition = startingPosition;

            if (ResetMentionUsersCommand.CanExecute(null))
                ResetMentionUsersCommand.Execute(null);

            IsMentioningInProgress = true;
        }

        public void CheckAtMentionsTextRemoved(StringCompareResult compareResult, string oldTextValue,
            string newTextValue)
        {
            // the deleted text first needs to be part of a mention
            if (!newTextValue.Contains("@")) return;

            var stringBeforeDeleted = newTextValue.Substring(0, compareResult.StartingPosition);
            if (!stringBeforeDeleted.Contains("@")) return;

            var lastAtSymbolLocation = stringBeforeDeleted.LastIndexOf('@');
            var stringAfterAt = stringBeforeDeleted.Substring(lastAtSymbolLocation + 1);

            if (stringAfterAt.Length == 0)
            {
                StartAtMention(lastAtSymbolLocation);
            }
            else
            {
                var hasNameMatch =
                    InitialMentionUserList.Any(x =>
                        x.DisplayName.ToLower().Contains(stringAfterAt.ToLower()));

                if (hasNameMatch)
                {
                    // StartAtMention clears the search text, so the recovered text and end
                    // position are set after it, and the search then runs with them.
                    StartAtMention(lastAtSymbolLocation);
                    _mentionInProgressText = stringAfterAt;
                    _mentionLastCharPosition = lastAtSymbolLocation + stringAfterAt.Length;

                    if (SearchMentionUsersCommand.CanExecute(_mentionInProgressText))
                        SearchMentionUsersCommand.Execute(_mentionInProgressText);
                }
            }
        }
    }
}
