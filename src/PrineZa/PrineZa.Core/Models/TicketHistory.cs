/*
 * Records one change to a ticket as before and after pairs for status, assignee and category, each
 * kept as an id or enum beside its display name, along with who made the change and when. All the
 * before and after values are nullable, so an entry can carry only the pairs its change touched.
 * Comments and NotificationToCustomer are each capped at 1024 characters.
 */
using SymeFen.Core;
using System;

namespace PrineZa.Core.Models
{
    public class TicketHistory
    {
        public int TicketHistoryId { get; set; }

        public int TicketId { get; set; }

        public TicketHistoryType HistoryType { get; set; }


        [Display(Name = "Previous Status")]
        public TicketStatus? PreviousStatus { get; set; }

        [Display(Name = "Status")]
        public TicketStatus? Status { get; set; }

        [Display(Name = "Previous Status")]
        public string PreviousStatusString { get; set; }

        [Display(Name = "Status")]
        public string StatusString { get; set; }

        public int? PreviousAssigneeId { get; set; }

        public string PreviousAssigneeName { get; set; }

        public int? AssigneeId { get; set; }

        public string AssigneeName { get; set; }

        public int? PreviousSupportTicketCategoryId { get; set; }

        public string PreviousCategoryName { get; set; }

        public int? SupportTicketCategoryId { get; set; }

        public string CategoryName { get; set; }

        [Display(Name = "Updated")]
        public DateTimeOffset UpdateDate { get; set; }

        [Display(Name = "Updated By")]
        public int? UpdatedById { get; set; }

        [Display(Name = "Updated By")]
        public string UpdatedByName { get; set; }

        [Display(Name = "Comments")]
        [StringLength(MaxLength = 1024)]
        public string Comments { get; set; }

        /// <summary>
        /// Date and time are separate fields, and the time is kept as a string rather than as part
        /// of a DateTimeOffset.
        /// </summary>
        [Display(Name = "Scheduled Production Date")]
        public DateTimeOffset? ScheduledProductionDate { get; set; }

        [Display(Name = "Scheduled Production Time")]
        public string ScheduledProductionTime { get; set; }

        /// <summary>
        /// Nullable, so an entry can leave this choice unset as well as true or false.
        /// </summary>
        public bool? PublishImmediately { get; set; }

        [Display(Name = "Notification to Customer")]
        [StringLength(MaxLength = 1024)]
        public string NotificationToCustomer { get; set; }
    }
}
