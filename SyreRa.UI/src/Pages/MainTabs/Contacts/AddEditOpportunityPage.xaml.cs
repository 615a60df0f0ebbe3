/*
 * Shows an edit form for one opportunity and switches it between editable and read-only according
 * to the user's permissions. The constructor fills the pickers and date fields from the view
 * model's selected opportunity. While the page is visible it listens for permission-change
 * messages. Edit rights add a Done toolbar item bound to the update command and enable the form;
 * without them the item is removed and the form disabled.
 */
namespace SyreRa.UI.Pages.MainTabs.Contacts
{
	using SyreRa.Components.MarkupExtensions;
	using SyreRa.Core.Entities.Extensions;
	using SyreRa.Core.Entities.Interfaces.Repositories;
	using SyreRa.Core.Entities.Responses.Authorization;
	using SyreRa.Core.Initializers;
	using SyreRa.UI.Entities.Interfaces.MainTabs.Contacts;
	using Autofac;
	using System;
	using System.Linq;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public sealed partial class AddEditOpportunityPage : BaseAppPage<IAddEditOpportunityPageViewModel>
	{
		IPermissionsHelper _permissionsHelper;


		public AddEditOpportunityPage()
		{
			InitializeComponent();

			// Named controls exist only after InitializeComponent, and a null SelectedOpportunity
			// would throw here.
			LeadStagePicker.SelectedItem = Model.SelectedOpportunity.LeadStage;
			OwnerPicker.SelectedItem = Model.SelectedOpportunity.Owner;
			LeadRatingPicker.SelectedItem = Model.SelectedOpportunity.LeadRating;
			LeadSourcePicker.SelectedItem = Model.SelectedOpportunity.LeadSource;
			ProjectTypePicker.SelectedItem = Model.SelectedOpportunity.ProjectType;
			EstSaleDatePicker.DisplayValue = Model.SelectedOpportunity.EstimatedSaleDate;
			OpenedDatePicker.DisplayValue = Model.SelectedOpportunity.OpenedDate;
			ContractDatePicker.DisplayValue = Model.SelectedOpportunity.ContractDate;
			ClosedDatePicker.DisplayValue = Model.SelectedOpportunity.ClosedDate;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			_permissionsHelper = CoreInitializer.Container.Resolve<IPermissionsHelper>();

			// Subscribing before the null check means permissions that arrive later are still
			// applied.
			MessagingCenter.Subscribe<IPermissionsHelper, UserPermissions>(this, "Permissions Have Changed", PermissionsChanged);

			// With no permissions loaded yet, the form keeps its XAML state until the message
			// arrives.
			if (_permissionsHelper.Permissions.IsNull())
				return;

			// The handler never reads sender, so null is passed.
			PermissionsChanged(null, _permissionsHelper.Permissions);
		}

		protected override void OnDisappearing()
		{
			// Dropping the subscription stops a hidden page from changing its toolbar.
			MessagingCenter.Instance.Unsubscribe<IPermissionsHelper, UserPermissions>(this, "Permissions Have Changed");
			base.OnDisappearing();
		}

		void PermissionsChanged(IPermissionsHelper sender, UserPermissions permissions)
		{
			// The AutomationId check stops repeated messages or reappearing from adding a second
			// Done item.
			if (permissions.CanEditContacts && ToolbarItems.All(t => t.AutomationId != "doneToolbarItem"))
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					// Inserting at index 0 puts Done first among the toolbar items.
					ToolbarItems.Insert(0, new ToolbarItem
					{
						AutomationId = "doneToolbarItem",
						Command = Model.UpdateOpportunity,
						Text = TranslateExtension.GetValue("Done", false, false),
						Priority = 1,
						Order = ToolbarItemOrder.Primary
					});

					this.InvalidateMeasure();
					AddEditOpportunityStackLayout.IsEnabled = true;
				});
			}
			else if (!permissions.CanEditContacts && ToolbarItems.Any(t => t.AutomationId == "doneToolbarItem"))
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					var doneItem = ToolbarItems.First(t => t.AutomationId == "doneToolbarItem");
					ToolbarItems.Remove(doneItem);
					AddEditOpportunityStackLayout.IsEnabled = false;
				});
			}
		}
	}
}
