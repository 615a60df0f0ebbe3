/*
 * Lists the environment choices, numbered in order from 0, so ARA is 0, Core is 2 and DeltaForce2
 * is 12.
 */
namespace SyreRa.Core.Entities.Enums
{
    public enum EnvironmentConfigurations
    {
        ARA,
        ARA2,
        Core,
        Core2,
        Mobile,
        ProdTest,
        Quality,
        PT,
        CloudDawgs,
        Core3,
        Shield,
        DeltaForce,
        DeltaForce2
    }
}
