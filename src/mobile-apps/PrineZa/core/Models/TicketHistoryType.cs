namespace PrineZa.Core.Models
{
    /// <summary>
    /// Creates a history when either: status, assigned to, or category have been updated.
    /// This will refer to the type of history to created.
    /// </summary>
    public enum TicketHistoryType
    {
        TicketStatusHistory, TicketAssignedToHistory, TicketCategoryHistory
    }
}
