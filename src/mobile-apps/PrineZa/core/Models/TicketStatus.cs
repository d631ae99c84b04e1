namespace PrineZa.Core.Models
{
    /// <summary>
    /// These represent the state of a ticket, or where it is in the
    /// tickets life-cycle.
    /// </summary>
    public enum TicketStatus
    {
        None,
        Open,
        Pending ,
        InProgress,
        Closed,
        Rejected,
        Reviewed,
        Approved,
        Completed
    }
}
