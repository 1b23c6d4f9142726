// Stand-in for Garvavo's map point type, which no registry serves: a latitude and a longitude in range.
using System;

namespace Garvavo.Model.Mapa
{
    public class PontoMapa
    {
        public PontoMapa()
        {
        }

        public PontoMapa(double latitude, double longitude)
        {
            if (!(latitude >= -90 && latitude <= 90))
            {
                throw new ArgumentOutOfRangeException("latitude", latitude, "A latitude deve estar entre -90 e 90.");
            }
            if (!(longitude >= -180 && longitude <= 180))
            {
                throw new ArgumentOutOfRangeException("longitude", longitude, "A longitude deve estar entre -180 e 180.");
            }
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; private set; }

        public double Longitude { get; private set; }
    }
}
