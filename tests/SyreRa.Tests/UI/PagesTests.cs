using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Autofac;
using Autofac.Core;
using SyreRa.Components.DisplayModels;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Responses.Authentication;
using SyreRa.Core.Entities.Responses.TimeClock;
using SyreRa.Core.Entities.Shared;
using SyreRa.Core.Initializers;
using SyreRa.UI;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.DataTransfer.MainTabs.TimeClock;
using SyreRa.UI.Entities.DataTransfer.Shared;
using SyreRa.UI.Entities.DisplayModels.Contacts;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.MainTabs.Contacts;
using SyreRa.UI.Entities.Interfaces.MainTabs.TimeClock;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.Interfaces.Shared;
using SyreRa.UI.Initializers;
using SyreRa.UI.Pages;
using Xamarin.Forms;
using Xunit;
using Activity = Android.App.Activity;
using TimeClockSelectableItemType = SyreRa.UI.Entities.Enums.TimeClockSelectableItemType;

namespace SyreRa.Tests.UI
{
    /// <summary>
    /// Every screen UIInitializer maps opens: its page is built from its XAML with its view model,
    /// under the Android stand-in's Xamarin.Forms platform, and appears.
    /// </summary>
    [Collection("UIEntities")]
    public class PagesTests : IDisposable
    {
        public void Dispose()
        {
            CoreInitializer.Container = null;
            Application.Current = null;
        }

        [Fact]
        public void EveryMappedPageOpensWithItsViewModel()
        {
            var mappings = RecordMappings();
            Assert.NotEmpty(mappings);

            CoreInitializer.Init(new TestPlatformInitializer(), new UIInitializer(),
                new MSBuildConfiguration { Configuration = BuildConfigurations.Debug, Platform = BuildPlatforms.Android });
            SignIn(CoreInitializer.Container.Resolve<IUserDataHelper>());
            Forms.Init(new Activity(), null);
            var app = new App();
            Application.Current = app;
            var navigationHelper = CoreInitializer.Container.Resolve<INavigationHelper>();

            var failures = new List<string>();
            foreach (var (key, pageType, viewModelType) in mappings)
            {
                try
                {
                    if (viewModelType == null)
                        OpenReadOnlyPage(pageType, key);
                    else
                        OpenPage(navigationHelper, key, pageType, viewModelType);
                }
                catch (Exception exception)
                {
                    while (exception is TargetInvocationException { InnerException: { } inner })
                        exception = inner;
                    failures.Add($"{pageType.Name}: {exception.GetType().Name}: {exception.Message}");
                }
            }

            Assert.True(failures.Count == 0, string.Join(Environment.NewLine, failures));
        }

        /// <summary>
        /// Puts a signed-in contractor in memory, as sign-in does before any of these screens is
        /// reached.
        /// </summary>
        private static void SignIn(IUserDataHelper userDataHelper)
        {
            userDataHelper.UpdateUserData(new UserData(null)
            {
                UserId = 7,
                ContractorId = 3,
                CurrentUserType = UserType.Contractor,
                UserIsValid = true,
                ValidationToken = "token-1",
                LastRefreshTime = DateTime.UtcNow
            });
            userDataHelper.UpdateUserInfo(new UserInfo
            {
                UserOId = 7,
                FirstName = "Ada",
                LastName = "Builder",
                DisplayName = "Ada Builder",
                Email = "ada@example.com",
                CoConUserType = UserType.Contractor,
                ContractorUserCurrencySymbol = "$",
                DateFormat = DateFormat.MonthDayYear
            });
            userDataHelper.UpdateContractorUserInfo(new ContractorUserInfo { ContractorName = "Builders", DateFormat = DateFormat.MonthDayYear });
        }

        /// <summary>
        /// Runs UIInitializer's mapping against a recorder, as the app runs it against the
        /// navigation helper.
        /// </summary>
        private static List<(Type Key, Type Page, Type ViewModel)> RecordMappings()
        {
            var recorder = DispatchProxy.Create<INavigationHelper, MappingRecorder>();
            var builder = new ContainerBuilder();
            builder.RegisterInstance(recorder).As<INavigationHelper>();
            new UIInitializer().RegisterElements(builder.Build());
            return ((MappingRecorder)(object)recorder).Mappings;
        }

