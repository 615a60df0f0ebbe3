using SyreRa.UI.Entities.Interfaces;

namespace SyreRa.Tests.UIEntities
{
    /// <summary>
    /// The contract of the test screen, as each screen of the app has one.
    /// </summary>
    public interface ITestScreenViewModel : INavigatingViewModel
    {
    }
}
