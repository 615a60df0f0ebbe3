/*
 * Turns error codes, exceptions and lists of invalid items into translated titles and message
 * bodies for validation dialogs. Message text is looked up by joining a resource key prefix with
 * the numeric code, and in the single-code methods a blank translation falls back to a generic
 * title or body. Multi-error messages are built by appending one bulleted line per error to a
 * heading, with the bullet style chosen by Device.RuntimePlatform. GetDefaultErrorMessage supplies
 * the starting model for most methods, and the private GetFormattedValidationBodyMessage does the
 * shared bullet formatting.
 */
using SyreRa.UI.Entities.Interfaces.Common;
using Xamarin.Forms;
using System.Linq;
using System.Collections.Generic;
using SyreRa.UI.Entities.DisplayModels.Defaults;
using SyreRa.Core.Entities.Extensions;
using SyreRa.Core.Entities.Interfaces.Common;
using SyreRa.Components.MarkupExtensions;
using System;

namespace SyreRa.UI.Entities.Implementations.Common
{

    public class ValidationHelper : IValidationHelper
    {

        /// <summary>
        /// Resource lookup used only for the time clock and specs and selections code lists; the
        /// other methods translate through TranslateExtension directly.
        /// </summary>
        private IResourcesHelper _resourcesHelper;

        public ValidationHelper(IResourcesHelper resourcesHelper)
        {
            _resourcesHelper = resourcesHelper;
        }

        public string GetTimeClockErroMessages(List<int> errorCodes)
        {
            return _resourcesHelper.GetErrorMessage(errorCodes, "ErrorCodeTC", Constants.PresentationConstants.ErrorCodes.GeneralExceptionErrorCode);
        }

        /// <summary>
        /// Passes prefix ErrorCodeSAS and -1600 where the time clock lookup passes
        /// GeneralExceptionErrorCode.
        /// </summary>
        public string GetSpecsAndSelectionsErrorMessages(List<int> errorCodes)
        {
            return _resourcesHelper.GetErrorMessage(errorCodes, "ErrorCodeSAS", -1600);
        }

        public ValidationErrorModel GetSchedulingErrorMessage(int errorCode)
        {
            // Keys are prefix plus code, so code 12 reads ErrorCodeSC12 for the body and
            // ErrorCodeSCT12 for the title. Each blank result falls back separately, to the
            // schedule-save body or the Oops title.
            string body = TranslateExtension.GetValue(string.Format("{0}{1}", "ErrorCodeSC", errorCode), false, false);
            string title = TranslateExtension.GetValue(string.Format("{0}{1}", "ErrorCodeSCT", errorCode), false, false);
            ValidationErrorModel validationError = new ValidationErrorModel()
            {
                Content = body.IsBlank() ? TranslateExtension.GetValue("Error_Saving_Schedule", false, false) : body,
                Title = title.IsBlank() ? TranslateExtension.GetValue("Oops_Error_Title", false, false) : title,
            };

            return validationError;
        }

        /// <summary>
        /// Purchase order counterpart of the scheduling lookup, using ErrorCodePO and ErrorCodePOT
        /// and falling back to Default_Error_Body instead of the schedule-save body.
        /// </summary>
        public ValidationErrorModel GetPurchaseOrderErrorMessage(int errorCode)
        {
            string body = TranslateExtension.GetValue(string.Format("{0}{1}", "ErrorCodePO", errorCode), false, false);
            string title = TranslateExtension.GetValue(string.Format("{0}{1}", "ErrorCodePOT", errorCode), false, false);
            ValidationErrorModel validationError = new ValidationErrorModel()
            {
                Content = body.IsBlank() ? TranslateExtension.GetValue("Default_Error_Body", false, false) : body,
                Title = title.IsBlank() ? TranslateExtension.GetValue("Oops_Error_Title", false, false) : title,
            };

            return validationError;
        }

