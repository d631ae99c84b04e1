/*
 * User model whose properties carry SymeFen attributes with display names and length limits, for
 * example 50 for the first name and 100 for the login.
 */
using Newtonsoft.Json;
using SymeFen;
using SymeFen.Core;

namespace PrineZa.Core.Models
{
    public class User
    {
        public int UserId { get; set; }

        [Required]
        [StringLength(MaxLength = 50)]
        [Display(Name = "First Name")]
        public string FirstName { get; set; }

        [Display(Name = "Last Name")]
        [StringLength(MaxLength = 50)]
        public string LastName { get; set; }

        /// <summary>
        /// Unlike Login, this property has no attributes.
        /// </summary>
        public string UserName { get; set; }

        [Display(Name = "Login Name")]
        [StringLength(MaxLength = 100)]
        public string Login { get; set; }

        [Display(Name = "E-mail Address")]
        [StringLength(MaxLength = 100)]
        public string Email { get; set; }

        public Role Role { get; set; }
    }
}
