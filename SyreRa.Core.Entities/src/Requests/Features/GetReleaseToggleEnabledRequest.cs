/*
 * Names one release toggle; the name starts as an empty string, not null.
 */
namespace SyreRa.Core.Entities.Requests.Features
{
    public class GetReleaseToggleEnabledRequest : BaseRequest
    {
        public string ReleaseToggleName { get; set; } = string.Empty;
    }
}