        public ValidationErrorModel GetPurchaseOrderErrorMessage(List<int> errorCodes, string messageBodyPrefix)
        {
            // Starts from the default title and body. The default is returned unchanged when the
            // general exception code is present, or when any code lacks a translation, in which
            // case the lines already appended are discarded.
            var validationResult = GetDefaultErrorMessage();
            if (errorCodes.Contains(Constants.PresentationConstants.ErrorCodes.GeneralExceptionErrorCode)) return validationResult;

            var hasSubConCostLineError = false;
            foreach (int code in errorCodes)
            {
                // The first variance, account or description cost-line code adds a single
                // Complete_CostLines heading. From then on every message, including that code's
                // own, is indented beneath it as a sub-bullet, while messages for earlier codes
                // stay top-level.
                if ((code == Constants.PresentationConstants.ErrorCodes.PurchaseOrderLineItemVarianceCodeRequired || code == Constants.PresentationConstants.ErrorCodes.PurchaseOrderLineItemAcctCodeRequired
                    || code == Constants.PresentationConstants.ErrorCodes.PurchaseOrderLineItemDescriptionRequired) && !hasSubConCostLineError)
                {
                    messageBodyPrefix = Device.RuntimePlatform == Device.Android ? messageBodyPrefix + " \n\t● " + TranslateExtension.GetValue("Complete_CostLines", false, false) : messageBodyPrefix + " \n• " + TranslateExtension.GetValue("Complete_CostLines", false, false);
                    hasSubConCostLineError = true;
                }

                string body = TranslateExtension.GetValue(string.Format("{0}{1}", "ErrorCodePO", code), false, false);
                if (body.IsBlank()) return validationResult;

                switch (Device.RuntimePlatform)
                {
                    case Device.Android:
                        // Android uses tab-indented filled circles for top-level lines and
                        // deeper-indented hollow circles for sub-items. Other platforms use a
                        // bullet, tab-indented once for sub-items.
                        messageBodyPrefix = hasSubConCostLineError ? messageBodyPrefix + " \n\t\t\t\t○ " + body : messageBodyPrefix + " \n\t● " + body;
                        break;
                    default:
                        messageBodyPrefix = hasSubConCostLineError ? messageBodyPrefix + " \n\t• " + body : messageBodyPrefix + " \n• " + body;
                        break;
                }
            }

            validationResult.Content = messageBodyPrefix;
            return validationResult;
        }

        /// <summary>
        /// Each code's message is appended in list order except the markup digit-limit code, which
        /// is handled afterwards. Its translated text is a format string filled once per name in
        /// invalidMarkupMarginTaxNames, so two names add two lines after all other messages.
        /// </summary>
        public ValidationErrorModel GetSpecsAndSelectionCostLineErrorMessage(List<int> errorCodes, string messageBodyPrefix, List<string> invalidMarkupMarginTaxNames)
        {
            var validationResult = GetDefaultErrorMessage();
            foreach (int code in errorCodes)
            {
                if (code == Constants.PresentationConstants.ErrorCodes.EstimatingMarkupValueCannotExceed7Point2Digits) continue;
                string body = TranslateExtension.GetValue(string.Format("{0}{1}", "ErrorCodeSpecsAndSels", code), false, false);
                messageBodyPrefix = GetFormattedValidationBodyMessage(messageBodyPrefix, body);
            }

            if (errorCodes.Contains(Constants.PresentationConstants.ErrorCodes.EstimatingMarkupValueCannotExceed7Point2Digits))
            {
                foreach (var invalidMarkupMarginName in invalidMarkupMarginTaxNames)
                {
                    var body = string.Format(TranslateExtension.GetValue(string.Format("{0}{1}", "ErrorCodeSpecsAndSels", Constants.PresentationConstants.ErrorCodes.EstimatingMarkupValueCannotExceed7Point2Digits), false, false), invalidMarkupMarginName);
                    messageBodyPrefix = GetFormattedValidationBodyMessage(messageBodyPrefix, body);
                }
            }

            validationResult.Content = messageBodyPrefix;
            return validationResult;
        }

        public ValidationErrorModel GetExceptionErrorMessage(Exception exception)
        {
            // Only an exception whose Message equals this exact text gets the connection-lost
            // title and body; null or any other exception gets the default message.
            if(exception!=null && exception.Message == "Connection failure, please check your network connection.")
            {
                return new ValidationErrorModel()
                {
                    Title = TranslateExtension.GetValue("Connection_Lost_Title", false, false),
                    Content = TranslateExtension.GetValue("UpdateFail_ConnectionLost_Body", false, false)
                };
            }

            return GetDefaultErrorMessage();
        }

        /// <summary>
        /// Returns a new model on each call, so callers can overwrite Title or Content without
        /// affecting other callers.
        /// </summary>
        public ValidationErrorModel GetDefaultErrorMessage()
        {
            return new ValidationErrorModel()
            {
                Title = TranslateExtension.GetValue("Oops_Error_Title", false, false),
                Content = TranslateExtension.GetValue("Default_Error_Body", false, false)
            };
        }

