/*
 * Bindable sales opportunity for a contact, with dates, estimated revenue, sale probability,
 * title, notes and several lead choices. Most setters store the value and raise a change event
 * under their own name. The lead rating, lead source, owner, project type, id and project are
 * plain auto-properties that raise none. Setting the lead stage to one described as "Won" or
 * "Lost" also fills in a closed date if none is set.
 */
using System;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Responses.Projects;
using MvvmHelpers;

namespace SyreRa.UI.Entities.DisplayModels.Contacts
{
    public class ContactOpportunityDisplayModel : ObservableObject
    {
        /// <summary>
        /// Backing fields for the notifying properties; _estimateSaleDate backs EstimatedSaleDate.
        /// </summary>
        private DateTime? _contractDate;       
        private DateTime? _estimateSaleDate;     
        private DateTime? _closedDate;     
        private DateTime? _openedDate;      
        private decimal? _estimatedRevenue;
        private SelectableItemDisplayModel _leadStage;
        private int? _saleProbablity;
        private string _title;
        private string _notes;

        public DateTime? ClosedDate
        {
            get => _closedDate;
            set
            {
                _closedDate = value;
                OnPropertyChanged();
            }
        }

        public DateTime? ContractDate
        {
            get => _contractDate;
            set
            {
                _contractDate = value;
                OnPropertyChanged();
            }
        }

        public decimal? EstimatedRevenue
        {
            get => _estimatedRevenue;
            set
            {
                _estimatedRevenue = value;
                OnPropertyChanged();
            }
        }

        public DateTime? EstimatedSaleDate
        {
            get => _estimateSaleDate;
            set
            {
                _estimateSaleDate = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// No change event, so a view bound to LeadRating or LeadSource will not see a replacement.
        /// </summary>
        public SelectableItemDisplayModel LeadRating { get; set; }

        public SelectableItemDisplayModel LeadSource { get; set; }

        public SelectableItemDisplayModel LeadStage
        {
            get => _leadStage;
            set
            {
                // The field is stored before the null check, so assigning null clears the stage
                // but returns early without raising any change event.
                _leadStage = value;
                if (value == null) return;

                // Matches Description exactly and case-sensitively, so a description of "won"
                // would not fill in a date.
                if (value.Description == "Won" || value.Description == "Lost")
                {
                    // Only a null ClosedDate is filled, using local time from DateTime.Now. A date
                    // already set is kept, and a later move to another stage does not clear it.
                    if (!ClosedDate.HasValue) ClosedDate = DateTime.Now;
                    // Raised whether or not the date was just filled in.
                    OnPropertyChanged(nameof(ClosedDate));
                }

                // Reached for every non-null stage, whether Won, Lost or any other.
                OnPropertyChanged();
            }
        }


        public string Notes
        {
            get => _notes;
            set
            {
                _notes = value;
                OnPropertyChanged();
            }
        }

        public DateTime? OpenedDate
        {
            get => _openedDate;
            set
            {
                _openedDate = value;
                OnPropertyChanged();
            }
        }

        public int OpportunityId { get; set; }

        public ProjectBasicInfo OpportunityProject { get; set; }

        public SelectableItemDisplayModel Owner { get; set; }

        public SelectableItemDisplayModel ProjectType { get; set; }

        public int? SaleProbablity
        {
            get => _saleProbablity;
            // Accepts any int or null; no range such as 0 to 100 is enforced here.
            set
            {
                _saleProbablity = value;
                OnPropertyChanged();
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged();
            }
        }



    }
}