        /// <summary>
        /// Builds the page as navigation does (its view model from the container), checks that it
        /// shows that view model, then makes it appear without running the view model's load.
        /// </summary>
        private static void OpenPage(INavigationHelper navigationHelper, Type viewModelInterface, Type pageType, Type viewModelType)
        {
            // A screen whose view model is registered only under parent-page keys is opened under
            // its first key, as the pages that lead to it do.
            var key = CoreInitializer.Container.IsRegistered(viewModelInterface)
                ? ParentPageKey.None
                : CoreInitializer.Container.ComponentRegistry.Registrations
                    .SelectMany(r => r.Services)
                    .OfType<KeyedService>()
                    .Where(s => s.ServiceType == viewModelInterface)
                    .Select(s => (ParentPageKey)s.ServiceKey)
                    .First();

            HandOver(navigationHelper, viewModelInterface, key);

            var view = (IBaseAppView)typeof(INavigationHelper).GetMethod(nameof(INavigationHelper.SetupModelAndGetView))
                .MakeGenericMethod(viewModelInterface)
                .Invoke(navigationHelper, new object[] { TransferredDataFor(viewModelInterface), null, false, key });

            Assert.IsType(pageType, view);
            Assert.IsAssignableFrom(viewModelType, view.Model);

            view.AppearingCommand = null;

            if (view is Page page)
            {
                Application.Current.MainPage = new NavigationPage(page);
                ((IPageController)page).SendAppearing();
                ((IPageController)page).SendDisappearing();
            }
            else
            {
                Assert.IsAssignableFrom<TemplatedContentView>(view);
            }
        }

        /// <summary>
        /// What the screen leading to a page passes with the navigation, for the pages that are
        /// only reached with it: a time entry (with the can-manage and synced flags), an opportunity,
        /// the kind of time clock item to pick and the list of items to choose from.
        /// </summary>
        private static object TransferredDataFor(Type viewModelInterface)
        {
            if (viewModelInterface == typeof(ITimeEntryDetailsPageViewModel) || viewModelInterface == typeof(IAddEditTimeEntryPageViewModel))
                return Tuple.Create(new TimeClockEntry(), true, false);

            if (viewModelInterface == typeof(IAddEditOpportunityPageViewModel))
                return new ContactOpportunityDisplayModel();

            if (viewModelInterface == typeof(ITimeClockSelectableItemsPageViewModel))
                return new TimeClockSelectableItemDataTransfer { TimeClockSelectableItemType = TimeClockSelectableItemType.Project };

            if (viewModelInterface == typeof(IDefaultOneRowMultiSelectableItemsListPageViewModel))
                return new DefaultOneRowMultiSelectableItemsListPageDataTransfer
                {
                    PageTitle = "Recipients",
                    SelectedItems = new List<int>(),
                    ServiceCallMethod = id => Task.FromResult<object>(new List<SelectableItemDisplayModel>()),
                    DisplayModelConversionMethod = (items, selected) => (IEnumerable<SelectableItemDisplayModel>)items ?? new List<SelectableItemDisplayModel>(),
                    GetUpdatedSelectedItemsMethod = (selected, items) => { },
                    SearchMethod = (items, text) => items
                };

            if (viewModelInterface == typeof(IDefaultOneRowDisplayListPageViewModel))
                return new DefaultOneRowDisplayListPageDataTransfer
                {
                    PageTitle = "Items",
                    ServiceCallMethod = id => Task.FromResult<object>(new List<SelectableItemDisplayModel>()),
                    DisplayModelConversionMethod = items => (IEnumerable<SelectableItemDisplayModel>)items ?? new List<SelectableItemDisplayModel>(),
                    GetSelectedItemMethod = (id, item) => { },
                    SearchMethod = (items, text) => items
                };

            return null;
        }

        /// <summary>
        /// What the screen leading to a page sends its view model before navigating: the contact
        /// shown or edited.
        /// </summary>
        private static void HandOver(INavigationHelper navigationHelper, Type viewModelInterface, ParentPageKey key)
        {
            if (viewModelInterface == typeof(IContactDetailsPageViewModel))
                navigationHelper.SendDataToModel<IContactsPageViewModel, IContactDetailsPageViewModel>(new FullContactDisplayModel(), key);
            else if (viewModelInterface == typeof(IAddEditContactPageViewModel))
                navigationHelper.SendDataToModel<IContactDetailsPageViewModel, IAddEditContactPageViewModel>(new FullContactDisplayModel());
        }

        /// <summary>
        /// Builds a read-only page and binds it to a new model, as NavigateToReadOnlyPageAsync
        /// does.
        /// </summary>
        private static void OpenReadOnlyPage(Type pageType, Type modelType)
        {
            var page = (Page)Activator.CreateInstance(pageType);
            var constructor = modelType.GetConstructors().OrderBy(c => c.GetParameters().Length).First();
            page.BindingContext = constructor.Invoke(constructor.GetParameters().Select(p => (object)null).ToArray());

            Application.Current.MainPage = new NavigationPage(page);
            ((IPageController)page).SendAppearing();
            ((IPageController)page).SendDisappearing();
        }
    }
}
