using SyreRa.UI.Entities.Interfaces.Platform;

namespace SyreRa.Android.Platform
{
    public partial class ShareFileService : IShareFileService
    {
    }
}
