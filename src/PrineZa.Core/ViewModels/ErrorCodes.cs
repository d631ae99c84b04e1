/*
 * Numbers the messages of several screens' resource tables. Values repeat across enums because
 * each screen has its own table, so a number means nothing without its enum.
 */
namespace PrineZa.Core.ViewModels
{
    // Ids of the messages in the view models' resource tables; 100 and up are in the common table.

    public enum ErrorMessageType
    {
        deleteTaskConfirm = 1,
        errorDeletingTask = 2,
        updateTaskError = 3
    }

    public enum BudgetError
    {
        ValidationError = 1,
        ApiCallError = 2,
        DeleteConfirm = 3,
        DeleteError = 4,
        MustBeNumeric = 5,
        /// <summary>
        /// Shares the value 100 with BankDetailError.GoBackConfirm and
        /// ErrorCode.Common_DiscardChanges, since all three fall in the common range.
        /// </summary>
        GoBackConfirm = 100
    }

    public enum BankDetailError
    {
        ValidationError = 1,
        DeleteConfirm = 2,
        GoBackConfirm = 100
    }

    public enum PersonalBudgetError
    {
        ApiCallError = 1,
        NegativeValue = 2,
        ManualEntryMustBeNumeric = 3
    }

    /// <summary>
    /// The prefixes group the ids by screen; the MyServiceItem ids run from 1 to 12 without gaps.
    /// </summary>
    public enum ErrorCode
    {
        MyServiceItem_Delete = 1,
        MyServiceItem_DeleteError = 2,
        MyServiceItem_UpdatePriceError = 3,
        MyServiceItem_Update = 4,
        MyServiceItem_Validation = 5,
        MyServiceItem_LoadAvailableSuppliersError = 6,
        MyServiceItem_CannotRateSupplier = 7,
        MyServiceItem_ConfirmChangeSupplier = 8,
        MyServiceItem_ChangeSupplier = 9,
        MyServiceItem_AssignSupplier = 10,
        MyServiceItem_ContactSupplierError = 11,
        MyServiceItem_ContactSupplierSuccess = 12,
        Common_DiscardChanges = 100
    }
}
