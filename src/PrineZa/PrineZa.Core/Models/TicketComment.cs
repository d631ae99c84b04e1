/*
 * Records one comment on a ticket, linked by TicketId, with an optional author id and name, a
 * date, and text capped at 1024 characters.
 */
using SymeFen.Core;
using System;

namespace PrineZa.Core.Models
{
    public class TicketComment
    {
        public int TicketCommentId { get; set; }

        public int TicketId { get; set; }

        public int? UserId { get; set; }

        public string UserName { get; set; }

        [Display(Name = "Comment")]
        [Required]
        [StringLength(MaxLength = 1024)]
        public string Comment { get; set; }

        public DateTimeOffset Date { get; set; }
    }
}
