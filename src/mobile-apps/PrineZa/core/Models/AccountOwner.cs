/*
 * Whether an account is owned personally or by a business.
 */
namespace PrineZa.Core.Models
{
    public enum AccountOwner
    {
        Personal, Business
    }
}
