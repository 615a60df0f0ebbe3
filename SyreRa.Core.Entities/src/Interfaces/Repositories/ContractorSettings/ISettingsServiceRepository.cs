using SyreRa.Core.Entities.Responses.Settings;

using System.Threading.Tasks;

namespace SyreRa.Core.Entities.Interfaces.Repositories.ContractorSettings
{
    /// <summary>
    /// Represents a repository that is used for all operations on a Settings Service.
    /// </summary>
    public interface ISettingsServiceRepository
    {
        /// <summary>
        /// The value in secondsToRefresh sets how old cached settings may be before they are
        /// fetched again.
        /// </summary>
        Task<AccountingSettings> GetContractorAccountingSettings(int secondsToRefresh);
    }
}
