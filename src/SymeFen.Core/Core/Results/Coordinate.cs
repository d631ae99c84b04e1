/*
 * A latitude and longitude pair, stored as doubles.
 */
namespace SymeFen.Core
{
    public class Coordinate
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
