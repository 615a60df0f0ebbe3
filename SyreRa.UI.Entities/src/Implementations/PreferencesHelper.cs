/*
 * Stores and reads user preferences through one persisted-data wrapper, with each property tied to
 * its own storage key. Strings and numbers go through GetValueOrDefault and PersistValue, while
 * the status list and device record go through GetObject and PersistObject. Every getter passes a
 * default that stands in when the key holds nothing.
 */
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Responses;
using SyreRa.UI.Entities.Interfaces;
using System.Collections.Generic;

namespace SyreRa.UI.Entities.Implementations
{
    public class PreferencesHelper : IPreferencesHelper
    {
        private readonly IPersistedDataWrapper _persistedData;

        public PreferencesHelper(IPersistedDataWrapper persistedData)
        {
            _persistedData = persistedData;
        }

        public string LoginEmail
        {
            // Reads as an empty string until a login email has been persisted.
            get => _persistedData.GetValueOrDefault("LoginEmail", string.Empty);
            set => _persistedData.PersistValue("LoginEmail", value);
        }

        public int ProjectGroupFilter
        {
            // Reads as 0 until a group filter has been persisted.
            get => _persistedData.GetValueOrDefault("ProjectGroupFilter", 0);
            set => _persistedData.PersistValue("ProjectGroupFilter", value);
        }

        public List<ProjectStatus> ProjectStatusFilters
        {
            // With nothing stored, the filter holds every phase the filter page offers, so a first
            // run shows all of them rather than an empty list.
            get => _persistedData.GetObject("ProjectStatusFilters", new List<ProjectStatus>(PhaseConstants.PhasesList));
            set => _persistedData.PersistObject("ProjectStatusFilters", value);
        }

        public MobileDeviceInformation RegisteredMobileDevice
        {
            // With nothing stored, this returns a device whose first argument is null and whose
            // type is NotInitialized, rather than returning null.
            get => _persistedData.GetObject("RegisteredMobileDevice", new MobileDeviceInformation(null, MobileDeviceType.NotInitialized));
            set => _persistedData.PersistObject("RegisteredMobileDevice", value);
        }
    }
}
