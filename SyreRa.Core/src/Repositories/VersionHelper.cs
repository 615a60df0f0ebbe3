/*
 * Reports the running app's version and asks the launch repository whether any newer release
 * breaks earlier ones. IsLatestVersionBreaking sends the device's version code and OS type, with
 * the Constructor app type, and gets back a list of newer versions.
 */
using System.Linq;
using System.Threading.Tasks;
using SyreRa.Core.Entities;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Repositories.Auth;
using SyreRa.Core.Entities.Requests;

namespace SyreRa.Core.Repositories
{
	public class VersionHelper : IVersionHelper
	{
		private readonly IDevice _device;
		private readonly ILaunchRepository _launchRepository;

		public VersionHelper(IDevice device, ILaunchRepository launchRepository)
		{
			_device = device;
			_launchRepository = launchRepository;
		}

		public string AppVersion => _device.GetCurrentAppVersionString();

		public async Task<bool> IsLatestVersionBreaking()
		{
			var versionRequest = new VersionRequest
			{
				AppType = MobileAppType.Constructor,
				CurrentVersionCode = _device.GetCurrentAppVersionCode(),
				OSType = _device.OSType
			};

			var versions = await _launchRepository.GetNewerVersions(versionRequest);

			// True when at least one newer version has BreaksPrevious set. A null or empty list
			// gives false.
			return versions != null && versions.Any(i=>i.BreaksPrevious);
		}
	}
}
