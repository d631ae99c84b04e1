/*
 * Plain data models for policy documents and for one user's acceptance of a policy, with
 * Newtonsoft.Json attributes controlling serialization. Policy keeps its content as raw bytes.
 * UserPolicyAcceptance carries the content as text and HTML together with the acceptance state.
 */
using System;
using Newtonsoft.Json;

namespace PrineZa.Core.Models
{
    public class Policy
    {
        public int PolicyId { get; set; }
        public int ContentId { get; set; }
        public int VersionId { get; set; }
        public PolicyType Type { get; set; }
        public ClientAppType ApplicableFor { get; set; }
        public PublishingStatus PublishingStatus { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Raw bytes here, whereas UserPolicyAcceptance holds the same kind of content as strings.
        /// </summary>
        public byte[] ContentData { get; set; }

        //System
        public int CreatedById { get; set; }
        public DateTimeOffset Created { get; set; }
        public int ModifiedById { get; set; }
        public DateTimeOffset Modified { get; set; }
    }

    public class UserPolicyAcceptance
    {
        public UserPolicyAcceptance()
        {
            // ApplicableFor is marked JsonIgnore, so a deserialized acceptance keeps this Mobile
            // default rather than a value from the payload.
            ApplicableFor = ClientAppType.Mobile;
        }

        public int UserId { get; set; }
        public int PolicyId { get; set; }
        public int ContentId { get; set; }
        public int ContentVersionId { get; set; }
        public string PolicyTitle { get; set; }
        public DateTimeOffset PolicyModified { get; set; }
        public PolicyType PolicyType { get; set; }
        public string ContentData { get; set; }
        public string HtmlContent { get; set; }
        /// <summary>
        /// Nullable so that an acceptance without a date can be represented.
        /// </summary>
        public DateTimeOffset? DateAccepted { get; set; }
        public bool Accepted { get; set; }
        public User User { get; set; }

        [JsonIgnore]
        public ClientAppType ApplicableFor { get; set; }
    }
}
