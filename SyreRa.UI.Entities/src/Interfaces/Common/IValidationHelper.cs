/*
 * Turns numeric error codes, exceptions and lists of invalid items into error text for the user.
 * It returns either a plain string or a ValidationErrorModel, with separate methods for the time
 * clock, specs and selections, scheduling, purchase orders, media, extra charges and change
 * orders.
 */
using SyreRa.UI.Entities.DisplayModels.Defaults;
using System;
using System.Collections.Generic;

namespace SyreRa.UI.Entities.Interfaces.Common
{
    public interface IValidationHelper
    {
        string GetTimeClockErroMessages(List<int> errorCodes);
        string GetSpecsAndSelectionsErrorMessages(List<int> errorCodes);
        ValidationErrorModel GetSchedulingErrorMessage(int errorCode);
        ValidationErrorModel GetPurchaseOrderErrorMessage(int errorCode);
        /// <summary>
        /// This overload also takes a prefix for the message body along with the list of codes; the
        /// single-code overload above takes no prefix.
        /// </summary>
        ValidationErrorModel GetPurchaseOrderErrorMessage(List<int> errorCodes, string messageBodyPrefix);
        ValidationErrorModel GetSpecsAndSelectionCostLineErrorMessage(List<int> errorCodes, string messageBodyPrefix, List<string> invalidMarkupMarginTaxNames);
        ValidationErrorModel GetExceptionErrorMessage(Exception e);
        ValidationErrorModel GetMediaValidationErrorMessage(List<string> fileExtensions, string messageBodyPrefix);
        /// <summary>
        /// Takes no input, so it can serve as a fallback when no code or exception is available.
        /// </summary>
        ValidationErrorModel GetDefaultErrorMessage();
        ValidationErrorModel GetSpecsAndSelectionSaveErrorMessage(List<int> errorCodes);
        ValidationErrorModel GetExtraChargeValidationErrorMessage(List<string> listOfErrors, string messageBodyPrefix);
        ValidationErrorModel GetChangeOrderValidationErrorModel(List<int> errorCodes, string customChangeOrderPluralName, bool shouldReleaseChangeOrder);
    }
}
