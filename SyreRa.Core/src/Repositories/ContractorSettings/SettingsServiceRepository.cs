/*
 * Caches the current contractor's accounting settings from the settings service in one field. It
 * fetches again when the cache is empty, belongs to another contractor, or NeedsToRefresh reports
 * that the secondsToRefresh window has passed. Each rebuild relabels the default cost type before
 * the result is stored.
 */
using System.Linq;
using System.Threading.Tasks;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.ContractorSettings;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Repository;
using SyreRa.Core.Entities.Responses.Settings;
using SyreRa.Core.Entities.Extensions;

namespace SyreRa.Core.Repositories.ContractorSettings
{
    public class SettingsServiceRepository : BaseServiceRepository, ISettingsServiceRepository
    {
        private readonly ISettingsService _settingsService;
        private readonly IUserDataHelper _userDataHelper;

        private GenericBaseRepositoryResponse<AccountingSettings> _contractorAccountingSettings;

        public SettingsServiceRepository(ISettingsService settingsService, IUserDataHelper userDataHelper)
        {
            _settingsService = settingsService;
            _userDataHelper = userDataHelper;
        }

        public async Task<AccountingSettings> GetContractorAccountingSettings(int secondsToRefresh)
        {
            // The contractor check reads the current user's data on every call, so switching
            // contractors forces a fetch even inside the time window.
            if (_contractorAccountingSettings.IsNull() || _contractorAccountingSettings.ContractorId != _userDataHelper.GetUserData().ContractorId || NeedsToRefresh(_contractorAccountingSettings.LastRefreshTime, secondsToRefresh))
            {
               await BuildAccountingSettingsRepository();
            }
            return _contractorAccountingSettings.Result;
        }

        private async Task BuildAccountingSettingsRepository()
        {
            var service = await _settingsService.GetAccountingSettings();
            var defaultCostType = service.CostTypesList.FirstOrDefault(x => x.IsDefault);
            // Only the first cost type marked IsDefault is renamed, and it is renamed on the
            // fetched object itself, so callers see "None" as its text. If no entry is marked
            // default, the list is cached unchanged.
            if (defaultCostType != null) defaultCostType.ItemText = "None";
            _contractorAccountingSettings = new GenericBaseRepositoryResponse<AccountingSettings>() { Result = service, ContractorId = _userDataHelper.GetUserData().ContractorId, LastRefreshTime = System.DateTime.UtcNow };
        }
    }
}
