/*
 * Exposes read-only ItemType menu items and a command that navigates to more conversations.
 */
using SyreRa.Core.Entities.Enums;
using Xamarin.Forms;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Communications.MoveComment
{
    public interface IMoveCommentTopicPageViewModel : INavigatingViewModel
    {
        ObservableRangeCollection<ItemType> MenuItems { get; }
        ICommand NavigateToMoreConversations { get; }
    }
}
