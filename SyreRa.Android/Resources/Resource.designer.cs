// The app's resource ids. On a real Android build aapt generates this class from Resources/
// (each file under Resources/drawable gives a Drawable id); here it is written out to mirror what
// aapt generates for the resources in this folder, with ids numbered as aapt numbers them.
namespace SyreRa.Android
{
    /// <summary>
    /// Resource ids, one nested class per resource type.
    /// </summary>
    public partial class Resource
    {
        /// <summary>
        /// The images under Resources/drawable.
        /// </summary>
        public partial class Drawable
        {
            /// <summary>
            /// Resources/drawable/cocoIcon_notificationIcon.png: the small icon of notifications.
            /// </summary>
            public const int cocoIcon_notificationIcon = 0x7f020000;

            /// <summary>
            /// Resources/drawable/ic_launcher.png: the app's icon.
            /// </summary>
            public const int ic_launcher = 0x7f020001;
        }
    }
}
