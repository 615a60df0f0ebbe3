/*
 * Tests NavigationHelper against a container that resolves a new TestScreenViewModel each time, so
 * any reuse seen comes from the helper's own cache. Pages are pushed onto a TestNavigation whose
 * stack the tests inspect, and offline state comes from the shared app status and persisted data
 * helpers.
 */
using System;
using System.Threading.Tasks;
using Autofac;
using SyreRa.Core.Initializers;
using SyreRa.Core.Repositories;
using SyreRa.UI.Entities.Implementations.Navigation;
using Xunit;

namespace SyreRa.Tests.UIEntities
{
    /// <summary>
    /// NavigationHelper keeps one view model per screen and builds a new page on every visit.
    /// </summary>
    [Collection("UIEntities")]
    public class NavigationHelperTests : IDisposable
    {
        readonly TestAppStatusHelper _appStatus = new TestAppStatusHelper();
        readonly TestPersistedData _persistedData = new TestPersistedData();
        readonly TestNavigation _navigation = new TestNavigation();
        readonly NavigationHelper _helper;

        public NavigationHelperTests()
        {
            // A new view model on every resolve, so only the helper's cache can make two equal.
            var builder = new ContainerBuilder();
            // UsingConstructor with no types selects the parameterless constructor.
            builder.RegisterType<TestScreenViewModel>().As<ITestScreenViewModel>().UsingConstructor();
            CoreInitializer.Container = builder.Build();

            _helper = new NavigationHelper(_persistedData, new UserDataHelper(), null, _appStatus);
            // Maps the interface to its page and view model types; without this the helper refuses
            // the screen, as the last test shows.
            _helper.Register<ITestScreenViewModel, TestScreenPage, TestScreenViewModel>();
        }

        public void Dispose()
        {
            CoreInitializer.Container = null;
        }

        [Fact]
        public async Task ModelIsKeptUntilDataIsCleared()
        {
            var first = (TestScreenViewModel)_helper.GetModel<ITestScreenViewModel>();

            Assert.Same(first, _helper.GetModel<ITestScreenViewModel>());

            await _helper.ClearData();

            // ClearData calls the cached model's clear hook once, then drops it, so the next
            // GetModel resolves a new one.
            Assert.Equal(1, first.ClearCount);
            Assert.NotSame(first, _helper.GetModel<ITestScreenViewModel>());
        }

        [Fact]
        public async Task EveryVisitBuildsANewPageOverTheSameModel()
        {
            await _helper.NavigateAsync<ITestScreenViewModel>(_navigation, "first");
            await _helper.NavigateAsync<ITestScreenViewModel>(_navigation, "second");

            var model = (TestScreenViewModel)_helper.GetModel<ITestScreenViewModel>();
            var firstPage = (TestScreenPage)_navigation.NavigationStack[0];
            var secondPage = (TestScreenPage)_navigation.NavigationStack[1];

            Assert.NotSame(firstPage, secondPage);
            // The new page's appearing command is the model's Load, so loading waits for the page
            // to appear.
            Assert.Same(model.Load, secondPage.AppearingCommand);
            Assert.Same(secondPage, _helper.CurrentPage);
            Assert.Equal("second", model.Received);
            // Load count stays 0 because nothing raises the page's appearing in this navigation.
            Assert.Equal(0, model.LoadCount);
        }

        [Fact]
        public void PreloadRunsLoadInsteadOfWaitingForThePage()
        {
            // With preload true, Load runs at once and the page gets no appearing command, so it
            // isn't run twice.
            var page = _helper.SetupModelAndGetView<ITestScreenViewModel>(null, null, true);

            Assert.Null(page.AppearingCommand);
            Assert.Equal(1, ((TestScreenViewModel)_helper.GetModel<ITestScreenViewModel>()).LoadCount);
        }

        [Fact]
        public void OfflineScreenWithNothingStoredGetsTheOfflineAlert()
        {
            _appStatus.IsOffline = true;
            // Offline storage enabled but nothing stored, so setting up the screen raises the
            // offline alert flags.
            _persistedData.PersistObject("IsOfflineStorageEnabled", true);

            _helper.SetupModelAndGetView<ITestScreenViewModel>();

            var model = _helper.GetModel<ITestScreenViewModel>();
            Assert.True(model.IsAppOffline);
            Assert.True(model.ShowOfflineNotSupportedScreen);
        }

        [Fact]
        public void UnregisteredScreenCannotBeOpened()
        {
            // A new helper with nothing registered throws ArgumentException instead of building a
            // page.
            var helper = new NavigationHelper(_persistedData, new UserDataHelper(), null, _appStatus);

            Assert.Throws<ArgumentException>(() => helper.SetupModelAndGetView<ITestScreenViewModel>());
        }
    }
}
