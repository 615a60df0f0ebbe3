namespace SyreRa.UI.Entities.Interfaces.Auth
{
    /// <summary>
    /// Startup screen that runs the offline, sign-in and version checks and then opens the main
    /// page; it takes the launch options as a SplashScreenDataTransfer.
    /// </summary>
    public interface IExtendedSplashScreenViewModel : INavigatingViewModel
    {
    }
}