        /// <summary>
        /// Body lines go under the translated SaveRequiresFollowing heading. The general exception
        /// code returns the default message, and the column-config-changed code returns its own
        /// title and body. Both checks run before the loop, so either code overrides every other
        /// code in the list.
        /// </summary>
        public ValidationErrorModel GetSpecsAndSelectionSaveErrorMessage(List<int> errorCodes)
        {
            var validationResult = GetDefaultErrorMessage();
            string body = TranslateExtension.GetValue("SaveRequiresFollowing", false, false);

            if (errorCodes.Contains(Constants.PresentationConstants.ErrorCodes.GeneralExceptionErrorCode)) return validationResult;
            if (errorCodes.Contains(Constants.PresentationConstants.ErrorCodes.EstimatingColumnConfigChangedWhileEditingEstimate))
            {
                validationResult.Title = TranslateExtension.GetValue("MarkupConfigHasChanged", false, false);
                validationResult.Content = TranslateExtension.GetValue(string.Format("{0}{1}", "ErrorCodeSpecsAndSels", Constants.PresentationConstants.ErrorCodes.EstimatingColumnConfigChangedWhileEditingEstimate), false, false);
                return validationResult;
            }
            foreach (var errorCode in errorCodes)
            {
                string messageBody = TranslateExtension.GetValue(string.Format("{0}{1}", "ErrorCodeSpecsAndSels", errorCode), false, false);
                body = GetFormattedValidationBodyMessage(body, messageBody);
            }

            validationResult.Content = body;
            return validationResult;
        }

        /// <summary>
        /// Content starts as the default body but is always replaced at the end by the prefix plus
        /// one bullet line per extension. An empty list leaves Content equal to the prefix alone.
        /// </summary>
        public ValidationErrorModel GetMediaValidationErrorMessage(List<string> fileExtensions, string messageBodyPrefix)
        {
            var validationResult = new ValidationErrorModel()
            {
                Content = TranslateExtension.GetValue("Default_Error_Body", false, false),
                Title = TranslateExtension.GetValue("Oops_Error_Title", false, false)
            };

            foreach (var extension in fileExtensions)
            {
                switch (Device.RuntimePlatform)
                {
                    case Device.Android:
                        messageBodyPrefix = messageBodyPrefix + " \n● " + extension;
                        break;
                    default:
                        messageBodyPrefix = messageBodyPrefix + " \n• " + extension;
                        break;
                }
            }

            validationResult.Content = messageBodyPrefix;
            return validationResult;
        }

        /// <summary>
        /// Works like the media message: the extra-charge default body is always replaced by the
        /// prefix followed by one bullet line per error string.
        /// </summary>
        public ValidationErrorModel GetExtraChargeValidationErrorMessage(List<string> listOfErrors, string messageBodyPrefix)
        {
            var validationResult = new ValidationErrorModel()
            {
                Content = TranslateExtension.GetValue("Error_ExtraCharge_Body", false, false),
                Title = TranslateExtension.GetValue("Oops_Error_Title", false, false)
            };

            foreach (var error in listOfErrors)
            {
                switch (Device.RuntimePlatform)
                {
                    case Device.Android:
                        messageBodyPrefix = messageBodyPrefix + " \n● " + error;
                        break;
                    default:
                        messageBodyPrefix = messageBodyPrefix + " \n• " + error;
                        break;
                }
            }

            validationResult.Content = messageBodyPrefix;
            return validationResult;
        }

        public ValidationErrorModel GetChangeOrderValidationErrorModel(List<int> errorCodes, string customChangeOrderPluralName, bool shouldReleaseChangeOrder)
        {
            string body = string.Empty;
            // The heading names the custom plural for change orders, choosing the release text or
            // the draft-save text by shouldReleaseChangeOrder. Each code then adds one
            // ErrorCodeChangeOrder line under it, and the default title stays.
            if (shouldReleaseChangeOrder)
            {
                body = string.Format(TranslateExtension.GetValue("Release_ChangeOrder_ValidationBody", false, false), customChangeOrderPluralName);
            }
            else
            {
                body = string.Format(TranslateExtension.GetValue("Save_ChangeOrderDraft_ValidationBody", false, false), customChangeOrderPluralName);
            }

            var validationModel = GetDefaultErrorMessage();
            foreach (var errorCode in errorCodes)
            {
                string errorBody = TranslateExtension.GetValue(string.Format("{0}{1}", "ErrorCodeChangeOrder", errorCode), false, false);
                body = GetFormattedValidationBodyMessage(body, errorBody);
            }
            validationModel.Content = body;
            return validationModel;
        }

        /// <summary>
        /// Appends one line: a tab and a filled circle on Android, a bullet without a tab
        /// elsewhere. On iOS, prefix "Fix:" with message "Name required" becomes "Fix:" followed by
        /// a space, a newline, a bullet, a space and "Name required".
        /// </summary>
        private string GetFormattedValidationBodyMessage(string messageBodyPrefix, string contentToAdd)
        {
            messageBodyPrefix = Device.RuntimePlatform == Device.Android ? messageBodyPrefix + " \n\t● " + contentToAdd : messageBodyPrefix + " \n• " + contentToAdd;

            return messageBodyPrefix;
        }
    }
}
