namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// None is 0, and ThreeSixtyPhoto is 1.
    /// </summary>
    public enum SpecialFileType
    {
        None = 0,
        ThreeSixtyPhoto,

        // Names the callers use: the 360 photo's names take ThreeSixtyPhoto's value and Default
        // is None; PDF has a value of its own after the original members.
        Default = None,
        IsProvisional360Panorama = ThreeSixtyPhoto,
        PDF = 4,
        Pano = ThreeSixtyPhoto,
        PhotoSphere = ThreeSixtyPhoto,
        Progress360 = ThreeSixtyPhoto,
        ThreeSixty = ThreeSixtyPhoto
    }
}
