/*
 * Extends the shared ticket with a support category and overrides Comment to mark it required,
 * keeping the base's 12000-character limit.
 */
using SymeFen.Core;

namespace PrineZa.Core.Models
{
    public class SupportTicket : Ticket
    {
        [Display(Name = "Category")]
        public int SupportTicketCategoryId { get; set; }

        [Display(Name = "Category")]
        public string CategoryName { get; set; }

        [Required]
        [Display(Name = "Summary")]
        [StringLength(MaxLength = 12000)]
        public override string Comment { get; set; }
    }
}
