/*
 * Tax filing statuses; declaration order gives them the values 0 to 5.
 */
namespace PrineZa.Core.Models
{
    public enum TaxFilingStatus
    {
        HeadOfHousehold, FilingJointly, Single, QualifyingWidow, Married, FilingSeparately
    }
}
