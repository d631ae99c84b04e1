/*
 * Defines the fields that every ticket kind shares: workflow type, assignee, requestor, status,
 * timestamps, history, comments and a summary, plus flags for what the current user may do. Ids
 * and names are stored side by side for the assignee, requestor and updater, and Status sits
 * beside StatusString. Nothing here keeps each pair in step, so code that changes one must also
 * set the other. Because the class is abstract, it is used through subclasses such as
 * SupportTicket, which overrides Comment.
 */
using SymeFen.Core;
using System;
using System.Collections.Generic;

namespace PrineZa.Core.Models
{
    public abstract class Ticket
    {
        public int TicketId { get; set; }

        [Display(Name = "Ticket Type")]
        public TicketWorkflowType WorkflowType { get; set; }

        [Display(Name = "Assigned To")]
        public int? AssignedToId { get; set; }

        [Display(Name = "Assigned To")]
        public string AssignedToName { get; set; }

        [Display(Name = "Requestor")]
        public int RequestorId { get; set; }

        [Display(Name = "Requestor")]
        public string RequestorName { get; set; }

        [Display(Name = "Status")]
        public TicketStatus Status { get; set; }

        [Display(Name = "Status")]
        public string StatusString { get; set; }

        [Display(Name = "Created")]
        public DateTimeOffset CreateDate { get; set; }

        [Display(Name = "Updated")]
        public DateTimeOffset UpdateDate { get; set; }

        [Display(Name = "Updated By")]
        public int? UpdatedById { get; set; }

        [Display(Name = "Updated By")]
        public string UpdatedByName { get; set; }

        [Display(Name = "History")]
        public IList<TicketHistory> History { get; set; }

        [Display(Name = "Comments")]
        public IList<TicketComment> Comments { get; set; }

        [Display(Name = "Summary")]
        [StringLength(MaxLength = 12000)]
        public virtual string Comment { get; set; }

        [Display(Name = "SE #")]
        public string RequestorSEFileNumber { get; set; }

        [Display(Name = "Client Name")]
        [StringLength(MaxLength = 500)]
        public string RequestorClientName { get; set; }

        /// <summary>
        /// The allowed statuses and permission flags are plain settable values; this type does not
        /// compute them from Status.
        /// </summary>
        public TicketStatus[] AllowedStatuses { get; set; }
        public bool IsAssignAllowed { get; set; }
        public bool IsEditingAllowed { get; set; }
        public bool CurrentUserIsReviewer { get; set; }
    }
}
