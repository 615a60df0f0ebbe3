/*
 * Whether one feature, identified by FeatureId, is enabled.
 */
namespace SyreRa.Core.Entities.Responses.Features
{
    public class FeatureStatus
    {
        public int FeatureId { get; set; }
        public bool IsEnabled { get; set; }
    }
}
