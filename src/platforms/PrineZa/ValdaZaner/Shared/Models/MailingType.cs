/*
 * Mailing address choice: same as origination, same as destination, or other.
 */
namespace PrineZa.Core.Models
{
    public enum MailingType
    {
        Other, SameAsOrigination, SameAsDestination
    }
}
