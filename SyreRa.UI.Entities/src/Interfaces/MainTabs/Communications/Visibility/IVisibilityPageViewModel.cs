/*
 * Shares the visibility members of the comment visibility contract but has no selected comment,
 * move-comment button or date format. It keeps client and partner toggles, the settings, the
 * chosen partners and an update-partners command.
 */
using SyreRa.Core.Entities.Responses.Authentication;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Windows.Input;
using SyreRa.Core.Entities.Responses.Comments;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Communications.Visibility
{
    public interface IVisibilityPageViewModel : INavigatingViewModel
    {
        bool IsPageHeaderVisible { get; set; }

        bool IsPartnerListPopulated { get; set; }
        bool IsUpdatePartnerVisible { get; set; }
        bool ClientMessageVisibility { get; set; }
        bool PartnerMessageVisibility { get; set; }

        ConversationVisibilitySettings VisibilitySettings { get; set; }

        List<UserInfo> SelectedPartners { get; set; }

        ICommand NavigateToUpdatePartners { get; }
        ICommand ToggleClientVisibility { get; }
        ICommand TogglePartnerVisibility { get; }
    }
}
