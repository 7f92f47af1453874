/*
 * Picks base URLs for the current environment by switching on Constants.Entorno. ObtenerApiUrl
 * returns the API root and GetHostURL the upload host root. Both fall back to production for any
 * value outside the three named cases.
 */
using RalsaRex.Enums;

namespace RalsaRex.Utils
{
    public class ApiUtils
    {
        public static string ObtenerApiUrl()
        {
            switch (Constants.Entorno)
            {
                case Plataforma.Produccion:
                    return Constants.API_URL_PROD;
                case Plataforma.Desarrollo:
                    return Constants.API_URL_DEV;
                case Plataforma.Local:
                    return Constants.API_URL_LOCAL;
                // Catches values outside the three named cases, such as an integer cast to
                // Plataforma, and treats them as production.
                default:
                    return Constants.API_URL_PROD;
            }
        }

        public static string GetHostURL()
        {
            switch (Constants.Entorno)
            {
                case Plataforma.Produccion:
                    return Constants.HOST_URL_PROD;
                case Plataforma.Desarrollo:
                    return Constants.HOST_URL_DEV;
                case Plataforma.Local:
                    return Constants.HOST_URL_LOCAL;
                // Same production fallback as ObtenerApiUrl, so the two methods stay consistent.
                default:
                    return Constants.HOST_URL_PROD;
            }
        }
    }
}
