/*
 * Represents a country identified by CountryId: both Equals overloads and GetHashCode look only at
 * the id, so instances whose names differ but whose ids match are equal, and ToString returns the
 * name.
 */
using System;

namespace PrineZa.Core.Models
{
    public class Country : IEquatable<Country>
    {
        public int CountryId { get; set; }
        public string CountryName { get; set; }

        public override string ToString()
        {
            return CountryName;
        }

        public override bool Equals(object obj)
        {
            Country p = obj as Country;
            if (p == null)
                return false;

            return p.CountryId == CountryId;
        }

        public override int GetHashCode()
        {
            return CountryId.GetHashCode();
        }

        public bool Equals(Country other)
        {
            if (other == null)
                return false;

            return CountryId == other.CountryId;
        }
    }
}
