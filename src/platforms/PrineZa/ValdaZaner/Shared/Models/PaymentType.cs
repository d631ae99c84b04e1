/*
 * How a payment is made: direct deposit or check.
 */
namespace PrineZa.Core.Models
{
    public enum PaymentType
    {
        DirectDeposit, Check
    }
}
