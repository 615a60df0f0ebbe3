using System.Threading.Tasks;

namespace SyreRa.Core.Entities.Interfaces.Repositories
{
    /// <summary>
    /// Represents a repository object that will hydrate with all the versions information for the app.
    /// We are interested in
    /// 1. Determining if the latest version of the app is a breaking change or not.
    /// </summary>
    public interface IVersionHelper
    {
        /// <summary>
        /// Gets the name of the app version.
        /// </summary>
        /// <returns>The current version name</returns>
        string AppVersion { get; }

        /// <summary>
        /// Updates the current app version name in the locally persisted data. Calls an API the first time
        /// and then reads it from local storage subsequently.
        /// </summary>
        /// <returns>Boolean value indicating whether latest version is braking or not</returns>
        Task<bool> IsLatestVersionBreaking();
    }
}
