/*
 * Pairs a build configuration with a build platform.
 */
using SyreRa.Core.Entities.Enums;

namespace SyreRa.Core.Entities.Shared
{
    public class MSBuildConfiguration
    {
        public BuildConfigurations Configuration { get; set; }

        public BuildPlatforms Platform { get; set; }
    }
}
