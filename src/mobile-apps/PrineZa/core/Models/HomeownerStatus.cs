/*
 * Whether a person owns a home, rents, or neither.
 */
namespace PrineZa.Core.Models
{
    public enum HomeownerStatus
    {
        Homeowner, Renter, Other
    }
}
