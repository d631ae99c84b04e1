/*
 * Represents a region identified by RegionId: equality through either Equals overload and the hash
 * code depend on the id alone, so two regions with the same id but different names are equal, and
 * ToString returns the name.
 */
using System;

namespace PrineZa.Core.Models
{
    public class Region : IEquatable<Region>
    {
        public int RegionId { get; set; }
        public string RegionName { get; set; }

        public override string ToString()
        {
            return RegionName;
        }

        public override bool Equals(object obj)
        {
            Region p = obj as Region;
            if (p == null)
                return false;

            return p.RegionId == RegionId;
        }

        public override int GetHashCode()
        {
            return RegionId.GetHashCode();
        }

        public bool Equals(Region other)
        {
            if (other == null)
                return false;

            return RegionId == other.RegionId;
        }
    }
}
