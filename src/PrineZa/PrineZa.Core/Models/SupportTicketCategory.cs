/*
 * Names a support ticket category, with an optional default assignee id that is null when no
 * default is set.
 */
using SymeFen.Core;

namespace PrineZa.Core.Models
{
    public class SupportTicketCategory
    {
        public int SupportTicketCategoryId { get; set; }

        [Required]
        [StringLength(MaxLength = 100)]
        public string Name { get; set; }

        public int? DefaultAssigneeId { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
