/*
 * Defines a cross-platform view that holds a web page's state as bindable properties: the target
 * Uri, an OAuth2 token, loading and failure flags, file-display settings and commands. Two events
 * let outside code raise a custom string action or a back-navigation request through
 * ExecuteCustomAction and TryGoBack. ShowOfflineNotSupportedScreen drives the reload logic. Its
 * change callback copies the new value into NavigationFailed. When the value turns false, the
 * callback runs ReloadWebView, which executes RetryCommand and then sets ShouldReloadWebView, so
 * RetryCommand has to be bound before the offline screen is cleared.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace SyreRa.Components.Web
{
    public class HybridWebView : View
    {
        public HybridWebView() : base()
        {
            // This is a chained assignment: IsLoading is set to false, and that result sets
            // NavigationFailed, so both flags start cleared through SetValue.
            NavigationFailed = IsLoading = false;
        }

        /// <summary>
        /// Raised only by ExecuteCustomAction with the caller's string; with no subscriber the call
        /// does nothing.
        /// </summary>
        public event Action<string> CustomAction;
        /// <summary>
        /// Raised only by TryGoBack; with no handler the back request is dropped.
        /// </summary>
        public event Action TryGoBackEvent;

        public bool CompletedInternalBack
        {
            get => (bool)GetValue(CompletedInternalBackProperty);
            set => SetValue(CompletedInternalBackProperty, value); 
        }

        /// <summary>
        /// This is a plain property, not a bindable one, so changing it raises no property-changed
        /// notification and it cannot be the target of a binding.
        /// </summary>
        public string CurrentUrl { get; set; }

        public ICommand CustomCommand
        {
            get => (ICommand)GetValue(CustomCommandProperty);
            set => SetValue(CustomCommandProperty, value);
        }

        public string FileDisplayContentDisposition
        {
            get => (string)GetValue(FileDisplayContentDispositionProperty);
            set => SetValue(FileDisplayContentDispositionProperty, value);
        }

        public bool HasLoadedUrl
        {
            get => (bool)GetValue(HasLoadedUrlProperty);
            set => SetValue(HasLoadedUrlProperty, value);
        }

        public bool IsFileDisplayWebview
        {
            get => (bool)GetValue(IsFileDisplayWebviewProperty);
            set => SetValue(IsFileDisplayWebviewProperty, value);
        }

        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        public bool NavigationFailed
        {
            get => (bool)GetValue(NavigationFailedProperty);
            set => SetValue(NavigationFailedProperty, value);
        }

        public string OAuth2Token
        {
            get => (string)GetValue(OAuth2TokenProperty);
            set => SetValue(OAuth2TokenProperty, value);
        }

        /// <summary>
        /// Each read builds a new Command. Executing it first calls RetryCommand.Execute, so
        /// RetryCommand must be set or a NullReferenceException is thrown before
        /// ShouldReloadWebView is set to true.
        /// </summary>
        public ICommand ReloadWebView => new Command(() => { RetryCommand.Execute(null); ShouldReloadWebView = true; });

        public ICommand RetryCommand
        {
            get => (ICommand)GetValue(RetryCommandProperty);
            set => SetValue(RetryCommandProperty, value);
        }

        public bool ShouldReloadWebView
        {
            get => (bool)GetValue(ShouldReloadWebViewProperty);
            set => SetValue(ShouldReloadWebViewProperty, value);
        }

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }

        public bool ShowOfflineNotSupportedScreen
        {
            get => (bool)GetValue(ShowOfflineNotSupportedScreenProperty);
            set => SetValue(ShowOfflineNotSupportedScreenProperty, value);
        }

        public void ExecuteCustomAction(string data) => CustomAction?.Invoke(data);
        public void TryGoBack() => TryGoBackEvent?.Invoke();

        /// <summary>
        /// This is the propertyChanged callback registered on
        /// ShowOfflineNotSupportedScreenProperty; it returns early if the bindable object is not a
        /// HybridWebView.
        /// </summary>
        private static void OnShowOfflineNotSupportedScreenChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (!(bindable is HybridWebView webview)) return;
            if (oldvalue == newvalue) return;

            // Mirrors the offline flag into NavigationFailed. A true value marks the failure and
            // stops here, while false falls through to a reload; for example, going from true to
            // false clears NavigationFailed and then executes ReloadWebView.
            webview.NavigationFailed = (bool)newvalue;
            if (webview.NavigationFailed) return;
            // ReloadWebView is read twice, so CanExecute and Execute run on two separate Command
            // instances; a Command built without a canExecute delegate reports true.
            if (webview.ReloadWebView.CanExecute(null)) webview.ReloadWebView.Execute(null);
        }

        /// <summary>
        /// Every boolean below defaults to false, matching the constructor, and most properties
        /// state OneWay binding explicitly so values flow from the bound source into the view.
        /// </summary>
        public static readonly BindableProperty CompletedInternalBackProperty =
            BindableProperty.Create(nameof(CompletedInternalBack), typeof(bool), typeof(HybridWebView), false);

        public static readonly BindableProperty CustomCommandProperty =
            BindableProperty.Create(nameof(CustomCommand), typeof(ICommand), typeof(HybridWebView), null,
                defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Defaults to an empty string rather than null, unlike Uri and OAuth2Token.
        /// </summary>
        public static readonly BindableProperty FileDisplayContentDispositionProperty =
            BindableProperty.Create(nameof(FileDisplayContentDisposition), typeof(string), typeof(HybridWebView), string.Empty,
              defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty HasLoadedUrlProperty =
                 BindableProperty.Create(nameof(HasLoadedUrl), typeof(bool), typeof(HybridWebView), false);

        public static readonly BindableProperty IsFileDisplayWebviewProperty =
            BindableProperty.Create(nameof(IsFileDisplayWebview), typeof(bool), typeof(HybridWebView), false,
              defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty IsLoadingProperty =
            BindableProperty.Create(nameof(IsLoading), typeof(bool), typeof(HybridWebView), false);

        public static readonly BindableProperty NavigationFailedProperty =
            BindableProperty.Create(nameof(NavigationFailed), typeof(bool), typeof(HybridWebView), false,
                defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty OAuth2TokenProperty =
            BindableProperty.Create(nameof(OAuth2Token), typeof(string), typeof(HybridWebView), null,
                defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty RetryCommandProperty =
            BindableProperty.Create(nameof(RetryCommand), typeof(ICommand), typeof(HybridWebView), null,
                defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty ShouldReloadWebViewProperty =
            BindableProperty.Create(nameof(ShouldReloadWebView), typeof(bool), typeof(HybridWebView), false,
                defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty UriProperty =
                 BindableProperty.Create(nameof(Uri), typeof(string), typeof(HybridWebView), null,
                defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// This is the only property here with a change callback, which makes setting it the only
        /// path in this class, after construction, that writes NavigationFailed.
        /// </summary>
        public static readonly BindableProperty ShowOfflineNotSupportedScreenProperty =
            BindableProperty.Create(nameof(ShowOfflineNotSupportedScreen), typeof(bool), typeof(HybridWebView), false,
                defaultBindingMode: BindingMode.OneWay, propertyChanged: OnShowOfflineNotSupportedScreenChanged);
    }
}
