/*
 * Reports whether a release toggle is on. The value defaults to false.
 */
namespace SyreRa.Core.Entities.Responses.Features
{
    public class GetReleaseToggleEnabledResponse
    {
        public bool IsReleaseToggleEnabled { get; set; } = false;

    }
}
