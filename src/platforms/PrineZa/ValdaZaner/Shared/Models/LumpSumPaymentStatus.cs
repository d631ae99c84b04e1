namespace PrineZa.Core.Models
{
    /// <summary>
    /// <value>Pending</value> = The Admin uploaded this lastest lump sum payment and it is not expired yet.
    /// <value>PaymentInProcess</value> = The Fiance confirmed the receipt of the check and commited the transaction.
    /// <value>Paid</value> = The admin or finalize process paid this lump sum payment to the client, the payment has been completed.
    /// </summary>
    public enum LumpSumPaymentStatus
    {
        Pending,
        PaymentInProcess,
        Paid
    }
}
