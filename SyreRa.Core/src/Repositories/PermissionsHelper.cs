/*
 * Keeps the current user's permission flags in memory and as JSON in persisted storage, and
 * announces them through Xamarin.Forms MessagingCenter under the PermissionsChanged message.
 * UpdatePermissions first restores any stored copy and announces it, then asks the permissions
 * service for fresh values and persists them when some are returned. Once UpdatePermissions
 * finishes, Permissions is non-null and subscribers have received a final message, even after a
 * failure. ClearPermissions drops both the in-memory and the stored copy.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Http;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses.Authorization;

namespace SyreRa.Core.Repositories
{
	public class PermissionsHelper : IPermissionsHelper
	{
		private readonly IPermissionsService _permissionsService;
		private readonly IPersistedDataWrapper _persistedDataWrapper;
		private readonly IConnectivity _connectivity;


		/// <summary>
		/// Null until UpdatePermissions first runs, and again after ClearPermissions.
		/// </summary>
		public UserPermissions Permissions { get; private set; }

		/// <summary>
		/// Subscribers receive the Permissions value as the message payload.
		/// </summary>
		public const string PermissionsChanged = "Permissions Have Changed";

		private const string PermissionsKey = "PermissionsKey";

		public PermissionsHelper(IPermissionsService permissionsService, IPersistedDataWrapper persistedDataWrapper, IConnectivity connectivity)
		{
			_permissionsService = permissionsService;
			_persistedDataWrapper = persistedDataWrapper;
			_connectivity = connectivity;
		}

		public void ClearPermissions()
		{
			Permissions = null;
			_persistedDataWrapper.RemoveValue(PermissionsKey);
		}

		public async Task UpdatePermissions()
		{
			try
			{
				// The empty default means nothing is stored, and IsBlank then skips the restore.
				var settingsPermissions = _persistedDataWrapper.GetValueOrDefault(PermissionsKey, string.Empty);

				if (!settingsPermissions.IsBlank())
				{
					var storedPermissions = JsonConvert.DeserializeObject<PermissionsStorage>(settingsPermissions);
					Permissions = new UserPermissions
					{
						CanViewContacts = storedPermissions.CanViewContacts,
						CanEditContacts = storedPermissions.CanEditContacts,
						CanViewFinancials = storedPermissions.CanViewFinancials,
						CanEditFinancials = storedPermissions.CanEditFinancials,
						CanEditSchedules = storedPermissions.CanEditSchedules,
						CanMarkScheduleTasksComplete = storedPermissions.CanMarkScheduleTasksComplete,
						IsContractorAdmin = storedPermissions.IsContractorAdmin
					};


					// An early announcement with the stored values, made before the service call.
					// The finally block sends again, so one update can produce two messages.
					MessagingCenter.Send<IPermissionsHelper, UserPermissions>(this, PermissionsChanged, Permissions);
				}

				// ConfigureAwait(false) lets the rest of the method, including the Send in
				// finally, run off the original synchronization context.
				await UpdatePermissionsFromService().ConfigureAwait(false);
				
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
				// A null stored object or any failure before Permissions was set falls back to a
				// new UserPermissions, so subscribers are not sent null.
				if (Permissions.IsNull()) Permissions = new UserPermissions();
			}
			finally
			{
				// Runs whether the update succeeded or failed.
				MessagingCenter.Send<IPermissionsHelper, UserPermissions>(this, PermissionsChanged, Permissions);
			}
		}

		private async Task UpdatePermissionsFromService()
		{
			var permissions = await _permissionsService.GetPermissions(true);

			// A null result keeps the permissions already in memory, such as those restored from
			// storage, and leaves storage untouched.
			if (permissions.IsNull())
			{
				if (Permissions.IsNull()) Permissions = new UserPermissions();
				return;
			}

			Permissions = permissions;
			PermissionsStorage permissionsStorage = new PermissionsStorage
			{
				CanViewContacts = permissions.CanViewContacts,
				CanEditContacts = permissions.CanEditContacts,
				CanViewFinancials = permissions.CanViewFinancials,
				CanEditFinancials = permissions.CanEditFinancials,
				CanEditSchedules = permissions.CanEditSchedules,
				CanMarkScheduleTasksComplete = permissions.CanMarkScheduleTasksComplete,
				IsContractorAdmin = permissions.IsContractorAdmin
			};

			// Saved so the next UpdatePermissions can restore these values before the service
			// replies.
			_persistedDataWrapper.PersistValue(PermissionsKey, JsonConvert.SerializeObject(permissionsStorage));
		}
	}
}
