/*
 * Latitude/longitude pair plus accuracy; either constructor leaves Accuracy at zero, and the empty
 * one leaves all three at zero.
 */
namespace SyreRa.Core.Entities.Responses
{
    public class Position
    {
        public Position()
        {
        }

        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double Accuracy { get; set; }
    }
}
