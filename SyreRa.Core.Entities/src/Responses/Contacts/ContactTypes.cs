/*
 * Maps contact type ids to their names.
 */
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Contacts
{
    public class ContactTypes
    {
        public ContactTypes()
        { 
            // The dictionary starts empty rather than null. It is bound to the JSON key
            // ContactTypes.
            AvailableContactTypes = new Dictionary<int, string>();
        }
        [Newtonsoft.Json.JsonProperty("ContactTypes")]
        public Dictionary<int, string> AvailableContactTypes { get; set; }
    }
}
