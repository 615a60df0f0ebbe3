using SyreRa.UI.Entities.Interfaces;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using static SyreRa.Core.Entities.Extensions.ObjectExtensions;

namespace SyreRa.UI.ContentViews
{
    /// <summary>
    /// Base view for screens driven by an INavigatingViewModel. It mirrors the model's loading,
    /// error, banner and offline state as bindable properties, so its template can bind to them
    /// instead of to the model. Call SetModel to connect a model.
    /// </summary>
    public class TemplatedContentView : ContentView
    {
        /// <summary>
        /// Runs on every IsBusy change, whether from SetValue or from the binding made in
        /// SetBindings. The indicator's visibility is taken from the model's IsBusy, not from
        /// newvalue. So when BindingContext is not an INavigatingViewModel, a busy change leaves
        /// the indicator as it was.
        /// </summary>
        private static void OnBusyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            // Guard for the static callback: any other bindable type is ignored.
            if (!(bindable is TemplatedContentView content))
                return;

            // Only the first child is searched, so the indicator layout must be findable by name
            // from that child. With no children, contentView is null and the lookup below is
            // skipped.
            var contentView = content.Children.FirstOrDefault();
            // The name must match the XAML name exactly. If no element has it, the result is not
            // assigned and nothing happens.
            var activityIndicatorLayout = contentView?.FindByName<AbsoluteLayout>("TemplatedActivityIndicatorLayout");

            // Both conditions must hold. A view with no bound model never toggles the indicator,
            // even when IsBusy is set directly.
            if (activityIndicatorLayout.IsAssigned() && content.BindingContext is INavigatingViewModel model)
                activityIndicatorLayout.IsVisible = model.IsBusy;
        }

        #region BindableProperties

        /// <summary>
        /// The ErrorText property defines the text message of an error.
        /// </summary>
        public static readonly BindableProperty ErrorTextProperty =
          BindableProperty.Create(nameof(ErrorText), typeof(string), typeof(TemplatedContentView), string.Empty);

        /// <summary>
        /// The property for the text of the banner message.
        /// </summary>
        public static readonly BindableProperty BannerMessageProperty =
            BindableProperty.Create(nameof(BannerMessage), typeof(string), typeof(TemplatedContentView), string.Empty);

