/*
 * Maps view-model interfaces to page types, creates and caches view models, builds pages bound to
 * them, and pushes or pops those pages on Xamarin.Forms navigation stacks while keeping
 * CurrentPage in step. Register must run for a view-model interface before GetModel,
 * GetReusableModel or SetupModelAndGetView can serve it. Models are resolved from the Autofac
 * container held by CoreInitializer and cached either once per type or once per type and
 * ParentPageKey. Most navigation methods go through SetupModelAndGetView, which copies app status
 * and offline settings into the model and then either runs Load at once or hands it to the page to
 * run on appearing. SetMainPage records the main navigation that the modal helpers rely on and
 * replays a pending notification payload, while app status messages are broadcast to the cached
 * models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using SyreRa.Core.Entities.Events;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Data;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Requests;
using SyreRa.Core.Entities.Responses;
using SyreRa.Core.Initializers;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.MainTabs;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications;
using SyreRa.UI.Entities.Interfaces.MainTabs.Communications.NewMessage;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects;
using SyreRa.UI.Entities.Interfaces.Navigation;
using MvvmHelpers;
using Syncfusion.SfSchedule.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Application = Xamarin.Forms.Application;
using NavigationPage = Xamarin.Forms.NavigationPage;
using SyreRa.UI.Entities.Enums;
using Xamarin.Essentials;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Enums;
using SyreRa.UI.Entities.DataTransfer.MainTabs.Communications;
using Page = Xamarin.Forms.Page;

namespace SyreRa.UI.Entities.Implementations.Navigation
{
    public class NavigationHelper : INavigationHelper
    {
        #region Fields

        /// <summary>
        /// Used for fire-and-forget page events and for logging exceptions caught while clearing
        /// data or following a deep link.
        /// </summary>
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// Supplies the offline and maintenance flags copied into each model, and raises
        /// AppStatusChanged, which triggers a broadcast to the cached models.
        /// </summary>
        private readonly IAppStatusHelper _appStatusHelper;
        /// <summary>
        /// Filled only by CreateAndAddModel, which GetModel calls when no cached model is a T, so
        /// later lookups for T reuse the first match.
        /// </summary>
        private readonly List<INavigatingViewModel> _createdModels;
        /// <summary>
        /// Lets one view-model type back several pages at once, one model per ParentPageKey, as
        /// looked up by GetReusableModel.
        /// </summary>
        private readonly List<ReusablePageModel> _createdReusableModels;
        /// <summary>
        /// Serves as a registration check before a model is resolved; the model itself comes from
        /// the container, not from the concrete type stored here.
        /// </summary>
        private readonly Dictionary<Type, Type> _modelRegistrations;
        /// <summary>
        /// Holds both interactive pages (from Register) and read-only pages (from
        /// RegisterReadOnlyPage); the page type is instantiated through Activator each time a page
        /// is shown.
        /// </summary>
        private readonly Dictionary<Type, Type> _pageRegistrations;
        private readonly IPersistedDataWrapper _persistedDataWrapper;
        private readonly IUserDataHelper _userDataHelper;
        /// <summary>
        /// Set by SetMainPage only when the main page is the main tab or project overview model, so
        /// the modal helpers, PopModalAsync and PopToRootAndNavigateAsync need that call to have
        /// happened first.
        /// </summary>
        private INavigation _mainPageNavigation;
        /// <summary>
        /// Pairs a cached model with the ParentPageKey it was resolved for, so that type and key
        /// together identify it.
        /// </summary>
        private class ReusablePageModel
        {
            #region Properties

            public ParentPageKey ParentPage { get; set; }
            public INavigatingViewModel Model { get; set; }
            
            #endregion
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Chains to the private constructor so the caches exist before the status event is
        /// subscribed; from then on a status change can broadcast to models.
        /// </summary>
        public NavigationHelper(IPersistedDataWrapper persistedDataWrapper, IUserDataHelper userDataHelper, IAnalyticsService analyticsService, IAppStatusHelper appStatusHelper)
            : this()
        {
            _userDataHelper = userDataHelper;
            _analyticsService = analyticsService;
            _appStatusHelper = appStatusHelper;
            
            _persistedDataWrapper = persistedDataWrapper;

            _appStatusHelper.AppStatusChanged += OnAppStatusChanged;
        }

        private NavigationHelper()
        {
            _createdModels = new List<INavigatingViewModel>();
            _createdReusableModels = new List<ReusablePageModel>();
            _modelRegistrations = new Dictionary<Type, Type>();
            _pageRegistrations = new Dictionary<Type, Type>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Updated after pushes and pops so it names the page on top; SetMainPage may store a
        /// NavigationPage wrapper here, while the navigation methods store the inner page.
        /// </summary>
        public Page CurrentPage { get; set; }

        /// <summary>
        /// A pending deep-link payload; it is consumed by the next SetMainPage call for the main
        /// tab or project overview model and then cleared.
        /// </summary>
        public Dictionary<string, object> NotificationPayloadOptions { get; set; }

         #endregion

        #region Methods

        /// <summary>
        /// A payload flagged IsShortcut opens project selection; any other payload is read as a
        /// conversation thread notification. Both open through the modal helper, which pushes onto
        /// the main navigation rather than the navigation passed in.
        /// </summary>
        private async Task CheckAndHandleDeepLinkingIfRequiredAsync(INavigation navigation)
        {
            if(NotificationPayloadOptions == null)
                return;

            if (NotificationPayloadOptions.GetValueFromGenericDictionary<bool>("IsShortcut"))
                await this.NavigateModalAsync<ISelectProjectPageViewModel>(navigation, null, false);
            else
                await NavigateToConversationThreadAsync(NotificationPayloadOptions, navigation);

            // Cleared after the navigation so a later SetMainPage does not replay it; if the
            // shortcut navigation throws, the payload stays in place.
            NotificationPayloadOptions = null;
        }
        /// <summary>
        /// Delivers a message to the per-type models and then to the keyed ones; an exception from
        /// a model stops delivery to the models after it and is swallowed.
        /// </summary>
        public async Task BroadcastToAllModels(string message)
        {
            try
            {
                // Enumerates a copy so that a handler which creates a model through GetModel does
                // not change the list while it is being walked.
                var createdModels = _createdModels.ToList();
                foreach (var model in createdModels)
                    await model.ReceiveBroadcast(message);

                foreach (var model in _createdReusableModels)
                    await model.Model.ReceiveBroadcast(message);
            }
            catch (Exception) { }
        }

        public async Task ClearData()
        {
            // User data is cleared before the models, so the models' own ClearData runs with no
            // current user set.
            _userDataHelper.UpdateUserData(null);
            _userDataHelper.UpdateContractorUserInfo(null);
            try
            {
                foreach (var model in _createdModels)
                    await model.ClearData();

                foreach (var model in _createdReusableModels)
                    await model.Model.ClearData();
            }
            catch (Exception e)
            {
                _analyticsService.LogException(e);            
            }

            // Runs even if a model's ClearData threw, so the next GetModel or GetReusableModel
            // call resolves a fresh model.
            _createdModels.Clear();
            _createdReusableModels.Clear();
            CurrentPage = null;
        }


        /// <summary>
        /// Creates T on first request and returns the cached instance afterwards. If resolving
        /// fails, CreateAndAddModel adds nothing and First throws InvalidOperationException because
        /// no T is present.
        /// </summary>
        public T GetModel<T>() where T : class, INavigatingViewModel
        {
            // First check to see if there is already a created model
            if (!_createdModels.Any() || !_createdModels.Any(m => m is T))
                CreateAndAddModel<T>();

            return (T) _createdModels.First(m => m is T);
        }

        /// <summary>
        /// Same caching as GetModel but keyed: a model of T cached for one key is not reused for
        /// another. Throws for an unregistered type and returns null when the container cannot
        /// resolve the keyed service.
        /// </summary>
        private T GetReusableModel<T>(ParentPageKey key) where T : class, INavigatingViewModel
        {
            // First check to see if there is already a created model
            if (!_createdReusableModels.Any() || !_createdReusableModels.Any(m => m.Model is T && m.ParentPage == key))
            {
                // Next check to see if the MODEL is registered. If it is, create it and put it into the page
                Type type = typeof(T);
                if (!_modelRegistrations.ContainsKey(type))
                    throw new ArgumentException($"Cannot create a model of unregistered type {type}");

                try
                {
                    // The container must hold a registration for T keyed by this ParentPageKey; a
                    // plain registration of T is not enough.
                    var model = CoreInitializer.Container.ResolveKeyed<T>(key);
                    // New models start with the error screen hidden; per-type models get the same
                    // setting in CreateAndAddModel.
                    model.ShowErrorScreen = false;
                    _createdReusableModels.Add(new ReusablePageModel()
                        {Model = model, ParentPage = key});
                    return (T) _createdReusableModels.FirstOrDefault(m => m.Model is T && m.ParentPage == key)
                        ?.Model;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    return null;
                }
            }

            return (T) _createdReusableModels.FirstOrDefault(m => m.Model is T && m.ParentPage == key)?.Model;
        }

        /// <summary>
        /// Swaps the top page for a new one: with stack [A, B], B is captured, C is pushed to give
        /// [A, B, C], then B is removed to leave [A, C]. Load is not preloaded, so it runs when C
        /// appears.
        /// </summary>
        public async Task NavigateAndRemovePreviousAsync<T>(INavigation navigation, object commandParameter,
            object loadParameter = null) where T : class, INavigatingViewModel
        {
            // Captured before the push, because afterwards the top of the stack would be the new
            // page.
            Page currentPage = navigation.NavigationStack.LastOrDefault();
            var view = SetupModelAndGetView<T>(commandParameter, loadParameter, false);

            var page = view as Page;
            if (page == null)
                throw new ArgumentException(
                    "The passed-in Model must relate to a page in order to navigate to it!");

            await navigation.PushAsync(page);

            if (currentPage != null)
                navigation.RemovePage(currentPage);

            CurrentPage = page;
        }

        /// <summary>
        /// Keyed version of the replace-top navigation; the model is cached under the key, so the
        /// same model type can appear on several pages.
        /// </summary>
        public async Task NavigateAndRemovePreviousAsync<T>(INavigation navigation, ParentPageKey key,
            object commandParameter, object loadParameter = null) where T : class, INavigatingViewModel
        {
            if (key == ParentPageKey.None)
                throw new ArgumentException(
                    "This method cannot be used with ParentPageKey.None. Please use the other NavigateAsync method overload");

            Page currentPage = navigation.NavigationStack.LastOrDefault();
            var view = SetupModelAndGetView<T>(commandParameter, loadParameter, false, key);

            var page = view as Page;
            if (page == null)
                throw new ArgumentException(
                    "The passed-in Model must relate to a page in order to navigate to it!");

            await navigation.PushAsync(page);

            if (currentPage != null)
                navigation.RemovePage(currentPage);

            CurrentPage = page;
        }

        /// <summary>
        /// Shows the new page as a form-sheet modal and then removes the previously visible page
        /// from the navigation stack underneath. CurrentPage receives the inner page, not the
        /// NavigationPage wrapper.
        /// </summary>
        public async Task NavigateModalAndRemovePreviousAsync<T>(INavigation navigation, ParentPageKey key,
            object commandParameter, object loadParameter = null) where T : class, INavigatingViewModel
        {
            if (key == ParentPageKey.None)
                throw new ArgumentException(
                    "This method cannot be used with ParentPageKey.None. Please use the other NavigateAsync method overload");

            Page currentPage = navigation.NavigationStack.LastOrDefault();
            var view = SetupModelAndGetView<T>(commandParameter, loadParameter, false, key);
            var page = view as Page;
            if (page == null)
                throw new ArgumentException(
                    "The passed-in Model must relate to a page in order to navigate to it!");
            // The wrapper gives the modal its own navigation bar and stack; the iOS-specific call
            // makes it present as a form sheet.
            NavigationPage navPage = new NavigationPage(page);
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetModalPresentationStyle((IPlatformElementConfiguration<iOS, Page>) navPage.On<iOS>(),
                UIModalPresentationStyle.FormSheet);
            await navigation.PushModalAsync(navPage);

            if (currentPage != null)
                navigation.RemovePage(currentPage);

            CurrentPage = page;
        }

        /// <summary>
        /// Unkeyed version of the modal replace; it works like the keyed overload but uses the
        /// per-type model cache.
        /// </summary>
        public async Task NavigateModalAndRemovePreviousAsync<T>(INavigation navigation,
           object commandParameter, object loadParameter = null) where T : class, INavigatingViewModel
        {
            Page currentPage = navigation.NavigationStack.LastOrDefault();
            var view = SetupModelAndGetView<T>(commandParameter, loadParameter, false);

            var page = view as Page;
            if (page == null)
                throw new ArgumentException(
                    "The passed-in Model must relate to a page in order to navigate to it!");
            NavigationPage navPage = new NavigationPage(page);
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetModalPresentationStyle((IPlatformElementConfiguration<iOS, Page>)navPage.On<iOS>(),
                UIModalPresentationStyle.FormSheet);
            await navigation.PushModalAsync(navPage);

            if (currentPage != null)
                navigation.RemovePage(currentPage);

            CurrentPage = page;
        }

        /// <summary>
        /// Builds the page with preload off, so the model's Load runs as the page's appearing
        /// command, and then pushes it onto the given navigation.
        /// </summary>
        public async Task NavigateAsync<T>(INavigation navigation, object commandParameter = null, bool isAnalyticsTracked = false, object loadParameter = null)
            where T : class, INavigatingViewModel
        {
            var view = SetupModelAndGetView<T>(commandParameter, loadParameter);

            var page = view as Page;
            if (page == null)
                throw new ArgumentException(
                    "The passed-in Model must relate to a page in order to navigate to it!");

            if (isAnalyticsTracked)
            {
                // Not awaited, so logging runs in the background and cannot delay or fail the
                // navigation.
                Task.Run(() => { _analyticsService.LogEvent("Navigated To Page", "Name", "page"); });
            }

            // Set before the push, so code running while the push is in progress already sees the
            // new page as current.
            CurrentPage = page;

            await navigation.PushAsync(page);
        }

        /// <summary>
        /// Rejects ParentPageKey.None because that value selects the per-type cache in
        /// SetupModelAndGetView. With preload set, Load runs before the push instead of on
        /// appearing.
        /// </summary>
        public async Task NavigateAsync<T>(INavigation navigation, ParentPageKey key, bool preload = false, object commandParameter = null, bool isAnalyticsTracked = false, object loadParameter = null) where T : class, INavigatingViewModel
        {
            if (key == ParentPageKey.None)
                throw new ArgumentException("This method cannot be used with ParentPageKey.None. Please use the other NavigateAsync method overload");
            
            var view = SetupModelAndGetView<T>(commandParameter, loadParameter, preload, key);
            var page = view as Page;
           
            if (page == null)
                throw new ArgumentException("The passed-in Model must relate to a page in order to navigate to it!");

            if (isAnalyticsTracked)
            {
                Task.Run(() => { _analyticsService.LogEvent("Navigated To Page", "Name", "page"); });
            }

            CurrentPage = page;

            await navigation.PushAsync(page);
        }

        /// <summary>
        /// The page is built first, so a registration or Load error throws before the stack
        /// changes. The main navigation is then reset to its root without animation, and the page
        /// is pushed onto the navigation passed in.
        /// </summary>
        public async Task PopToRootAndNavigateAsync<T>(INavigation navigation, object commandParameter = null, bool isAnalyticsTracked = false, object loadParameter = null) where T : class, INavigatingViewModel
        {
            var view = SetupModelAndGetView<T>(commandParameter, loadParameter);

            var page = view as Page;
            if (page == null)
                throw new ArgumentException(
                    "The passed-in Model must relate to a page in order to navigate to it!");

            await _mainPageNavigation.PopToRootAsync(false);

            if (isAnalyticsTracked)
            {
                Task.Run(() => { _analyticsService.LogEvent("Navigated To Page", "Name", "page"); });
            }

            CurrentPage = page;

            await navigation.PushAsync(page);
        }

        /// <summary>
        /// The navigation argument is not used for the push; the private helper pushes onto the
        /// main navigation, modally or as a normal page depending on useActualModal.
        /// </summary>
        public async Task NavigateModalAsync<T>(INavigation navigation, object commandParameter = null, bool useActualModal = false, object loadParameter = null)
            where T : class, INavigatingViewModel
        {
            var view = SetupModelAndGetView<T>(commandParameter, loadParameter);
            var page = view as Page;
            if (page == null)
                throw new ArgumentException(
                    "The passed-in Model must relate to a page in order to navigate to it!");

            await NavigateModalAsync(page, useActualModal);
        }

        public async Task NavigateModalAsync<T>(INavigation navigation, object commandParameter, bool useActualModal, ParentPageKey key, object loadParameter = null)
            where T : class, INavigatingViewModel
        {

            // Keyed model lookup, otherwise the same as the overload above; preload is fixed to
            // false, so Load runs when the page appears.
            var view = SetupModelAndGetView<T>(commandParameter, loadParameter, false, key);
            var page = view as Page;
            if (page == null)
                throw new ArgumentException(
                    "The passed-in Model must relate to a page in order to navigate to it!");

            await NavigateModalAsync(page, useActualModal);
        }

        /// <summary>
        /// Shows a page for a plain observable object registered with RegisterReadOnlyPage. The
        /// object becomes the binding context directly, with no model cache, status flags or Load
        /// command, and the page type needs a parameterless constructor.
        /// </summary>
        public async Task NavigateToReadOnlyPageAsync<T>(INavigation navigation, T observableObject, bool isAnalyticsTracked = false, bool isModal = false) where T : ObservableObject
        {
            if (!_pageRegistrations.ContainsKey(typeof(T)))
                throw new ArgumentException("Cannot navigate to an unregistered page!");

            var pageType = _pageRegistrations[typeof(T)];

            Page page = (Page)Activator.CreateInstance(pageType);

            page.BindingContext = observableObject;

            if (isAnalyticsTracked)
            {
                Task.Run(() => { _analyticsService.LogEvent("Navigated To Page", "Name", "page"); });
            }

            CurrentPage = page;
            if (isModal)
            {
                await navigation.PushModalAsync(page);
            }
            else
            {
                await navigation.PushAsync(page);
            }

        }

        /// <summary>
        /// Pops one page non-modally from the given navigation; T is not used to choose the page.
        /// </summary>
        public async Task PopAsync<T>(INavigation navigation) where T : INavigatingViewModel
        {
            await PopAsync(navigation, false);
        }

        public async Task PopModalAsync()
        {
            // A page that NavigateModalAsync pushed onto the main navigation is popped from there.
            if (_mainPageNavigation.ModalStack.Any())
                await _mainPageNavigation.PopModalAsync();
            else
                await PopAsync(_mainPageNavigation);
        }

        /// <summary>
        /// A modal pop is done without animation. Afterwards CurrentPage is read from the
        /// navigation stack, not the modal stack, so after a modal pop it names the top non-modal
        /// page.
        /// </summary>
        public async Task PopAsync(INavigation navigation, bool isModal = false)
        {
            if (isModal)
            {
                await navigation.PopModalAsync(false);
            }
            else
            {
                await navigation.PopAsync();
            }
            CurrentPage = navigation.NavigationStack.LastOrDefault();
        }

        /// <summary>
        /// Finds the page nearest the root whose view is an IBaseAppView of T with a model keyed by
        /// parentaPageKey, and strips the pages above it. If no page matches, the stack is reset to
        /// its root without animation.
        /// </summary>
        public async Task PopToAsync<T>(INavigation navigation, bool isAnimated, ParentPageKey parentaPageKey, bool useMainPageNavigation = false) where T : class, INavigatingViewModel
        {
            if(useMainPageNavigation)
            {
                navigation = _mainPageNavigation;
            }

            // FirstOrDefault walks from the root, so when the same view appears twice the lower
            // instance is the target.
            Page pageToPopTo = navigation.NavigationStack.FirstOrDefault(i =>
            {
                var basePage = i as IBaseAppView<T>;
                return (basePage != null) && (basePage.Model.ParentPage == parentaPageKey);
            });

            if (pageToPopTo != null)
            {
                int indexOfPageToRevertTo = navigation.NavigationStack.IndexOf(pageToPopTo);
                await RemovePagesAndPopOut(navigation, indexOfPageToRevertTo, useMainPageNavigation, isAnimated);
            }
            else
            {
               await navigation.PopToRootAsync(false);
            }

            CurrentPage = navigation.NavigationStack.LastOrDefault();
        }

        /// <summary>
        /// Unkeyed version: the target is the first page from the root whose view is an
        /// IBaseAppView of T, whatever its key.
        /// </summary>
        public async Task PopToAsync<T>(INavigation navigation, bool isAnimated = true, bool useMainPageNavigation = false) where T : class, INavigatingViewModel
        {
            if (useMainPageNavigation)
            {
                navigation = _mainPageNavigation;
            }

            Page pageToPopTo = navigation.NavigationStack.FirstOrDefault(i => i is IBaseAppView<T>);

            if (pageToPopTo != null)
            {
                int indexOfPageToRevertTo = navigation.NavigationStack.IndexOf(pageToPopTo);
                await RemovePagesAndPopOut(navigation, indexOfPageToRevertTo, useMainPageNavigation, isAnimated);
            }
            else
            {
                await navigation.PopToRootAsync(false);
            }

            CurrentPage = navigation.NavigationStack.LastOrDefault();
        }

        /// <summary>
        /// On the main navigation, pages are popped one by one: with 5 pages and target index 1,
        /// pops run at i = 5, 4 and 3, leaving indexes 0 and 1. Otherwise the pages between the
        /// target and the top are removed silently and a single pop shows the target: with 5 pages,
        /// indexes 3 and 2 are removed, then index 4 is popped.
        /// </summary>
        private async Task RemovePagesAndPopOut(INavigation navigation, int indexOfPageToBePoppedTo, bool useMainPageNavigation, bool isAnimated)
        {
            if (useMainPageNavigation)
            {
                for (int i = navigation.NavigationStack.Count; i > 1 + indexOfPageToBePoppedTo; i--)
                {
                    await navigation.PopAsync(isAnimated);
                }
            }
            else
            {
                // Counting down keeps the indexes still to be removed valid, since removing a page
                // only shifts the pages above it.
                for (int i = navigation.NavigationStack.Count - 2; i > indexOfPageToBePoppedTo; i--)
                {
                    navigation.RemovePage(navigation.NavigationStack[i]);
                }
                await navigation.PopAsync(isAnimated);
            }
        }
        /// <summary>
        /// T must be an interface, otherwise a bare ArgumentException is thrown. Registering the
        /// same interface again replaces both the page type and the model type.
        /// </summary>
        public void Register<T, TView, TModel>() where T : class, INavigatingViewModel where TView : IBaseAppView<T> where TModel : T
        {
            Type viewModelType = typeof(T);
            if (!viewModelType.IsInterface)
                throw new ArgumentException();

            Type pageType = typeof(TView);
            if (_pageRegistrations.ContainsKey(viewModelType))
                _pageRegistrations[viewModelType] = pageType;
            else _pageRegistrations.Add(viewModelType, pageType);

            Type modelType = typeof(TModel);
            if (_modelRegistrations.ContainsKey(viewModelType))
                _modelRegistrations[viewModelType] = modelType;
            else _modelRegistrations.Add(viewModelType, modelType);


        }

        /// <summary>
        /// Shares the page table with Register, so if a type is registered both ways, the
        /// registration made last wins.
        /// </summary>
        public void RegisterReadOnlyPage<T, TPage>() where T : ObservableObject where TPage : Page
        {
            Type viewModelType = typeof(T);

            Type pageType = typeof(TPage);
            if (_pageRegistrations.ContainsKey(viewModelType))
                _pageRegistrations[viewModelType] = pageType;
            else _pageRegistrations.Add(viewModelType, pageType);
        }

        /// <summary>
        /// Removes the page just below the top, so the stack needs at least two pages; with one,
        /// index Count - 2 is -1 and the indexer throws.
        /// </summary>
        public async Task RemovePreviousPageAsync(INavigation navigation)
        {
            navigation.RemovePage(navigation.NavigationStack[navigation.NavigationStack.Count - 2]);
            CurrentPage = navigation.NavigationStack.LastOrDefault();
            await Task.CompletedTask;
        }

        /// <summary>
        /// GetModel creates the recipient if it is not cached, so data can reach a model before its
        /// page has ever been shown. The sender type is passed as a type argument so the recipient
        /// can tell where the data came from.
        /// </summary>
        public void SendDataToModel<TSender, TRecipient>(object dataToSend) where TSender : class, INavigatingViewModel where TRecipient : class, INavigatingViewModel
        {
            var recipient = GetModel<TRecipient>();
            recipient.ReceiveData<TSender>(dataToSend);
        }

        /// <summary>
        /// Keyed delivery; the recipient is the model cached for pageKey, which is created if
        /// needed, so its type must also be registered in the container under that key.
        /// </summary>
        public void SendDataToModel<TSender, TRecipient>(object dataToSend, ParentPageKey pageKey) where TSender : class, INavigatingViewModel where TRecipient : class, INavigatingViewModel
        {
            var recipient = GetReusableModel<TRecipient>(pageKey);
            recipient.ReceiveData<TSender>(dataToSend);
        }

        /// <summary>
        /// Declared async void, so callers can neither await it nor catch its exceptions, and
        /// deep-link handling may still be running after it returns.
        /// </summary>
        public async void SetMainPage<T>(Application app, bool useNavigationPage = true,
            object loadParameter = null, bool preload = false, object transferData = null) where T : class, INavigatingViewModel
        {
            var view = SetupModelAndGetView<T>(transferData, loadParameter, preload: preload);
            var page = view as Page;
            if (page == null)
                throw new ArgumentException(
                    "The passed-in Model must relate to a page in order to set it as main page!");

            // With useNavigationPage the app root is the wrapper, and CurrentPage refers to that
            // wrapper rather than to the inner page.
            app.MainPage = useNavigationPage ? new NavigationPage(page) : page;
            CurrentPage = app.MainPage;

            if ((typeof(T) == typeof(IMainTabPageViewModel)) || (typeof(T) == typeof(IProjectOverviewPageViewModel)))
            {
                // The inner page's Navigation is the navigation stack of its NavigationPage
                // wrapper when one is used; later modal pushes and PopModalAsync go through this
                // stack.
                _mainPageNavigation = page.Navigation;
                await CheckAndHandleDeepLinkingIfRequiredAsync(_mainPageNavigation);
            }
        }

       
        /// <summary>
        /// Gets or creates the model, copies the command parameter, key and app status into it, and
        /// then builds its registered page. The Load command either runs immediately (preload) or
        /// becomes the page's appearing command, so it runs when the page is shown.
        /// </summary>
        public IBaseAppView<T> SetupModelAndGetView<T>(object commandParameter = null, object loadParameter = null, bool preload = false,
            ParentPageKey pageKey = ParentPageKey.None) where T : class, INavigatingViewModel
        {
            bool usesReusablePage = pageKey != ParentPageKey.None;
            var viewModel = usesReusablePage ? GetReusableModel<T>(pageKey) : GetModel<T>();
            // Overwritten on every call, even with null, so a cached model does not keep the
            // previous navigation's parameter.
            viewModel.TransferredData = commandParameter;
            viewModel.ParentPage = pageKey;

            // This method only sets IsAppOffline to true; it never sets it back to false, so a
            // cached model keeps a true value from an earlier call.
            if(_appStatusHelper.IsOffline)
                viewModel.IsAppOffline = true;

            if (_appStatusHelper.IsSiteUnderMaintenance)
            {
                viewModel.IsAppOffline = true;
                viewModel.HandleBannerProperties(BannerType.SiteUnderMaintenance);
            }

            // Missing settings default to false, so offline storage counts as off until it has
            // been saved.
            viewModel.IsOfflineStorageEnabled = _persistedDataWrapper.GetObject("IsOfflineStorageEnabled", false);

            // The not-supported screen needs all three conditions: offline storage enabled, no
            // local documents, and the app offline. If any one is false, the screen is hidden.
            viewModel.ShowOfflineNotSupportedScreen = viewModel.IsOfflineStorageEnabled && viewModel.LocalStorageDocuments.IsEmpty() && viewModel.IsAppOffline;

            viewModel.HandleOfflineAlertViewProperties(_appStatusHelper.IsSiteUnderMaintenance);

            Type viewModelType = typeof(T);
            if (!_pageRegistrations.ContainsKey(viewModelType))
                throw new ArgumentException($"No page registered for the type ${viewModelType}.");

            // Load must exist because it is either run here or attached to the page below.
            if (!viewModel.Load.IsAssigned())
                throw new ArgumentException($"Load is not assigned for type ${viewModelType}.");

            // With preload, Load is not attached to the page, so it runs here or not at all; if
            // CanExecute returns false, nothing loads the model.
            if (preload && viewModel.Load.CanExecute(loadParameter))
                viewModel.Load.Execute(loadParameter);

            // Reusable pages are constructed with the key as a constructor argument, so their page
            // types need a constructor that takes a ParentPageKey.
            var page = usesReusablePage ? GetReusablePageForModel<T>(pageKey) : GetPageForModel<T>();

           if (!preload)
            {
                page.AppearingCommand = viewModel.Load;
            }

            return page;
        }

        #endregion

        #region Helper Methods
        /// <summary>
        /// Builds the thread data from the payload: a commentFK of 0 marks a question thread, so
        /// commentFK 0 with questionId 42 gives CType question and ThreadId 42, while commentFK 17
        /// gives ThreadId 17 and the cast commentType.
        /// </summary>
        private async Task NavigateToConversationThreadAsync(Dictionary<string, object> options, INavigation navigation)
        {
            try
            {
                int projectId = options.GetValueFromGenericDictionary<int>("projectId");
                int commentFK = options.GetValueFromGenericDictionary<int>("commentFK");
                int commentType = options.GetValueFromGenericDictionary<int>("commentType");
                string associatedItemName = options.GetValueFromGenericDictionary<string>("associatedItemName");
                int questionId = options.GetValueFromGenericDictionary<int>("questionId");

                ConversationThreadPageDataTransfer data = new ConversationThreadPageDataTransfer()
                {
                    CType = commentFK == 0 ? CommentType.question : (CommentType)commentType,
                    ProjectId = projectId,
                    ThreadId = commentFK == 0 ? questionId : commentFK,
                    ThreadName = associatedItemName
                };

                if (Device.RuntimePlatform == Device.Android)
                    await Task.Delay(TimeSpan.FromSeconds(2));

                // Any failure, whether reading the payload or navigating, is logged and not
                // rethrown, so the caller still clears the payload.
                await NavigateModalAsync<IConversationThreadPageViewModel>(navigation, data, false);
            }
            catch (Exception e)
            {
                _analyticsService.LogException(e);
            }
        }

        /// <summary>
        /// Resolves T itself, not the stored concrete type, so the container needs a registration
        /// for the interface. A resolve failure is written to the console and swallowed, leaving
        /// the cache unchanged.
        /// </summary>
        private void CreateAndAddModel<T>() where T : class, INavigatingViewModel
        {
            // Check to see if the MODEL is registered. If it is, create it and put it into the page
            Type type = typeof(T);
            if (!_modelRegistrations.ContainsKey(type))
                throw new ArgumentException($"Cannot create a model of unregistered type {type}");

            try
            {
                var model = CoreInitializer.Container.Resolve<T>();
                model.ShowErrorScreen = false;
                _createdModels.Add(model);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                
            }
        }

        /// <summary>
        /// Builds a new page instance on every call; the key goes to the page's constructor.
        /// </summary>
        private IBaseAppView<T> GetReusablePageForModel<T>(ParentPageKey key) where T : class, INavigatingViewModel
        {
            Type pageType = _pageRegistrations[typeof(T)];
            var page = (IBaseAppView<T>)Activator.CreateInstance(pageType, key);
            return page;
        }

        /// <summary>
        /// Builds a new page through the page type's parameterless constructor; pages are not
        /// cached, only their models.
        /// </summary>
        private IBaseAppView<T> GetPageForModel<T>() where T : class, INavigatingViewModel
        {
            Type pageType = _pageRegistrations[typeof(T)];
            var page = (IBaseAppView<T>)Activator.CreateInstance(pageType);
            return page;
        }

        /// <summary>
        /// With a null e the null-conditional chain yields null and the ?? turns it into false, so
        /// only a non-blank message is broadcast.
        /// </summary>
        private async void OnAppStatusChanged(object sender, MessageEventArgs e)
        {
            if (!e?.Message.IsBlank() ?? false)
                await BroadcastToAllModels(e.Message);
        }

        /// <summary>
        /// Pushes onto the main navigation, wrapped as a form-sheet modal when useActualModal is
        /// set and as a plain page otherwise. CurrentPage then refers to the inner page in both
        /// cases.
        /// </summary>
        private async Task NavigateModalAsync(Page page, bool useActualModal)
        {
            if (useActualModal)
            {
                NavigationPage navPage = new NavigationPage(page);
                Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetModalPresentationStyle((IPlatformElementConfiguration<iOS, Page>)navPage.On<iOS>(),
                    UIModalPresentationStyle.FormSheet);
                await _mainPageNavigation.PushModalAsync(navPage);
            }
            else
            {
                await _mainPageNavigation.PushAsync(page);
            }

            CurrentPage = page;
            await Task.CompletedTask;
        }

         #endregion


    }
}
