/*
 * Subclasses NavigatingViewModel and exposes its protected members through public wrappers;
 * LoadCount, ClearCount and Received record Load runs, data clears and transferred data for a test
 * to check.
 */
using System;
using System.Threading.Tasks;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;

namespace SyreRa.Tests.UIEntities
{
    /// <summary>
    /// A screen built on NavigatingViewModel as the app's screens are, which lets the tests call
    /// the members screens call.
    /// </summary>
    public class TestScreenViewModel : NavigatingViewModel, ITestScreenViewModel
    {
        /// <summary>
        /// Chains to the other constructor with a null helper.
        /// </summary>
        public TestScreenViewModel()
            : this(null)
        {
        }

        public TestScreenViewModel(INavigationHelper navigationHelper)
            : base(navigationHelper: navigationHelper)
        {
            // Each run of Load adds one to LoadCount; the command parameter is ignored.
            Load = BaseCommand.FromAction(_ => LoadCount++);
        }

        public int LoadCount { get; private set; }

        public int ClearCount { get; private set; }

        public object Received { get; private set; }

        /// <summary>
        /// Only the setter is overridden and it just stores the value, so the base setter's
        /// handling of transferred data does not run.
        /// </summary>
        public override object TransferredData
        {
            set => Received = value;
        }

        public void Fail(Exception exception) => ErrorHappened(exception);

        public bool IsStale(TimeSpan interval) => NeedsToRefresh(interval);

        /// <summary>
        /// Stamps LastRefreshTime with the current UTC time, not local time.
        /// </summary>
        public void MarkRefreshed() => LastRefreshTime = DateTime.UtcNow;

        /// <summary>
        /// Counts calls and clears nothing.
        /// </summary>
        protected override Task ClearModelData()
        {
            ClearCount++;
            return Task.CompletedTask;
        }
    }
}
