/*
 * Holds one place near a coordinate, with its contact, rating and opening details kept as text.
 */
using SymeFen.Core;

namespace PrineZa.Core.Models
{
    public class ExploreLocationItem
    {
        public Coordinate Location { get; set; }

        public string Id { get; set; }
        public string PlaceId { get; set; }
        public string Name { get; set; }
        public string Rating { get; set; }
        public string Address { get; set; }
        public string ImageUrl { get; set; }
        public string Phone { get; set; }
        public string HoursText { get; set; }
        public bool OpenNow { get; set; }
        public string Website { get; set; }

        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Counts details as loaded only when Phone is non-empty, so a place with no phone number
        /// always reads as not loaded.
        /// </summary>
        public bool AreDetailsLoaded => !string.IsNullOrEmpty(Phone);
    }
}
