/*
 * Stores the user's permission flags, serialized under short fixed JSON keys instead of the
 * property names. Renaming a property leaves the JSON unchanged, but changing a key string means
 * previously written JSON no longer fills that flag.
 */
namespace SyreRa.Core.Entities.Responses.Authorization
{
    using SyreRa.Core.Entities.Repository;
    using Newtonsoft.Json;

    public class PermissionsStorage
    {
        [JsonProperty("Arc_1hgvzq12")]
        public bool CanViewContacts { get; set; }

        [JsonProperty("Arc_2uygbn7q")]
        public bool CanEditContacts { get; set; }

        [JsonProperty("Arc_3uygbn7q")]
        public bool CanViewFinancials { get; set; }

        [JsonProperty("Arc_4uygbn7q")]
        public bool CanEditFinancials { get; set; }

        [JsonProperty("Arc_5uygbn7q")]
        public bool CanEditSchedules { get; set; }

        [JsonProperty("Arc_7uygbn7q")]
        public bool CanMarkScheduleTasksComplete { get; set; }

        /// <summary>
        /// This key uses 6, while CanMarkScheduleTasksComplete above uses 7; each key is matched by
        /// its string, not by position.
        /// </summary>
        [JsonProperty("Arc_6uygbn7q")]
        public bool IsContractorAdmin { get; set; }
    }
}
