using System.Runtime.CompilerServices;

namespace SyreRa.UI.Entities.DisplayModels.Defaults
{
    /// <summary>
    /// A two-row entry for a workspace user that adds branding and icon image URLs. Both raise
    /// change notifications on every assignment.
    /// </summary>
    public class WorkSpaceUserDisplayModel : DefaultTwoRowDisplayModel
    {
        private string _brandingImageSource;
        private string _iconImageSource;

        /// <summary>
        ///   The source URL for the branding image.
        /// </summary>
        /// <value>The source URL for the branding image.</value>
        public string BrandingImageSource
        {
            get => _brandingImageSource;
            set
            {
                _brandingImageSource = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        ///   The source URL for the user's icon.
        /// </summary>
        /// <value>The source URL for the user's icon.</value>
        public string IconImageSource
        {
            get => _iconImageSource;
            set
            {
                _iconImageSource = value;
                OnPropertyChanged();
            }
        }
    }
}
