using Xunit;

namespace SyreRa.Tests.Core
{
    /// <summary>
    /// The core tests point the local data folder at a temp folder for the process, so they run
    /// alone.
    /// </summary>
    [CollectionDefinition("Core", DisableParallelization = true)]
    public class CoreCollection
    {
    }
}
