namespace SyreRa.Core.Entities.Enums
{
    /// <summary>
    /// None is 0, and ThreeSixtyPhoto is 1.
    /// </summary>
    public enum SpecialFileType
    {
        None = 0,
        ThreeSixtyPhoto,

        // Names the callers use: the 360 photo's names, PDF among them (the project's photos list
        // marks a 360 photo by it), take ThreeSixtyPhoto's value and Default is None.
        Default = None,
        IsProvisional360Panorama = ThreeSixtyPhoto,
        PDF = ThreeSixtyPhoto,
        Pano = ThreeSixtyPhoto,
        PhotoSphere = ThreeSixtyPhoto,
        Progress360 = ThreeSixtyPhoto,
        ThreeSixty = ThreeSixtyPhoto
    }
}
