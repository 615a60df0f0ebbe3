/*
 * Adds read-only ItemType menu items and a more-conversations command to the shared
 * message-composing contract.
 */
using SyreRa.Core.Entities.Enums;
using MvvmHelpers;
using System.Windows.Input;

namespace SyreRa.UI.Entities.Interfaces.MainTabs.Communications.NewMessage
{
    public interface IComposeNewMessagePageViewModel : IMessageBaseViewModel
    {
        ObservableRangeCollection<ItemType> MenuItems { get; }
        ICommand NavigateToMoreConversations { get; }
    }
}
