namespace SyreRa.UI.Entities.Interfaces.Auth
{
    /// <summary>
    /// Screen shown when signing in could not complete; its Retry runs the startup checks again.
    /// </summary>
    public interface IRetrySignInPageViewModel : INavigatingViewModel
    {
    }
}
