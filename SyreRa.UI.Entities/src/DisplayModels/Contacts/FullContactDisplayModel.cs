/*
 * Bindable contact that implements INotifyPropertyChanged itself rather than deriving from
 * ObservableObject. The name, company, type, email, image URL and address setters raise their own
 * change event. They also raise one for each derived text that reads them: DisplayName, NameSort
 * and PlaceholderText from the names, and CompanyAndType from the company and type name.
 * Activities, opportunities and phone numbers are observable range collections that start empty
 * rather than null.
 */
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Responses.Projects;
using MvvmHelpers;
using Newtonsoft.Json;

namespace SyreRa.UI.Entities.DisplayModels.Contacts
{
    public class FullContactDisplayModel : INotifyPropertyChanged
    {
        private string _company;
        private int? _contactTypeId;
        private string _contactTypeName;
        private string _firstName;
        private string _imageUrl;
        private string _lastName;
        private string _primaryEmail;
        private string _secondaryEmail;
        private AddressDisplayModel _address;

        /// <summary>
        /// Creates the three collections so callers can add items right away. PhoneNumbers also has
        /// an initializer, but that collection is replaced by the one assigned here, and after
        /// construction the property can no longer be reassigned.
        /// </summary>
        public FullContactDisplayModel()
        {
            Activities = new ObservableRangeCollection<ContactActivityDisplayModel>();
            Opportunities = new ObservableRangeCollection<ContactOpportunityDisplayModel>();
            PhoneNumbers = new ObservableRangeCollection<PhoneNumberDisplayModel>();
        }

        /// <summary>
        /// Activities and Opportunities have public setters. Replacing either collection raises no
        /// change event, so a bound list keeps showing the old one.
        /// </summary>
        public ObservableRangeCollection<ContactActivityDisplayModel> Activities { get; set; }

        public ObservableRangeCollection<ContactOpportunityDisplayModel> Opportunities { get; set; }

        public ObservableRangeCollection<PhoneNumberDisplayModel> PhoneNumbers { get; } = new ObservableRangeCollection<PhoneNumberDisplayModel>();

        public AddressDisplayModel Address
        {
            get => _address;
            set
            {
                _address = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// DetailsHaveBeenSet, ContactId and ImageBytes are plain auto-properties with no change
        /// event.
        /// </summary>
        public bool DetailsHaveBeenSet { get; set; }

        public string Company
        {
            get => _company;
            set
            {
                _company = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(CompanyAndType));
            }
        }
        
        /// <summary>
        /// Company "Co" and type "T" give "Co - T"; only one of them gives that one alone; neither
        /// gives an empty string.
        /// </summary>
        public string CompanyAndType
        {
            get
            {
                if (!Company.IsBlank() && !ContactTypeName.IsBlank()) return Company + " - " + ContactTypeName;
                if (Company.IsBlank() && ContactTypeName.IsBlank()) return string.Empty;
                return Company.IsBlank() ? ContactTypeName : Company;
            }
        }

        public int? ContactId { get; set; }

        public int? ContactTypeId
        {
            get => _contactTypeId;
            set
            {
                _contactTypeId = value;
                OnPropertyChanged();
            }
        }

        public string ContactTypeName
        {
            get => _contactTypeName;
            set
            {
                _contactTypeName = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(CompanyAndType));
            }
        }

        /// <summary>
        /// Always contains the space, so FirstName "A" with a null LastName gives "A ", and both
        /// null give a single space.
        /// </summary>
        public string DisplayName => FirstName + " " + LastName;

        public string FirstName
        {
            get => _firstName;
            set
            {
                _firstName = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(DisplayName));
                OnPropertyChanged(nameof(NameSort));
                OnPropertyChanged(nameof(PlaceholderText));
            }
        }

        public byte[] ImageBytes { get; set; }

        public string ImageUrl
        {
            get => _imageUrl;
            set
            {
                _imageUrl = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Newtonsoft.Json skips this property, so it is neither written to nor read from JSON.
        /// </summary>
        [JsonIgnore]
        public bool HasBeenUpdatedByAddEdit { get; set; }

        public string LastName
        {
            get => _lastName;
            set
            {
                _lastName = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(DisplayName));
                OnPropertyChanged(nameof(NameSort));
                OnPropertyChanged(nameof(PlaceholderText));
            }
        }

        /// <summary>
        /// Returns the upper-cased first letter of LastName for use as a sort or section key, and
        /// "#" when LastName is null, whitespace or starts with a non-letter. Example: "smith"
        /// gives "S", and "9th" or "" give "#".
        /// </summary>
        public string NameSort
        {
            get
            {
                var isBlank = string.IsNullOrWhiteSpace(LastName);
                // FirstOrDefault on a string yields its first char; it is only reached when the
                // name is not blank, because of the short-circuit.
                var isFirstCharNonLetter = !isBlank && !char.IsLetter(LastName.FirstOrDefault());
               
                return !isBlank && !isFirstCharNonLetter
                           ? $"{LastName[0]}".ToUpperInvariant()
                           : "#";
            }
        }

        /// <summary>
        /// Upper-cased initials, with a space standing in for a blank name. FirstName "ann" and
        /// LastName "lee" give "AL"; a blank first name with "lee" gives " L".
        /// </summary>
        public string PlaceholderText
        {
            get
            {
                var firstChar = FirstName.IsBlank() ? ' ' : FirstName[0];
                var secondchar = LastName.IsBlank() ? ' ' : LastName[0];

                return $"{firstChar}{secondchar}".ToUpperInvariant();
            }
        }

        public string PrimaryEmail
        {
            get => _primaryEmail;
            set
            {
                _primaryEmail = value;
                OnPropertyChanged();
            }
        }

        public string SecondaryEmail
        {
            get => _secondaryEmail;
            set
            {
                _secondaryEmail = value;
                OnPropertyChanged();
            }
        }

        public bool IsBelroVikUser { get; set; }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters can call this with no
        /// argument; the null-conditional call skips the raise when nobody has subscribed.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
