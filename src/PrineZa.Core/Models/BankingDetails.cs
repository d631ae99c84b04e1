/*
 * Holds one bank account that a lump sum payment is sent to, with validation attributes on the
 * fields a user enters and masked views of the account number. Setting AccountNumber also
 * refreshes AccountNumberLastFour, while AccoutNumberFormatted builds its masked text from the
 * full number. CreateNew hands out decreasing negative ids so unsaved records stay distinct, and
 * IsNew treats any negative id as unsaved.
 */
using Newtonsoft.Json;
using SymeFen;
using SymeFen.Core;
using System;

namespace PrineZa.Core.Models
{
    public class BankingDetails
    {
        /// <summary>
        /// Static and mutable, so every instance shares it: CreateNew reads it and then decrements
        /// it, so the first call yields -1, the next -2, and so on for the life of the process.
        /// </summary>
        public static int NEW_BANK_DETAILS_ID = -1;

        public int BankingDetailsId { get; set; }
        public bool IsPrimary { get; set; }
        /// <summary>
        /// Has a public setter, so it can be filled directly; a later assignment of a non-empty
        /// AccountNumber overwrites it.
        /// </summary>
        public string AccountNumberLastFour { get; set; }

        string _AccountNumber;
        [Required(ErrorMessage = "Please provide Account Number for the bank account to which you would like your lump sum payment sent.")]
        [StringLength(MinLength = 4, MaxLength = 17, ErrorMessage = "Please enter a valid Account Number between 4 and 17 characters")]
        [Display(Name = "Account Number")]
        public string AccountNumber
        {
            get => _AccountNumber;
            // A null or empty value leaves AccountNumberLastFour unchanged; otherwise "123456789"
            // gives "6789", while "12" (length 4 or less) is kept whole.
            set {
                _AccountNumber = value;
                if (!string.IsNullOrEmpty(value))
                {
                    AccountNumberLastFour = 4 >= value.Length ? value : value.Substring(value.Length - 4);
                }
            }
        }

        [Required(ErrorMessage = "Please provide the name which is on the account for the bank account to which you would like your lump sum payment sent.")]
        [Display(Name = "Account Holder Name")]
        public string AccountHolderName { get; set; }

        [Required]
        [Display(Name = "Account Type")]
        public AccountType AccountType { get; set; }

        [Required]
        [Display(Name = "Account Owner")]
        public AccountOwner AccountOwner { get; set; }

        [Required(ErrorMessage = "Please provide the name of the bank to which your payment will be sent.")]
        [Display(Name = "Bank Name")]
        public string BankName { get; set; }

        [Required]
        [RequiredBankAddress]
        [Display(Name = "Bank Address")]
        public Address BankAddress { get; set; }

        [Required(ErrorMessage = "Please provide your Routing/Transit #. \r\n\r\nThis is the nine-digit number that identifies the banking institution to which your payment will be routed.  It is typically the first nine digits at the bottom-left of your check and has a \"|:\" at each end.  It should not begin with a 4, 5, 8, or 9.")]
        [StringLength(MinLength = 9, MaxLength = 9, ErrorMessage = "Please provide your Routing/Transit # which should be 9 digits in length.\r\n\r\nThis is the nine-digit number that identifies the banking institution to which your payment will be routed.  It is typically the first nine digits at the bottom-left of your check and has a \"|:\" at each end.  It should not begin with a 4, 5, 8, or 9.")]
        [Display(Name = "Routing/Transit #")]
        public string RoutingNumber { get; set; }

        [JsonIgnore]
        public string AccoutNumberFormatted
        {
            // Masks from the full number, not from AccountNumberLastFour: "123456789" gives "****
            // 6789", "12" gives "**** 12" because Math.Max clamps the start at 0, an empty string
            // gives "**** ", and only null gives an empty string.
            get { return AccountNumber == null ? string.Empty : string.Format("**** {0}", AccountNumber.Substring(Math.Max(0, AccountNumber.Length - 4))); }
        }

        public void Merge(BankingDetails item)
        {
            this.CopyProperties(item);
        }

        public BankingDetails Clone() { return this.CloneObject<BankingDetails>(); }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            // Reference comparison, since this type declares no == operator; the same instance
            // counts as equal without the property walk.
            if (this == obj)
                return true;

            BankingDetails p = obj as BankingDetails;
            if (p == null)
                return false;

            // The field-by-field comparison is left to the ArePublicPropertiesEqueal extension.
            return p.ArePublicPropertiesEqueal(this);
        }

        /// <summary>
        /// Hashes on the id alone, so the id must not change while the object is a key in a
        /// hash-based collection.
        /// </summary>
        public override int GetHashCode() { return BankingDetailsId.GetHashCode(); }

        [JsonIgnore]
        public bool IsNew { get { return BankingDetailsId < 0; } }

        public static BankingDetails CreateNew()
        {
            // BankAddress starts as an empty Address, not null.
            return new BankingDetails() { BankingDetailsId = NEW_BANK_DETAILS_ID--, BankAddress = new Address() };
        }
    }
}
