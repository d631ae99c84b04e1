/*
 * Describes a service chosen for a move, linking a supplier service, an optional supplier, an
 * optional budget and rating data. Read-only helpers turn nullable values into display or sentinel
 * forms: a placeholder name, -1 for a missing supplier id, and flags for whether a supplier is set
 * and whether the entry may be deleted. ValdaZa reads Budget and SupplierNameValue when it builds
 * its budget items and totals.
 */
using System;
using SymeFen;
using SymeFen.Core;
using Newtonsoft.Json;

namespace PrineZa.Core.Models
{
    public class MyService
    {
        public int MyServiceId { get; set; }
        public int MoveId { get; set; }

        public int SupplierServiceId { get; set; }
        public string SupplierServiceName { get; set; }
        public string SupplierServiceIcon { get; set; }
        public string SupplierServiceSummary { get; set; }

        /// <summary>
        /// Null means no supplier has been chosen yet; SupplierSet and SupplierIdValue derive from
        /// this.
        /// </summary>
        public int? SupplierId { get; set; }
        public string SupplierName { get; set; }

        /// <summary>
        /// May be null; ValdaZa skips services with no budget in its totals, its budget list and
        /// its colour assignment.
        /// </summary>
        public MyServiceBudget Budget { get; set; }

        public double? Rating { get; set; }

        public string RatingComment { get; set; }

        [StringLength(MaxLength = 250, ErrorMessage = "Maximum length for description is 250 characters")]
        public string Description { get; set; }

        [StringLength(MaxLength = 2000, ErrorMessage = "Maximum length for notes is 2000 characters")]
        public string Note { get; set; }

        public DateTimeOffset CreateDate { get; set; }

        public decimal Weight { get; set; }

        public bool SupplierContactRequested { get; set; }

        public bool IsRated { get; set; }

        public PublishingStatus? RatingPublishingStatus { get; set; }

        [JsonIgnore]
        public bool SupplierSet { get { return SupplierId != null; } }

        [JsonIgnore]
        public string SupplierNameValue
        {
            get
            {
                // A null or empty name falls back to the placeholder "Choose Supplier", so the
                // result is never empty.
                return !string.IsNullOrEmpty(SupplierName) ? SupplierName : "Choose Supplier";
            }
        }

        [JsonIgnore]
        public int SupplierIdValue
        {
            get
            {
                // -1 stands for no supplier: a null SupplierId gives -1, and a SupplierId of 7
                // gives 7.
                return SupplierId == null ? -1 : SupplierId.Value;
            }
        }

        [JsonIgnore]
        public bool CanDelete { get { return !SupplierContactRequested; } }

        public override string ToString()
        {
            return string.Format("SupplierServiceName: {0} SupplierName: {1}", SupplierServiceName, SupplierName);
        }

        public void Merge(MyService item)
        {
            this.CopyProperties(item);
        }

        public MyService Clone() { return this.CloneObject<MyService>(); }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (this == obj)
                return true;

            MyService p = obj as MyService;
            if (p == null)
                return false;

            return p.ArePublicPropertiesEqueal(this);
        }

        /// <summary>
        /// Hashes on MyServiceId only, while Equals compares public properties.
        /// </summary>
        public override int GetHashCode() { return MyServiceId.GetHashCode(); }
    }
}
