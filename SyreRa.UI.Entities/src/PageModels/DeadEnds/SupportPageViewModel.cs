/*
 * Backs a support contact page that shows fixed regional phone numbers and a support email
 * address. It offers commands to dial through a tel: URI, compose through a mailto: URI, and open
 * long-press action sheets. A long-press sheet offers either call or email, or copy; copying puts
 * the text on the clipboard and shows a short toast with the copied value. Load fetches nothing
 * and only marks the page as complete. Every command casts its parameter to string and returns
 * early when the value is blank.
 */
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Platform;
using SyreRa.Core.Entities.Interfaces.Repositories;
using SyreRa.Core.Entities.Interfaces.Services;
using SyreRa.UI.Entities.Commands;
using SyreRa.UI.Entities.Interfaces;
using SyreRa.UI.Entities.Interfaces.Common;
using SyreRa.UI.Entities.Interfaces.DeadEnds;
using SyreRa.UI.Entities.Interfaces.Navigation;
using SyreRa.UI.Entities.PageModels.Base;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyreRa.UI.Entities.PageModels.DeadEnds
{
    public class SupportPageViewModel : NavigatingViewModel, ISupportPageViewModel
    {
        #region Private fields

        private readonly IDevice _device;
        private readonly IClipboardHelper _clipboardHelper;
        private readonly IToastHelper _toastHelper;
        private readonly ISettingsService _settingsService;

        #endregion Private fields

        #region Public constructors

        public SupportPageViewModel(IToastHelper toastHelper, IClipboardHelper clipboardHelper, IDevice device, IAnalyticsService analyticsService, IMessageDialogService dialogService, IUserDataHelper userDataHelper, INavigationHelper navigationHelper, ISettingsService settingsService) 
            : base(analyticsService, dialogService, userDataHelper, navigationHelper)
        {
            _device = device;
            _clipboardHelper = clipboardHelper;
            _toastHelper = toastHelper;
            _settingsService = settingsService;

            Load = BaseCommand.FromTask(async () => await LoadSupportAsync());
            // The (string) casts mean a bound non-string parameter throws InvalidCastException
            // before the async method runs.
            CallPhoneNumber = BaseCommand.FromTask(async p => await CallPhoneNumberAsync((string)p));
            ShowEmailLongPressMenu = BaseCommand.FromTask(async e => await ShowEmailLongPressmenuAsync((string)e));
            ShowPhoneLongPressMenu = BaseCommand.FromTask(async p => await ShowPhoneLongPressMenuAsync((string)p));
            SendEmail = BaseCommand.FromTask(async e => await SendEmailAsync((string)e));
        }

        #endregion Public constructors

        #region Properties of UI state

        public ICommand ShowEmailLongPressMenu { get; }

        public ICommand ShowPhoneLongPressMenu { get; }

        public ICommand CallPhoneNumber { get; }

        public ICommand SendEmail { get; }

        public string UsCanadaPhoneNumber => "1-800-555-0100";

        public string AusPhoneNumber => "+61 (1800) 555010";

        public string NzPhoneNumber => "+64 (80) 0555010";

        public string UkPhoneNumber => "+44 (800) 5550100";

        public string SupportEmailAddress => "support@helpdesk.example";

        #endregion Properties of UI state

        #region Private properties

        /// <summary>
        /// Re-evaluated on each access, so the action sheet result is compared against the
        /// translation current at that moment.
        /// </summary>
        private string CopyTranslation => GetTranslation("Copy", false, false);
        #endregion Private properties

        #region Overriden methods

        /// <summary>
        /// The page holds no loaded state, so there is nothing to reset.
        /// </summary>
        protected override Task ClearModelData() => Task.CompletedTask;

        #endregion Overriden methods

        #region Private methods

        /// <summary>
        /// Loads support
        /// </summary>
        private async Task LoadSupportAsync()
        {
            // No data needs fetching, so busy is cleared and loading is marked complete at once.
            IsBusy = false;
            LoadCompleted = true;

            await Task.CompletedTask;
        }

        private async Task CallPhoneNumberAsync(string phoneNumber)
        {
            if (phoneNumber.IsBlank())
                return;

            // The number is put into the URI unchanged, for example "tel:1-800-555-0100", and the
            // device handler decides how to dial it.
            _device.OpenUri(new Uri($"tel:{phoneNumber}"));
            await Task.CompletedTask;
        }

        private async Task ShowEmailLongPressmenuAsync(string email)
        {
            if (email.IsBlank())
                return;

            string emailTrans = GetTranslation("Email", false, false);
            // The email is the sheet's title, and the two translated labels are the options; any
            // other result, such as dismissing the sheet, does nothing.
            var result = await DisplayActionSheet(email, emailTrans, CopyTranslation);

            if (result == emailTrans)
                await SendEmailAsync(email);
            else if (result == CopyTranslation)
                await CopyToClipboardAsync(email);
        }

        private async Task CopyToClipboardAsync(string textToCopy)
        {
            // Copy the textToCopy string the Clipboard.
            _clipboardHelper.CopyToClipboard(textToCopy);

            // The translated format string receives the copied text as its {0} argument.
            await _toastHelper.DisplayShortAlert(string.Format(GetTranslation("CopiedToClipboardFormat", false, false), textToCopy));
        }

        private async Task ShowPhoneLongPressMenuAsync(string phoneNumber)
        {
            if (phoneNumber.IsBlank())
                return;

            string call = GetTranslation("Call", false, false);
            // The same pattern as the email sheet, except that the first option dials the number
            // instead of composing mail.
            var result = await DisplayActionSheet(phoneNumber, call, CopyTranslation);

            if (result == call)
                await CallPhoneNumberAsync(phoneNumber);
            else if (result == CopyTranslation)
                await CopyToClipboardAsync(phoneNumber);

        }

        private async Task SendEmailAsync(string email)
        {
            if (email.IsBlank())
                return;
            
            // The recipient is put into a mailto: URI, and the device's mail handler opens it.
            _device.OpenUri(new Uri($"mailto:{email}"));
            await Task.CompletedTask;
        }

        #endregion Private methods
    }
}
