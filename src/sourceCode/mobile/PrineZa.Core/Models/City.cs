/*
 * Represents a city identified by CityId: both Equals overloads and GetHashCode use the id alone,
 * so two instances with different names but the same id are equal, and ToString returns the name.
 */
using System;

namespace PrineZa.Core.Models
{
    public class City : IEquatable<City>
    {
        public int CityId { get; set; }
        public string CityName { get; set; }

        public override string ToString()
        {
            return CityName;
        }

        public override bool Equals(object obj)
        {
            City p = obj as City;
            if (p == null)
                return false;

            return p.CityId == CityId;
        }

        public override int GetHashCode()
        {
            return CityId.GetHashCode();
        }

        public bool Equals(City other)
        {
            if (other == null)
                return false;

            return CityId == other.CityId;
        }
    }
}
