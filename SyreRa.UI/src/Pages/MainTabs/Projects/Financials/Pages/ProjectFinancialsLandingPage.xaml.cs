/*
 * Hosts the project financials screen and forwards its events to a view model resolved from the
 * Autofac container. While the page is visible it allows rotation, reloads data when the app
 * becomes active, and pops out if financial viewing permission is lost. OnDisappearing removes the
 * subscriptions that OnAppearing adds, so handlers are not stacked when the page reappears.
 */
using System;
using Autofac;
using SyreRa.UI.Entities.EventArgs;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.Financials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Enums;


namespace SyreRa.UI.Pages.MainTabs.Projects.Financials.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProjectFinancialsLandingPage : IBaseAppView<IProjectFinancialsLandingPageViewModel>
	{
		private double _width;
		private double _height;

		public ProjectFinancialsLandingPage()
		{
			InitializeComponent();

			Model.Navigation = Navigation;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Paired with the "preventLandscape" message sent in OnDisappearing.
			MessagingCenter.Send(this, "allowLandscapePortrait");


			MessagingCenter.Instance.Subscribe<SyreRa.Core.Entities.Interfaces.Repositories.IPermissionsHelper, SyreRa.Core.Entities.Responses.Authorization.UserPermissions>(this, "Permissions Have Changed", PermissionsChanged);


			MessagingCenter.Instance.Subscribe<MainTabPage, AppStateChangeEventArgs>(this, "AppStateChanged", (s, e) => {
				if (e.AppState.Equals(AppState.Active))
				{
					// Load runs only if its CanExecute allows it.
					if (Model.Load.CanExecute(null))
						Model.Load.Execute(null);
				}
			});
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

            MessagingCenter.Instance.Unsubscribe<SyreRa.Core.Entities.Interfaces.Repositories.IPermissionsHelper, SyreRa.Core.Entities.Responses.Authorization.UserPermissions>(this, "Permissions Have Changed");
            MessagingCenter.Send(this, "preventLandscape");


            MessagingCenter.Instance.Unsubscribe<MainTabPage, AppStateChangeEventArgs>(this, "AppStateChanged");
        }

        void PermissionsChanged(SyreRa.Core.Entities.Interfaces.Repositories.IPermissionsHelper sender, SyreRa.Core.Entities.Responses.Authorization.UserPermissions permissions)
        {
            // Only a permission set that lacks CanViewFinancials leads to popping out.
            if (permissions.CanViewFinancials)
                return;

            // Marshals the pop-out command onto the UI thread, whichever thread sent the message.
            Device.BeginInvokeOnMainThread(() => {
                if (Model.PopOutWhenViewFinancialsPermissionDenied.CanExecute(null))
                    Model.PopOutWhenViewFinancialsPermissionDenied.Execute(null);
            });
        }

		/// <summary>
		/// Resolved from the container on every access rather than cached in a field.
		/// </summary>
		public new IProjectFinancialsLandingPageViewModel Model => Container.Resolve<IProjectFinancialsLandingPageViewModel>();

		public void DisposePage()
		{ }

		object IBaseAppView.Model => Model;

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);

			// Both fields start at 0, so a 0x0 allocation is ignored; 800x400 sets IsLandscapeMode
			// to true.
			if (_width == width && _height == height)
				return;

			_width = width;
			_height = height;

			Model.IsLandscapeMode = _width > _height;
		}
	}
}
