namespace PrineZa.Core.Models
{
    /// <summary>
    /// Determines the behavior of the ticket; what should populate the 
    /// screen, the categories, the statuses, the dynamic field, etc.
    /// </summary>
    public enum TicketWorkflowType
    {
        Default,
        Support,
        RealEstateLeads,
        CustomerProfile,
        ContentManagement,
        Rating
    }
}
