/*
 * Roles as bit flags, each a distinct power of two, so roles combine: Customer | ContentApprover
 * is 32 | 64 = 96. Display attributes give each role a readable name.
 */
using SymeFen.Core;

namespace PrineZa.Core.Models
{
    [System.Flags]
    public enum Role
    {
        [Display(Name = "Security Administrator")]
        SecurityAdministrator = 1,
        [Display(Name = "Site Administrator")]
        SiteAdministrator = 2,
        [Display(Name = "Consultant View-Only")]
        ConsultantViewOnly = 4,
        [Display(Name = "Consultant Regular")]
        ConsultantRegular = 8,
        [Display(Name = "Consultant Manager")]
        ConsultantManager = 16,
        [Display(Name = "Customer")]
        Customer = 32,
        [Display(Name = "Content Approver")]
        ContentApprover = 64
    }
}
