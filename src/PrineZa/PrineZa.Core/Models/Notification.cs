/*
 * Describes one message for a user, with creation and read times, a status, and a title, summary
 * and optional link whose lengths are capped by attributes.
 */
using SymeFen.Core;
using System;

namespace PrineZa.Core.Models
{
    public class Notification
    {
        public int NotificationId { get; set; }

        public int UserId { get; set; }

        [Display(Name = "Created")]
        public DateTimeOffset CreateDate { get; set; }

        /// <summary>
        /// Nullable, so a notification can exist with no read time.
        /// </summary>
        [Display(Name = "Read")]
        public DateTimeOffset? ReadDate { get; set; }

        [Display(Name = "Status")]
        public NotificationStatus Status { get; set; }

        [Required]
        [Display(Name = "Title")]
        [StringLength(50)]
        public string Title { get; set; }

        [Required]
        [Display(Name = "Summary")]
        [StringLength(2000)]
        public string Summary { get; set; }

        [Display(Name = "Related Item")]
        [StringLength(200)]
        public string RelatedItemURL { get; set; }
    }
}
