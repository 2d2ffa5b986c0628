/*
 * Holds a coordinate pair; ToString writes longitude before latitude, comma-separated and wrapped
 * in double quotes.
 */
namespace CalveLix.Shared.Models
{
    public class GeoLocation
    {

        public double Longitude { get; set; }

        public double Latitude { get; set; }

        public override string ToString()
        {
            return string.Format("\"{0},{1}\"", Longitude, Latitude);
        }
    }
}
