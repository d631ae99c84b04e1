/*
 * Holds a postal address whose country, region and city are objects. The JsonIgnore shortcuts read
 * their ids and names for display and are never serialized. A missing part gives an id of 0 or a
 * null name.
 */
using Newtonsoft.Json;

namespace PrineZa.Core.Models
{
    public class Address
    {
        public string StreetAddress { get; set; }
        public string PostalCode { get; set; }
        public Country Country { get; set; }
        public Region Region { get; set; }
        public City City { get; set; }

        /// <summary>
        /// The region's two-letter code, filled by the server
        /// </summary>
        public string RegionShortForm { get; set; }

        [JsonIgnore]
        public int CountryId => Country?.CountryId ?? 0;

        [JsonIgnore]
        public int RegionId => Region?.RegionId ?? 0;

        [JsonIgnore]
        public string CountryName => Country?.CountryName;

        [JsonIgnore]
        public string RegionName => Region?.RegionName;

        [JsonIgnore]
        public string CityName => City?.CityName;
    }
}
