/*
 * Generic base page that resolves its view model lazily from the Autofac container, keyed by the
 * parent page key unless that key is ParentPageKey.None, and caches it. On the first appearance it
 * gives the model this page's Navigation and binds the model to the TemplatedContentView content.
 * On every appearance it may subscribe to MessagingCenter messages and runs AppearingCommand. On
 * disappearance it runs DisappearingCommand, unsubscribes and clears the model's LoadCompleted
 * flag. SetPageKey must come before Model is first read, because the resolved model is cached.
 */
using System.ComponentModel;
using System.Windows.Input;
using Autofac;
using SyreRa.Core.Entities.Constants;
using SyreRa.Core.Entities.Events;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Initializers;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.EventArgs;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace SyreRa.UI.Pages
{
    public abstract class BaseAppPage<T> : ContentPage, IBaseAppView<T> where T : class, INavigatingViewModel
    {
        #region Members
        /// <summary>
        /// Set true by the constructor and cleared after the first OnAppearing, so the navigation
        /// hand-off and template binding run once per page instance rather than on every return to
        /// the page.
        /// </summary>
        private bool _isFirstTimeConstructed;
        private T _model;
        /// <summary>
        /// Chooses the keyed registration in GetModel; when it equals ParentPageKey.None, the
        /// unkeyed registration of T is resolved instead.
        /// </summary>
        private ParentPageKey _pageKey;
        #endregion

        #region Constructors
        protected BaseAppPage()
        {
            _isFirstTimeConstructed = true;
            NavigationPage.SetBackButtonTitle(this, string.Empty);
        }
        #endregion

        #region Properties
        public virtual T Model => GetModel();
        public ICommand AppearingCommand { set; get; }
        public ICommand DisappearingCommand { set; get; }
        public bool IsAHybridWebviewPage { private get; set; }
        public bool IsWebViewNavBarIsNative { private get; set; }
        object IBaseAppView.Model => Model;
        #endregion

        #region Public Methods
        public void DisposePage()
        {
            PageCleanUp();
        }

        /// <summary>
        /// Only has an effect if called before Model is first read; after that GetModel returns the
        /// cached model whatever the key is.
        /// </summary>
        public virtual void SetPageKey(ParentPageKey pageKey)
        {
            _pageKey = pageKey;
        }
        #endregion


        #region Private Methods
        private T GetModel()
        {
            if (_model != null)
                return _model;

            // Resolved once and kept in _model, so every later read of Model, including reads from
            // message handlers, returns this same instance.
            _model = _pageKey != ParentPageKey.None ? CoreInitializer.Container.ResolveKeyed<T>(_pageKey) : CoreInitializer.Container.Resolve<T>();
            return _model;
        }

        #endregion

        #region Life Cycle Overrides
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (_isFirstTimeConstructed)
            {
                // Runs before InitializeTemplate, so the model already has Navigation when the
                // content view receives it.
                Model.Navigation = Navigation;

                InitializeTemplate();
                _isFirstTimeConstructed = false;
            }

            if (IsAHybridWebviewPage && !IsWebViewNavBarIsNative)
            {
                // For hybrid webview pages without a native nav bar, the native bar shows only
                // while the offline-not-supported screen is shown; the handler reapplies this on
                // each status message, and the Unsubscribe in OnDisappearing balances this
                // per-appearance Subscribe.
                MessagingCenter.Instance.Subscribe<object, MessageEventArgs>(this, "AppStatusChanged", (s, e) =>
                {
                    NavigationPage.SetHasNavigationBar(this, Model.ShowOfflineNotSupportedScreen);
                });

                NavigationPage.SetHasNavigationBar(this, Model.ShowOfflineNotSupportedScreen);
            }

            // When offline storage is enabled and the offline-not-supported screen is showing,
            // this returns early and skips both the iOS foreground subscription and
            // AppearingCommand.
            if (Model.IsOfflineStorageEnabled && Model.ShowOfflineNotSupportedScreen)
                return;


            if (Device.RuntimePlatform == Device.iOS)
                MessagingCenter.Instance.Subscribe<MainTabPage, AppStateChangeEventArgs>(this, "AppStateChanged", (s, e) =>
                {
                    // Reruns AppearingCommand when MainTabPage reports that the app is returning
                    // to the foreground on iOS.
                    if (e.AppState == Entities.Enums.AppState.ReturningToForeground)
                        AppearingCommand?.Execute(null);
                });

            AppearingCommand?.Execute(null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            DisappearingCommand?.Execute(null);
            MessagingCenter.Instance.Unsubscribe<object, MessageEventArgs>(this, "AppStatusChanged");

            if (Model.IsNull())
                return;

            // Cleared on every disappearance in which Model is not null.
            Model.LoadCompleted = false;


            if (Device.RuntimePlatform == Device.iOS)
                MessagingCenter.Instance.Unsubscribe<MainTabPage, AppStateChangeEventArgs>(this, "AppStateChanged");
        }

        private void InitializeTemplate()
        {
            if (IsAHybridWebviewPage)
                return;

            // Non-hybrid pages must set Content to a TemplatedContentView; otherwise the first
            // appearance throws.
            if (Content is not TemplatedContentView templatedContentView)
                throw new System.Exception("Content must be a TemplatedContentView!");

            templatedContentView.SetModel(Model);
        }

        /// <summary>
        /// Hook run by DisposePage; empty here, so subclasses override it to release their own
        /// resources.
        /// </summary>
        protected virtual void PageCleanUp()
        {

        }
        #endregion
    }
}
