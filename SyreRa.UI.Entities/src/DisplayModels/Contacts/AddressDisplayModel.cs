/*
 * Bindable postal address that builds two display strings from its parts. One is a street line
 * from lines one and two, the other a locality line from city, state and postal code. Each setter
 * raises a change event for its own property and one for the derived string it feeds, so labels
 * bound to either refresh. ToString joins both derived strings with a space and drops whichever is
 * blank.
 */
using SyreRa.Core.Entities.Extensions;
using MvvmHelpers;


namespace SyreRa.UI.Entities.DisplayModels.Contacts
{
    public class AddressDisplayModel : ObservableObject
    {
        public int AddressId { get; set; }
        public string AddressDigest => AddressLine2.IsBlank() ? AddressLine1 : $"{AddressLine1} {AddressLine2}";
       
        private string _addressLine1;
        public string AddressLine1
        {
            get => _addressLine1;
            set
            {
                _addressLine1 = value;
                // Both events are needed: AddressDigest has no setter, so without the second event
                // a label bound to it would keep the old text.
                OnPropertyChanged(nameof(AddressLine1));
                OnPropertyChanged(nameof(AddressDigest));
            }
        }

        private string _addressLine2;
        public string AddressLine2
        {
            get => _addressLine2;
            set
            {
                _addressLine2 = value;
                OnPropertyChanged(nameof(AddressLine2));
                OnPropertyChanged(nameof(AddressDigest));
            }
        }

        private string _city;
        public string City
        {
            get => _city;
            set
            {
                _city = value;
                OnPropertyChanged(nameof(City));
                // City is part of the locality text, so its change must be announced too.
                OnPropertyChanged(nameof(CityStateAndPostalCode));
            }
        }

        /// <summary>
        /// Has no backing field; every read calls GetCityStateAndPostalCode. The City, State,
        /// PostalCode and Country setters raise its change event.
        /// </summary>
        public string CityStateAndPostalCode => GetCityStateAndPostalCode();

        private string _postalCode;
        public string PostalCode
        {
            get => _postalCode;
            set
            {
                _postalCode = value;
                OnPropertyChanged(nameof(PostalCode));
                OnPropertyChanged(nameof(CityStateAndPostalCode));
            }
        }

        private string _state;
        public string State
        {
            get => _state;
            set
            {
                _state = value;
                OnPropertyChanged(nameof(State));
                OnPropertyChanged(nameof(CityStateAndPostalCode));
            }
        }

        private string _country;
        public string Country
        {
            get => _country;
            set
            {
                _country = value;
                OnPropertyChanged(nameof(Country));
                OnPropertyChanged(nameof(CityStateAndPostalCode));
            }
        }


        public override string ToString()
        {
            // When both are blank the first branch is taken, returning the locality text, which is
            // then blank as well. Example: digest "A B" and locality "C, S" give "A B C, S".
            if (AddressDigest.IsBlank()) return CityStateAndPostalCode;
            else if (CityStateAndPostalCode.IsBlank()) return AddressDigest;
            else return AddressDigest + " " + CityStateAndPostalCode;
        }

        /// <summary>
        /// City picks the shape. With a city, GetValueWhenCityPopulated builds the comma form.
        /// Without one, state and postal code are joined by a space, either one alone is used, or
        /// the result is an empty string. Example: no city, State "S" and PostalCode "P" give "S
        /// P".
        /// </summary>
        private string GetCityStateAndPostalCode()
        {
            var isCityPopulated = !City.IsBlank();

            var showState = !State.IsBlank();
            var showPostalCode = !PostalCode.IsBlank();

            return isCityPopulated
                       ? GetValueWhenCityPopulated(showState, showPostalCode)
                       : showState
                             ? showPostalCode
                                ? State + " " + PostalCode
                                : State
                             : showPostalCode
                                ? PostalCode
                                : string.Empty;
        }

        /// <summary>
        /// City comes first, with a comma before whatever follows. City "C", State "S" and
        /// PostalCode "P" give "C, S P"; with only the postal code it is "C, P"; with neither it is
        /// just "C".
        /// </summary>
        private string GetValueWhenCityPopulated(bool showState, bool showPostal) => showState && showPostal
                                                                                         ? City + ", " + State + " " + PostalCode
                                                                                         : showState
                                                                                            ? City + ", " + State
                                                                                            : showPostal
                                                                                               ? City + ", " + PostalCode
                                                                                               : City;

    }
}
