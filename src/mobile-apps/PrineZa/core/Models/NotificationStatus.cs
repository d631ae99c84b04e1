namespace PrineZa.Core.Models
{
    /// <summary>
    /// Whether the given notification has been read by the user or not.
    /// </summary>
    public enum NotificationStatus
    {
        New, Read
    }
}
