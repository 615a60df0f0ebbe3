/*
 * Shows a contact activity's details in a hybrid web view, and lets the hardware back button step
 * back inside that web view before it leaves the page.
 */
using System;

using SyreRa.UI.Entities.Interfaces.MainTabs.Contacts;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace SyreRa.UI.Pages.MainTabs.Contacts
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ContactActivityDetailPage : BaseAppPage<IContactActivityDetailsPageViewModel>
	{
		public ContactActivityDetailPage()
		{
			this.InitializeComponent();
		}

		private async void NavigateBack(object sender, EventArgs args)
		{
			await this.Navigation.PopAsync();
		}

		protected override bool OnBackButtonPressed()
		{
			string currentUrl = this.hybridActivityWebView.CurrentUrl.ToLowerInvariant();
			// Both URLs are lowercased, so the match ignores case; the start page is the model's
			// detail URL with a "#contactactivity" fragment added.
			string startUrl = this.Model.ContactActivityDetailUrl.ToLowerInvariant() + "#contactactivity";

			if (currentUrl == startUrl)
			{
				return base.OnBackButtonPressed();
			}
			else
			{
				this.hybridActivityWebView.TryGoBack();

				// Returning true consumes the back press, so the page stays open after an in-view
				// back step.
				if (this.hybridActivityWebView.CompletedInternalBack)
				{
					return true;
				}

				return base.OnBackButtonPressed();
			}
		}
	}
}
