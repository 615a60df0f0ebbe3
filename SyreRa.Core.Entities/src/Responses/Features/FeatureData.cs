/*
 * Holds the on or off status of each feature for one contractor.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace SyreRa.Core.Entities.Responses.Features
{
    public class FeatureData
    {
        /// <summary>
        /// This constructor leaves MobileFeatures null. The contractor overload starts it as an
        /// empty list.
        /// </summary>
        public FeatureData()
        {
        }

        public FeatureData(int contractorId)
        {
            RelatedContractorId = contractorId;
            MobileFeatures = new List<FeatureStatus>();
        }

        /// <summary>
        /// JsonIgnore means this value never comes from JSON, so code must set it, for example
        /// through the contractor constructor.
        /// </summary>
        [JsonIgnore]
        public int RelatedContractorId { get; set; }

        [JsonProperty("MobileFeatureList")]
        public List<FeatureStatus> MobileFeatures { get; set; }
    }
}
