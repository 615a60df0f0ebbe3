/*
 * Describes visibility settings for one selected comment: client and partner visibility toggles,
 * the chosen partners, header and move-comment button flags, the user's date format, and commands
 * to move the comment or update partners.
 */
using SyreRa.Core.Entities.Responses.Authentication;
using Xamarin.Forms;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Responses.Comments;
using System.Collections.Generic;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Communications.Visibility
{
    public interface ICommentVisibilityPageViewModel : INavigatingViewModel
    {
        bool IsPageHeaderVisible { get; set; }

        bool IsMoveCommentButtonVisible { get; set; }
        /// <summary>
        /// Whether the partner list is populated and whether update-partner shows are kept as
        /// settable flags, separate from SelectedPartners itself.
        /// </summary>
        bool IsPartnerListPopulated { get; set; }
        bool IsUpdatePartnerVisible { get; set; }
        bool ClientMessageVisibility { get; set; }
        bool PartnerMessageVisibility { get; set; }

        ConversationVisibilitySettings VisibilitySettings { get; set; }

        Comment SelectedComment { get; set; }
        List<UserInfo> SelectedPartners { get; set; }

        ICommand NavigateToMoveComment { get; }
        ICommand NavigateToUpdatePartners { get; }
        ICommand ToggleClientVisibility { get; }
        ICommand TogglePartnerVisibility { get; }

        DateFormat UserDateFormat { get; }
    }
}
