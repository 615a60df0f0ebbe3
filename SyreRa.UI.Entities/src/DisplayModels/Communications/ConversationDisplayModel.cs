/*
 * Describes one comment or question in a conversation list, with its project, author, text, time,
 * photo and comment type. It derives from ObservableObject, but every property is an auto-property
 * that raises no change event, so later edits are not pushed to a bound view.
 */
using System;
using SyreRa.Core.Entities.Enums;
using MvvmHelpers;

namespace SyreRa.UI.Entities.DisplayModels.Communications
{
    public class ConversationDisplayModel : ObservableObject
    {
        public string AssociatedItemName { get; set; }

        public int CommentFK { get; set; }

        public int CommentOrQuestionId { get; set; }

        public DateTime CommentDateTime { get; set; }

        public string CommentText { get; set; }

        public string DisplayedItemName { get; set;}

        public bool IsQuestion { get; set; }

        public CommentType CType { get; set; }

        public string PrimaryPhotoUri { get; set; }

        public int ProjectId { get; set; }

        public string ProjectName { get; set; }

        public string UserDisplayName { get; set; }

        public ProjectStatus ProjectStatus { get; set; }
    }
}
