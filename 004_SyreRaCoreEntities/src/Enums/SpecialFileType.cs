namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// None is 0, and ThreeSixtyPhoto is 1.
    /// </summary>
    public enum SpecialFileType
    {
        None = 0,
        ThreeSixtyPhoto,

        // Names the callers use, each with a value of its own after the original members.
        Default = 2,
        IsProvisional360Panorama = 3,
        PDF = 4,
        Pano = 5,
        PhotoSphere = 6,
        Progress360 = 7,
        ThreeSixty = 8
    }
}
