/*
 * Three analytics key names, each string equal to its constant's name.
 */
namespace SyreRa.Core.Entities.Constants
{
    public static class AnalyticsConstants
    {
		public const string ContractorId = "ContractorId";
		public const string CurrentUserType = "CurrentUserType";
		public const string UserId = "UserId";
	}
}