        /// <summary>
        /// The property that indicates if the page is busy.
        /// </summary>
        public static readonly BindableProperty IsBusyProperty =
            BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(TemplatedContentView), false, propertyChanged: OnBusyChanged);

        /// <summary>
        /// The property that sets if the page has loaded fully.
        /// </summary>
        public static readonly BindableProperty LoadCompletedProperty =
            BindableProperty.Create(nameof(LoadCompleted), typeof(bool), typeof(TemplatedContentView), false);

        /// <summary>
        /// The property that sets the retry command.
        /// </summary>
        public static readonly BindableProperty RetryCommandProperty =
            BindableProperty.Create(nameof(RetryCommand), typeof(ICommand), typeof(TemplatedContentView));

        /// <summary>
        /// The property that indicates if the error screen should be shown.
        /// </summary>
        public static readonly BindableProperty ShowErrorScreenProperty =
            BindableProperty.Create(nameof(ShowErrorScreen), typeof(bool), typeof(TemplatedContentView), false);

        /// <summary>
        /// The property that indicates if the banner should be shown.
        /// </summary>
        public static readonly BindableProperty ShouldShowBannerProperty =
            BindableProperty.Create(nameof(ShouldShowBanner), typeof(bool), typeof(TemplatedContentView), false);

        /// <summary>
        /// The property that indicates if tap to retry is disabled.
        /// </summary>
        public static readonly BindableProperty IsTapToRetryDisabledProperty =
            BindableProperty.Create(nameof(IsTapToRetryDisabled), typeof(bool), typeof(TemplatedContentView), false);

        /// <summary>
        /// The property that sets the background color of the banner.
        /// </summary>
        public static readonly BindableProperty BannerBackgroundColorProperty =
            BindableProperty.Create(nameof(BannerBackgroundColor), typeof(Color), typeof(TemplatedContentView));

        /// <summary>
        /// The property that sets the text color of the banner.
        /// </summary>
        public static readonly BindableProperty BannerTextColorProperty =
            BindableProperty.Create(nameof(BannerTextColor), typeof(Color), typeof(TemplatedContentView));

        /// <summary>
        /// The property that sets the tint color overrides for the banner icons.
        /// </summary>
        public static readonly BindableProperty BannerTintColorProperty =
            BindableProperty.Create(nameof(BannerTintColor), typeof(System.Collections.Generic.Dictionary<string, string>), typeof(TemplatedContentView));

        /// <summary>
        /// The property that indicates if the user is not permitted in offline mode.
        /// </summary>
        public static readonly BindableProperty ShowOfflineNotSupportedScreenProperty =
            BindableProperty.Create(nameof(ShowOfflineNotSupportedScreen), typeof(bool), typeof(TemplatedContentView), false);

        /// <summary>
        /// The property that sets the header of the offline-mode unavailable view.
        /// </summary>
        public static readonly BindableProperty OfflineAlertViewHeaderProperty =
            BindableProperty.Create(nameof(OfflineAlertViewHeader), typeof(string), typeof(TemplatedContentView), string.Empty);

        /// <summary>
        /// The property that sets the description of the offline-mode unavailable view.
        /// </summary>
        public static readonly BindableProperty OfflineAlertViewDescriptionProperty =
            BindableProperty.Create(nameof(OfflineAlertViewDescription), typeof(string), typeof(TemplatedContentView), string.Empty);

        /// <summary>
        /// The property that sets the icon of the offline-mode unavailable view.
        /// </summary>
        public static readonly BindableProperty OfflineAlertViewIconSourceProperty =
            BindableProperty.Create(nameof(OfflineAlertViewIconSource), typeof(string), typeof(TemplatedContentView), string.Empty);
        #endregion

        /// <summary>
        /// Application.Current must exist and its resources must hold "PrimaryWhite" before any
        /// instance is built. A missing key throws from the resource dictionary indexer and the
        /// view is never created.
        /// </summary>
        public TemplatedContentView()
        {
            ErrorText = string.Empty;
            ShowErrorScreen = false;
            ShouldShowBanner = false;
            ShowOfflineNotSupportedScreen = false;
            BackgroundColor = (Color)Application.Current.Resources["PrimaryWhite"];
        }

        /// <summary>
        /// Gets the action to run when the view is appearing.
        /// </summary>
        public virtual Action ViewOnAppearing => OnAppearing;

        /// <summary>
        /// Gets the action to run when the view is disappearing.
        /// </summary>
        public virtual Action ViewOnDisappearing => OnDisappearing;

        /// <summary>
        /// Gets or sets an error message.
        /// </summary>
        public string ErrorText { get => (string)GetValue(ErrorTextProperty); set => SetValue(ErrorTextProperty, value); }

        /// <summary>
        /// Gets or sets the banner message.
        /// </summary>
        public string BannerMessage { get => (string)GetValue(BannerMessageProperty); set => SetValue(BannerMessageProperty, value); }

        /// <summary>
        /// Gets or sets a value that indicates the background color of the banner.
        /// </summary>
        public Color BannerBackgroundColor { get => (Color)GetValue(BannerBackgroundColorProperty); set => SetValue(BannerBackgroundColorProperty, value); }

        /// <summary>
        ///  Gets or sets a value that indicates the text color of the banner.
        /// </summary>
        public Color BannerTextColor { get => (Color)GetValue(BannerTextColorProperty); set => SetValue(BannerTextColorProperty, value); }

        /// <summary>
        ///  Gets or sets a value that indicates the tint color overrides for the banner icons.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> BannerTintColor { get => (System.Collections.Generic.Dictionary<string, string>)GetValue(BannerTintColorProperty); set => SetValue(BannerTintColorProperty, value); }

        /// <summary>
        /// Whether the banner should be shown.
        /// </summary>
        public bool ShouldShowBanner { get => (bool)GetValue(ShouldShowBannerProperty); set => SetValue(ShouldShowBannerProperty, value); }

        /// <summary>
        ///  Whether the press tap to retry is disabled.
        /// </summary>
        public bool IsTapToRetryDisabled { get => (bool)GetValue(IsTapToRetryDisabledProperty); set => SetValue(IsTapToRetryDisabledProperty, value); }

        /// <summary>
        ///  Whether the screen should show not supported in offline mode view.
        /// </summary>
        public bool ShowOfflineNotSupportedScreen { get => (bool)GetValue(ShowOfflineNotSupportedScreenProperty); set => SetValue(ShowOfflineNotSupportedScreenProperty, value); }

        /// <summary>
        /// Gets or sets a value that indicates if there is pending work.
        /// </summary>
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }

        /// <summary>
        ///  Gets or sets a value that indicates that a load operation has been completed.
        /// </summary>
        public bool LoadCompleted { get => (bool)GetValue(LoadCompletedProperty); set => SetValue(LoadCompletedProperty, value); }

        /// <summary>
        ///  Gets or sets the command that retries a load.
        /// </summary>
        public ICommand RetryCommand { get => (ICommand)GetValue(RetryCommandProperty); set => SetValue(RetryCommandProperty, value); }

        /// <summary>
        /// Gets or sets a value that indicates if an error should be shown.
        /// </summary>
        public bool ShowErrorScreen { get => (bool)GetValue(ShowErrorScreenProperty); set => SetValue(ShowErrorScreenProperty, value); }

        /// <summary>
        /// Gets or sets the offline alert view Icon source.
        /// </summary>
        public string OfflineAlertViewIconSource { get => (string)GetValue(OfflineAlertViewIconSourceProperty); set => SetValue(OfflineAlertViewIconSourceProperty, value); }

        /// <summary>
        /// Gets or sets the offline alert view Header.
        /// </summary>
        public string OfflineAlertViewHeader { get => (string)GetValue(OfflineAlertViewHeaderProperty); set => SetValue(OfflineAlertViewHeaderProperty, value); }

        /// <summary>
        /// Gets or sets the offline alert view description.
        /// </summary>
        public string OfflineAlertViewDescription { get => (string)GetValue(OfflineAlertViewDescriptionProperty); set => SetValue(OfflineAlertViewDescriptionProperty, value); }

        /// <summary>
        /// Binds the view's properties to the model.
        /// </summary>
        /// <param name="model">The model that should be set for the page.</param>
        private void SetBindings(INavigatingViewModel model)
        {
            // Each path is the view property's own name, so the model needs a property with the
            // same name. A missing or misspelled one leaves the view property at its default
            // instead of raising an error.
            SetBinding(ErrorTextProperty, new Binding(nameof(ErrorText), source: model));
            SetBinding(BannerMessageProperty, new Binding(nameof(BannerMessage), source: model));
            SetBinding(IsBusyProperty, new Binding(nameof(IsBusy), source: model));
            SetBinding(LoadCompletedProperty, new Binding(nameof(LoadCompleted), source: model));
            SetBinding(ShowErrorScreenProperty, new Binding(nameof(ShowErrorScreen), source: model));
            // The one path that differs from the view property name: the model exposes Retry,
            // which feeds RetryCommand.
            SetBinding(RetryCommandProperty, new Binding(nameof(INavigatingViewModel.Retry), source: model));
            SetBinding(ShouldShowBannerProperty, new Binding(nameof(ShouldShowBanner), source: model));
            SetBinding(BannerBackgroundColorProperty, new Binding(nameof(BannerBackgroundColor), source: model));
            SetBinding(BannerTextColorProperty, new Binding(nameof(BannerTextColor), source: model));
            // OneWay is set explicitly here. The other bindings use each property's default mode,
            // which is OneWay, since none of the Create calls gives another.
            SetBinding(BannerTintColorProperty, new Binding(nameof(BannerTintColor), source: model, mode: BindingMode.OneWay));
            SetBinding(ShowOfflineNotSupportedScreenProperty, new Binding(nameof(ShowOfflineNotSupportedScreen), source: model));
            SetBinding(IsTapToRetryDisabledProperty, new Binding(nameof(IsTapToRetryDisabled), source: model));
            SetBinding(OfflineAlertViewDescriptionProperty, new Binding(nameof(OfflineAlertViewDescription), source: model));
            SetBinding(OfflineAlertViewHeaderProperty, new Binding(nameof(OfflineAlertViewHeader), source: model));
            SetBinding(OfflineAlertViewIconSourceProperty, new Binding(nameof(OfflineAlertViewIconSource), source: model));
        }

        /// <summary>
        /// Sets BindingContext before creating the bindings. Setting the bindings can raise
        /// OnBusyChanged, and that callback reads the model from BindingContext; in the reverse
        /// order, the first IsBusy value would not reach the indicator. Calling this again points
        /// every binding at the new model, because SetBinding replaces the existing binding on each
        /// property.
        /// </summary>
        public void SetModel(INavigatingViewModel value)
        {
            BindingContext = value;
            SetBindings(value);
            // Runs last, once all fifteen bindings exist.
            ApplyBindings();
        }

        /// <summary>
        /// Private and empty, so a subclass changes appearing behaviour by overriding
        /// ViewOnAppearing, not this method.
        /// </summary>
        private void OnAppearing()
        {
        }

        private void OnDisappearing()
        {
        }
    }
}
