/*
 * Builds the settings page in code as a scroll view of tappable icon rows, each bound to a command
 * on the view model. The page's own Model becomes its binding context, so every binding path
 * resolves against the view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyreRa.Components.MarkupExtensions;
using SyreRa.Components.RowDisplays;
using SyreRa.UI.ContentViews;
using SyreRa.UI.Entities.Interfaces.Settings;

namespace SyreRa.UI.Pages.Settings
{
	public partial class AppSettingsPage : BaseAppPage<IAppSettingsPageViewModel>
	{
		#region Named elements

		// The elements InitializeComponent builds.
		private AppSettingsPage AppSettingsContentPage;
		/// <summary>
		/// Only the contacts, performance, add-to-home-screen and community layouts get an
		/// IsVisible binding.
		/// </summary>
		private StackLayout contactsLayout;
		private StackLayout performanceLayout;
		private StackLayout addToHomeScreenLayout;
		private StackLayout notificationsLayout;
		private StackLayout contactSupportLayout;
		private StackLayout communityLayout;
		private StackLayout helpCenterLayout;
		private StackLayout privacyPolicyLayout;
		private StackLayout termsOfUseLayout;
		private StackLayout SignOutLayout;

		#endregion

		/// <summary>
		/// Builds the settings list.
		/// </summary>
		public AppSettingsPage()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			object Resource(string key) => Application.Current.Resources[key];
			string Translate(string key) => (string)new TranslateExtension { Key = key }.ProvideValue(null);

			var templatedContentView = new TemplatedContentView();
			var scrollView = new ScrollView();
			var mainLayout = new StackLayout();

			AppSettingsContentPage = this;
			contactsLayout = new StackLayout();
			performanceLayout = new StackLayout();
			addToHomeScreenLayout = new StackLayout();
			notificationsLayout = new StackLayout();
			contactSupportLayout = new StackLayout();
			communityLayout = new StackLayout();
			helpCenterLayout = new StackLayout();
			privacyPolicyLayout = new StackLayout();
			termsOfUseLayout = new StackLayout();
			SignOutLayout = new StackLayout();
			var switchWorkSpaceLayout = new StackLayout();

			SetBinding(BindingContextProperty, new Binding("Model", source: this));
			SetBinding(TitleProperty, new Binding("PageTitle"));
			templatedContentView.SetBinding(TemplatedContentView.RetryCommandProperty, new Binding("Load"));

			scrollView.BackgroundColor = (Color)Resource("PrimaryWhite");
			scrollView.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0, 0, 0, 100));
			mainLayout.VerticalOptions = LayoutOptions.StartAndExpand;

			// Current workspace
			var workSpaceDisplay = new DefaultTwoRowDisplay();
			workSpaceDisplay.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCurrentWorkSpaceDisplayVisible"));
			workSpaceDisplay.HorizontalOptions = LayoutOptions.FillAndExpand;
			workSpaceDisplay.ImageAutomationId = "workspaceBrandingImageDisplay";
			workSpaceDisplay.HeightRequest = 68;
			workSpaceDisplay.SetImageSourcesOnBindingContextChanged = false;
			workSpaceDisplay.PrimaryTextStyle = (Style)Resource("DefaultRowTitleStyle");
			workSpaceDisplay.SetBinding(DefaultTwoRowDisplay.MainImageSourceProperty, new Binding("CurrentWorkSpaceDisplayModel.BrandingImageSource"));
			workSpaceDisplay.SetBinding(DefaultTwoRowDisplay.IconImageSourceProperty, new Binding("CurrentWorkSpaceDisplayModel.IconImageSource"));
			workSpaceDisplay.SetBinding(DefaultTwoRowDisplay.PrimaryTextProperty, new Binding("CurrentWorkSpaceDisplayModel.PrimaryText"));
			workSpaceDisplay.PrimaryTextAutomationId = "workSpaceDisplay";
			workSpaceDisplay.SetBinding(DefaultTwoRowDisplay.SecondaryTextProperty, new Binding("CurrentWorkSpaceDisplayModel.SecondaryText"));
			workSpaceDisplay.SetValue(DefaultTwoRowDisplay.ShowImageGridProperty, true);
			workSpaceDisplay.VerticalOptions = LayoutOptions.Start;
			mainLayout.Children.Add(workSpaceDisplay);

			// Contacts
			contactsLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsContactsVisible"));
			var contactsRow = new DefaultOneRowDisplay();
			contactsRow.AutomationId = "contactsAction";
			contactsRow.SetValue(DefaultOneRowDisplay.IconImageSourceProperty, "resource://SyreRa.UI.Resources.icon-directory.svg");
			contactsRow.HeightRequest = 48;
			contactsRow.SetValue(DefaultOneRowDisplay.PlaceholderBackgroundColorProperty, Color.Transparent);
			contactsRow.PrimaryText = Translate("Contacts");
			contactsRow.PrimaryTextStyle = (Style)Resource("DefaultRowTitleBoldStyle");
			contactsRow.ShowImageGrid = true;
			contactsRow.SetBinding(DefaultOneRowDisplay.CommandProperty, new Binding("NavigateToContactsPage"));
			contactsLayout.Children.Add(contactsRow);
			contactsLayout.Children.Add(new BoxView { HeightRequest = 1, BackgroundColor = (Color)Resource("Color26") });
			mainLayout.Children.Add(contactsLayout);

			// Performance
			performanceLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPerformanceVisible"));
			var performanceRow = new DefaultOneRowDisplay();
			performanceRow.AutomationId = "performanceAction";
			performanceRow.SetValue(DefaultOneRowDisplay.IconImageSourceProperty, "resource://SyreRa.UI.Resources.icon-dashboard.svg");
			performanceRow.HeightRequest = 48;
			performanceRow.SetValue(DefaultOneRowDisplay.PlaceholderBackgroundColorProperty, Color.Transparent);
			performanceRow.PrimaryText = Translate("Performance");
			performanceRow.PrimaryTextStyle = (Style)Resource("DefaultRowTitleBoldStyle");
			performanceRow.ShowImageGrid = true;
			performanceRow.SetBinding(DefaultOneRowDisplay.CommandProperty, new Binding("NavigateToPerformancePage"));
			performanceLayout.Children.Add(performanceRow);
			performanceLayout.Children.Add(new BoxView { HeightRequest = 1, BackgroundColor = (Color)Resource("Color26") });
			mainLayout.Children.Add(performanceLayout);

			// Add to home screen
			addToHomeScreenLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAddToHomeScreenVisible"));
			var addToHomeScreenRow = new DefaultOneRowDisplay();
			addToHomeScreenRow.AutomationId = "addToHomeScreenAction";
			addToHomeScreenRow.SetValue(DefaultOneRowDisplay.IconImageSourceProperty, "resource://SyreRa.UI.Resources.icon-plus.svg");
			addToHomeScreenRow.HeightRequest = 48;
			addToHomeScreenRow.SetValue(DefaultOneRowDisplay.PlaceholderBackgroundColorProperty, Color.Transparent);
			addToHomeScreenRow.PrimaryText = Translate("AddToHomescreen");
			addToHomeScreenRow.PrimaryTextStyle = (Style)Resource("DefaultRowTitleBoldStyle");
			addToHomeScreenRow.ShowImageGrid = true;
			addToHomeScreenRow.SetBinding(DefaultOneRowDisplay.CommandProperty, new Binding("AddToHomeScreen"));
			addToHomeScreenLayout.Children.Add(addToHomeScreenRow);
			addToHomeScreenLayout.Children.Add(new BoxView { HeightRequest = 1, BackgroundColor = (Color)Resource("Color26") });
			mainLayout.Children.Add(addToHomeScreenLayout);

			// Switch workspace
			switchWorkSpaceLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSwitchWorkSpaceDisplayVisible"));
			var switchWorkSpaceRow = new DefaultOneRowDisplay();
			switchWorkSpaceRow.AutomationId = "switchWorkSpaceDisplay";
			switchWorkSpaceRow.SetValue(DefaultOneRowDisplay.IconImageSourceProperty, "resource://SyreRa.UI.Resources.icon-door-open.svg");
			switchWorkSpaceRow.HeightRequest = 48;
			switchWorkSpaceRow.IconImageAutomationId = "contactUsDisplay";
			switchWorkSpaceRow.SetValue(DefaultOneRowDisplay.PlaceholderBackgroundColorProperty, Color.Transparent);
			switchWorkSpaceRow.PrimaryText = Translate("SwitchWorkSpace");
			switchWorkSpaceRow.PrimaryTextStyle = (Style)Resource("DefaultRowTitleBoldStyle");
			switchWorkSpaceRow.PrimaryTextAutomationId = "switchWorkSpaceName";
			switchWorkSpaceRow.ShowImageGrid = true;
			switchWorkSpaceRow.SetBinding(DefaultOneRowDisplay.CommandProperty, new Binding("NavigateToSwitchWorkSpace"));
			switchWorkSpaceLayout.Children.Add(switchWorkSpaceRow);
			switchWorkSpaceLayout.Children.Add(new BoxView { HeightRequest = 1, BackgroundColor = (Color)Resource("Color26") });
			mainLayout.Children.Add(switchWorkSpaceLayout);

			// Signed-in user
			var userDisplay = new DefaultTwoRowDisplay();
			userDisplay.HeightRequest = 68;
			userDisplay.PrimaryTextStyle = (Style)Resource("DefaultRowTitleStyle");
			userDisplay.HorizontalOptions = LayoutOptions.Fill;
			userDisplay.SetBinding(DefaultTwoRowDisplay.MainImageSourceProperty, new Binding("UserImageUrl"));
			userDisplay.SetBinding(DefaultTwoRowDisplay.PrimaryTextProperty, new Binding("UserDisplayName"));
			userDisplay.PrimaryTextAutomationId = "userNameDisplay";
			userDisplay.SetBinding(DefaultTwoRowDisplay.SecondaryTextProperty, new Binding("UserEmail"));
			userDisplay.SecondaryTextAutomationId = "userEmailDisplay";
			userDisplay.SetBinding(DefaultTwoRowDisplay.PlaceholderTextProperty, new Binding("UserImagePlaceholderText"));
			userDisplay.SetValue(DefaultTwoRowDisplay.ShowImageGridProperty, true);
			mainLayout.Children.Add(userDisplay);

			// Notifications
			var notificationsRow = new DefaultOneRowDisplay();
			notificationsRow.AutomationId = "notifications";
			notificationsRow.SetValue(DefaultOneRowDisplay.IconImageSourceProperty, "resource://SyreRa.UI.Resources.icon-bell.svg");
			notificationsRow.HeightRequest = 48;
			notificationsRow.IconImageAutomationId = "notificationsDisplay";
			notificationsRow.SetValue(DefaultOneRowDisplay.PlaceholderBackgroundColorProperty, Color.Transparent);
			notificationsRow.PrimaryText = Translate("Notifications");
			notificationsRow.PrimaryTextStyle = (Style)Resource("DefaultRowTitleBoldStyle");
			notificationsRow.ShowImageGrid = true;
			notificationsRow.SetBinding(DefaultOneRowDisplay.CommandProperty, new Binding("NavigateToNotificationSettings"));
			notificationsLayout.Children.Add(notificationsRow);
			notificationsLayout.Children.Add(new BoxView { HeightRequest = 1, BackgroundColor = (Color)Resource("Color26") });
			mainLayout.Children.Add(notificationsLayout);

			// Contact support
			var contactUsRow = new DefaultOneRowDisplay();
			contactUsRow.AutomationId = "contactUs";
			contactUsRow.SetValue(DefaultOneRowDisplay.IconImageSourceProperty, "resource://SyreRa.UI.Resources.icon-life-ring.svg");
			contactUsRow.HeightRequest = 48;
			contactUsRow.IconImageAutomationId = "contactUsDisplay";
			contactUsRow.SetValue(DefaultOneRowDisplay.PlaceholderBackgroundColorProperty, Color.Transparent);
			contactUsRow.PrimaryText = Translate("ContactUs");
			contactUsRow.PrimaryTextStyle = (Style)Resource("DefaultRowTitleBoldStyle");
			contactUsRow.PrimaryTextAutomationId = "contactUsName";
			contactUsRow.ShowImageGrid = true;
			contactUsRow.SetBinding(DefaultOneRowDisplay.CommandProperty, new Binding("NavigateToSupportPage"));
			contactSupportLayout.Children.Add(contactUsRow);
			contactSupportLayout.Children.Add(new BoxView { HeightRequest = 1, BackgroundColor = (Color)Resource("Color26") });
			mainLayout.Children.Add(contactSupportLayout);

			// Community
			communityLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCommunityVisible"));
			var communityRow = new DefaultOneRowDisplay();
			communityRow.AutomationId = "communityRowDisplay";
			communityRow.SetValue(DefaultOneRowDisplay.IconImageSourceProperty, "resource://SyreRa.UI.Resources.icon-users.svg");
			communityRow.HeightRequest = 48;
			communityRow.SetValue(DefaultOneRowDisplay.PlaceholderBackgroundColorProperty, Color.Transparent);
			communityRow.PrimaryText = Translate("Community");
			communityRow.PrimaryTextStyle = (Style)Resource("DefaultRowTitleBoldStyle");
			communityRow.ShowImageGrid = true;
			communityRow.PrimaryTextAutomationId = "communityName";
			communityRow.SetBinding(DefaultOneRowDisplay.CommandProperty, new Binding("NavigateToCommunityPage"));
			communityLayout.Children.Add(communityRow);
			communityLayout.Children.Add(new BoxView { HeightRequest = 1, BackgroundColor = (Color)Resource("Color26") });
			mainLayout.Children.Add(communityLayout);

			// Help center
			var helpCenterRow = new DefaultOneRowDisplay();
			helpCenterRow.AutomationId = "helpCenter";
			helpCenterRow.HeightRequest = 48;
			helpCenterRow.SetValue(DefaultOneRowDisplay.PlaceholderBackgroundColorProperty, Color.Transparent);
			helpCenterRow.PrimaryText = Translate("HelpCenterLabel");
			helpCenterRow.PrimaryTextStyle = (Style)Resource("DefaultRowTitleBoldStyle");
			helpCenterRow.PrimaryTextAutomationId = "helpCenterName";
			helpCenterRow.ShowImageGrid = true;
			helpCenterRow.SetValue(DefaultOneRowDisplay.IconImageSourceProperty, "resource://SyreRa.UI.Resources.icon-question-circle.svg");
			helpCenterRow.SetBinding(DefaultOneRowDisplay.CommandProperty, new Binding("NavigateToHelpCenter"));
			helpCenterLayout.Children.Add(helpCenterRow);
			helpCenterLayout.Children.Add(new BoxView { HeightRequest = 1, BackgroundColor = (Color)Resource("Color26") });
			mainLayout.Children.Add(helpCenterLayout);

			// Privacy policy
			var privacyPolicyRow = new DefaultOneRowDisplay();
			privacyPolicyRow.AutomationId = "privacyPolicyAction";
			privacyPolicyRow.SetBinding(DefaultOneRowDisplay.CommandProperty, new Binding("NavigateToPrivacyPolicy"));
			privacyPolicyRow.HeightRequest = 48;
			privacyPolicyRow.ShowImageGrid = true;
			privacyPolicyRow.SetValue(DefaultOneRowDisplay.PlaceholderBackgroundColorProperty, Color.Transparent);
			privacyPolicyRow.SetValue(DefaultOneRowDisplay.IconImageSourceProperty, "resource://SyreRa.UI.Resources.icon-shield-alt.svg");
			privacyPolicyRow.PrimaryText = Translate("PrivacyPolicy");
			privacyPolicyRow.PrimaryTextStyle = (Style)Resource("DefaultRowTitleBoldStyle");
			privacyPolicyRow.PrimaryTextAutomationId = "privacyPolicyDisplay";
			privacyPolicyLayout.Children.Add(privacyPolicyRow);
			privacyPolicyLayout.Children.Add(new BoxView { HeightRequest = 1, BackgroundColor = (Color)Resource("Color26") });
			mainLayout.Children.Add(privacyPolicyLayout);

			// Terms of use
			var termsOfUseRow = new DefaultOneRowDisplay();
			termsOfUseRow.AutomationId = "termsOfUseAction";
			termsOfUseRow.SetBinding(DefaultOneRowDisplay.CommandProperty, new Binding("NavigateToTermsOfUse"));
			termsOfUseRow.HeightRequest = 48;
			termsOfUseRow.ShowImageGrid = true;
			termsOfUseRow.SetValue(DefaultOneRowDisplay.PlaceholderBackgroundColorProperty, Color.Transparent);
			termsOfUseRow.SetValue(DefaultOneRowDisplay.IconImageSourceProperty, "resource://SyreRa.UI.Resources.icon-balance-scale-right.svg");
			termsOfUseRow.PrimaryText = Translate("TermsOfUse");
			termsOfUseRow.PrimaryTextStyle = (Style)Resource("DefaultRowTitleBoldStyle");
			termsOfUseRow.PrimaryTextAutomationId = "termsOfUseDisplay";
			termsOfUseLayout.Children.Add(termsOfUseRow);
			termsOfUseLayout.Children.Add(new BoxView { HeightRequest = 1, BackgroundColor = (Color)Resource("Color26") });
			mainLayout.Children.Add(termsOfUseLayout);

			// Sign out
			var signOutRow = new DefaultOneRowDisplay();
			signOutRow.AutomationId = "SignOutAction";
			signOutRow.SetBinding(DefaultOneRowDisplay.CommandProperty, new Binding("SignOut"));
			signOutRow.HeightRequest = 48;
			signOutRow.ShowImageGrid = true;
			signOutRow.SetValue(DefaultOneRowDisplay.PlaceholderBackgroundColorProperty, Color.Transparent);
			signOutRow.PrimaryText = Translate("SignOut");
			signOutRow.SetValue(DefaultOneRowDisplay.IconImageSourceProperty, "resource://SyreRa.UI.Resources.icon-sign-out-alt.svg");
			signOutRow.PrimaryTextStyle = (Style)Resource("DefaultRowTitleBoldStyle");
			SignOutLayout.Children.Add(signOutRow);
			SignOutLayout.Children.Add(new BoxView { HeightRequest = 1, BackgroundColor = (Color)Resource("Color26") });
			mainLayout.Children.Add(SignOutLayout);

			// App version
			var appVersionLabel = new Label();
			appVersionLabel.HeightRequest = 48;
			appVersionLabel.Margin = new Thickness(0, 14);
			appVersionLabel.AutomationId = "appVersionAction";
			appVersionLabel.BackgroundColor = (Color)Resource("PrimaryWhite");
			appVersionLabel.HorizontalOptions = LayoutOptions.Center;
			appVersionLabel.VerticalOptions = LayoutOptions.Center;
			appVersionLabel.Style = (Style)Resource("DefaultRowSubtitleTextStyle");
			appVersionLabel.SetBinding(Label.TextProperty, new Binding("AppVersion"));
			mainLayout.Children.Add(appVersionLabel);

			scrollView.Content = mainLayout;
			templatedContentView.SetValue(ContentView.ContentProperty, scrollView);
			Content = templatedContentView;
		}
	}
}
