/*
 * Collects a reason for declining a change order and submits it. The change order ID arrives
 * through TransferredData, and the project ID is captured once at construction. DeclineChangeOrder
 * rejects a blank reason. Otherwise it calls the service, and on success it sends true to the
 * details page model and pops back to it. On a validation error or an exception it shows a message
 * and sends a focus message for the reason editor. The busy and load flags are set around the
 * request and reset in the finally block on every path.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.Core.Entities.Responses;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.MainTabs.Projects.ChangeOrders;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using Xamarin.Forms;

namespace SyreRa.UI.Entities.PageModels.MainTabs.Projects.ChangeOrders
{
    public class ChangeOrderDeclineReasonPageViewModel : NavigatingViewModel, IChangeOrderDeclineReasonPageViewModel
    {
        #region Fields

        string _declineReason;

        readonly IChangeOrdersService _changeOrdersService;

        /// <summary>
        /// Stays 0 until an int is transferred in.
        /// </summary>
        int _changeOrderId;

        /// <summary>
        /// Read once, so later changes to the current project do not affect this view model.
        /// </summary>
        readonly int _projectId;

        readonly IValidationHelper _validationHelper;

        #endregion

        #region Constructors

        public ChangeOrderDeclineReasonPageViewModel(IValidationHelper validationHelper,
            ICurrentProjectHelper currentProjectHelper,
            IChangeOrdersService changeOrderService,
            IAnalyticsService analyticsService,
            IMessageDialogService dialogService,
            IUserDataHelper userDataHelper,
            INavigationHelper navigationHelper) : base(analyticsService,
            dialogService, userDataHelper, navigationHelper)
        {
            // The Load command fetches nothing; LoadDataAsync only marks the page as ready.
            Load = BaseCommand.FromTask(async () => await LoadDataAsync());
            _validationHelper = validationHelper;
            _projectId = currentProjectHelper.ProjectId;
            _changeOrdersService = changeOrderService;
            DeclineChangeOrder = BaseCommand.FromTask(async () => await DeclineChangeOrderAsync());
        }

        #endregion

        #region Methods

        public override object TransferredData
        {
            set
            {
                // Non-int values are ignored, which leaves the previous ID and reason in place.
                if (value is not int changeOrderId)
                    return;

                _changeOrderId = changeOrderId;
                // Clearing the reason here makes each newly opened change order start with an
                // empty editor.
                DeclineReason = string.Empty;
            }
        }

        protected override Task ClearModelData()
        {
            DeclineReason = string.Empty;
            return Task.CompletedTask;
        }

        #endregion

        #region Properties

        public ICommand DeclineChangeOrder { get; }

        public string DeclineReason
        {
            get => _declineReason;
            set
            {
                _declineReason = value;
                OnPropertyChanged(nameof(DeclineReason));
            }
        }

        #endregion

        #region DataLoadingMethods

        async Task LoadDataAsync()
        {
            LoadCompleted = true;
            IsBusy = false;
            await Task.CompletedTask;
        }

        #endregion

        #region CommandMethods

        async Task DeclineChangeOrderAsync()
        {
            try
            {
                // A blank reason is rejected before any service call. The named message lets
                // subscribers put focus back on the editor.
                if (DeclineReason.IsBlank())
                {
                    await DisplayMessage(GetTranslation("Oops_Error_Title"), GetTranslation("Decline_Reason_Empty_MessageBody"),
                        GetTranslation("Ok"));

                    MessagingCenter.Instance.Send(this, "FocusChangeOrderDeclineReasonTextEditor");
                    return;
                }

                // The flags are set only after validation passes. Even so, the blank-reason return
                // still runs the finally block below.
                IsBusy = true;
                LoadCompleted = false;
                var result = await _changeOrdersService.DeclineChangeOrderAsync(_changeOrderId, _projectId, DeclineReason);
                if (!result.ValidationError)
                {
                    DeclineReason = string.Empty;
                    // The details page model receives true before the page pops back to it.
                    NavigationHelper.SendDataToModel<IChangeOrderDeclineReasonPageViewModel, IChangeOrderDetailsPageViewModel>(true);
                    await NavigationHelper.PopAsync<IChangeOrderDetailsPageViewModel>(Navigation);
                }
                else
                {
                    // A failed validation shows the helper's default message, not text from the
                    // result.
                    var validationErrorModel = _validationHelper.GetDefaultErrorMessage();
                    await DisplayMessage(validationErrorModel.Title, validationErrorModel.Content, GetTranslation("Ok"));
                    MessagingCenter.Instance.Send(this, "FocusChangeOrderDeclineReasonTextEditor");
                }
            }
            catch (Exception exception)
            {
                var validationErrorModel = _validationHelper.GetExceptionErrorMessage(exception);
                await DisplayMessage(validationErrorModel.Title, validationErrorModel.Content, GetTranslation("Ok"));
                MessagingCenter.Instance.Send(this, "FocusChangeOrderDeclineReasonTextEditor");
            }
            finally
            {
                // Also runs after the early return for a blank reason, so the page always ends up
                // not busy and marked as loaded.
                IsBusy = false;
                LoadCompleted = true;
            }
        }

        #endregion

        /// <summary>
        /// The explicit interface member forwards to the base IsBusy, so both views of the flag
        /// share one value.
        /// </summary>
        bool INavigatingViewModel.IsBusy { get => base.IsBusy; set => base.IsBusy = value; }
    }
}
