/*
 * Publishing states with fixed values, from Draft at 0 to Rejected at 10.
 */
namespace PrineZa.Core.Models
{
    public enum PublishingStatus
    {
        Draft,
        InReview = 5,
        Approved = 6,
        Published = 8,
        Rejected = 10
    }
}
