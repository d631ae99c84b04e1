/*
 * Models the customer's profile as it is exchanged with the server: personal and contact fields,
 * bank accounts, and the current move with its lump-sum details and addresses. Properties marked
 * JsonIgnore are derived or screen-only values, so Newtonsoft.Json neither writes them into a
 * request nor reads them from a response.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PrineZa.Core.Models
{
    public class CustomerProfile
    {
        public int UserId { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string ClientName { get; set; }
        public string Ssn { get; set; }
        public string Email { get; set; }
        public string PrimaryPhoneNumber { get; set; }
        public string SecondaryPhoneNumber { get; set; }
        public PhoneType PrimaryPhoneType { get; set; }
        public PhoneType? SecondaryPhoneType { get; set; }
        public List<BankingDetails> BankingDetails { get; set; }
        public Move CurrentMove { get; set; }

        /// <summary>
        /// Gives the last four characters, e.g. "123456789" becomes "6789"; a null or empty value,
        /// or one of four or fewer characters, comes back unchanged.
        /// </summary>
        [JsonIgnore]
        public string SsnLastFour => string.IsNullOrEmpty(Ssn) || Ssn.Length <= 4 ? Ssn : Ssn.Substring(Ssn.Length - 4);

        /// <summary>
        /// The SSN typed again to verify it, when <see cref="ShouldValidateSsn"/>
        /// </summary>
        [JsonIgnore]
        public string ValidateSsn { get; set; }

        /// <summary>
        /// When true, the save command rejects the profile unless ValidateSsn equals Ssn; because
        /// it is never deserialized, it stays false on a profile read from the server until the
        /// client sets it.
        /// </summary>
        [JsonIgnore]
        public bool ShouldValidateSsn { get; set; }
    }

    public class Move
    {
        public int MoveId { get; set; }
        public DateTime? MoveDate { get; set; }
        public DateTime? EffectiveStartDate { get; set; }
        public LumpSumInformation LumpSumInformation { get; set; }

        /// <summary>
        /// A missing move date reads as DateTime.MinValue, so this never returns null.
        /// </summary>
        [JsonIgnore]
        public DateTime MoveDateValue => MoveDate ?? DateTime.MinValue;
    }

    public class LumpSumInformation
    {
        public bool IsCalculated { get; set; }
        public TaxFilingStatus TaxFilingStatus { get; set; }
        public PartnerType AccompanyingPartner { get; set; }
        public HomeownerStatus Homeowner { get; set; }
        public Address WorkOriginationAddress { get; set; }
        public Address WorkDestinationAddress { get; set; }
        public Address HomeOriginationAddress { get; set; }
        public Address HomeDestinationAddress { get; set; }
        public Address MailingAddress { get; set; }
        public MailingType MailingType { get; set; }
        public decimal? CurrentAnnualSalary { get; set; }
        public decimal? NewAnnualSalary { get; set; }
        public string CurrentAnnualSalaryCurrency { get; set; }
        public string NewAnnualSalaryCurrency { get; set; }
        public int NumberOfDependantsAge12 { get; set; }
        public int NumberOfDependantsAge17 { get; set; }

        /// <summary>
        /// Formats with group separators and two decimals in the current culture, e.g. 85000 gives
        /// "85,000.00" under en-US; a null salary gives an empty string.
        /// </summary>
        [JsonIgnore]
        public string CurrentAnnualSalaryValue => CurrentAnnualSalary?.ToString("N2", CultureInfo.CurrentCulture) ?? "";

        [JsonIgnore]
        public string NewAnnualSalaryValue => NewAnnualSalary?.ToString("N2", CultureInfo.CurrentCulture) ?? "";
    }
}
