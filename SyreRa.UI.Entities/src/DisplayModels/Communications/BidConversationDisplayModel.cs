/*
 * Bindable row for a bid conversation list, built on ObservableObject. Each setter stores its
 * value in the matching backing field and then raises PropertyChanged under that property's own
 * name, taken from the caller's member name, so a bound view refreshes.
 */
using System;
using MvvmHelpers;

namespace SyreRa.UI.Entities.DisplayModels.Communications
{
    public class BidConversationDisplayModel : ObservableObject
    {
        /// <summary>
        /// Backing fields for the properties below; each is written only by its own setter.
        /// </summary>
        private int _bidderId;
        private string _bidderDisplayName;
        private DateTime _conversationDateTime;
        private string _conversationDescription;
        private string _groupHeader;
        private bool _hasConversation;

        public int BidderId
        {
            get => _bidderId;
            // The event is raised on every assignment, even when the new value equals the old one,
            // because the setter does no comparison.
            set
            {
                _bidderId= value;
                OnPropertyChanged();
            }
        }

        public string BidderDisplayName
        {
            get => _bidderDisplayName;
            set
            {
                _bidderDisplayName = value;
                OnPropertyChanged();
            }
        }

        public DateTime ConversationDateTime
        {
            get =>  _conversationDateTime;
            set
            {
                _conversationDateTime = value;
                OnPropertyChanged();
            }
        }

        public string ConversationDescription
        {
            get => _conversationDescription;
            set
            {
                _conversationDescription = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// GroupHeader is a plain string and does no grouping itself; any sorting or grouping by it
        /// happens elsewhere.
        /// </summary>
        public string GroupHeader
        {
            get => _groupHeader;
            set
            {
                _groupHeader = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Same pattern as the others: store, then notify unconditionally.
        /// </summary>
        public bool HasConversation
        {
            get => _hasConversation;
            set
            {
                _hasConversation = value;
                OnPropertyChanged();
            }
        }

    }
}
