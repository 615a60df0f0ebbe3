namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// None is 0, and ThreeSixtyPhoto is 1.
    /// </summary>
    public enum SpecialFileType
    {
        None = 0,
        ThreeSixtyPhoto
    }
}
