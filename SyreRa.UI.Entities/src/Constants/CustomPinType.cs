namespace SyreRa.UI.Entities.Constants
{
    /// <summary>
    /// Values of CustomPinDisplayModel.Type, which is shown as a Xamarin.Forms.Maps.PinType.
    /// </summary>
    public static class CustomPinType
    {
        /// <summary>
        /// A plain pin (PinType.Generic).
        /// </summary>
        public const int Regular = 0;
    }
}
