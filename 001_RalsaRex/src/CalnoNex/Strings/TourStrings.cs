/*
 * Spanish title and description texts for a six-page introduction tour, selected by page number.
 * Both methods use the same numbering, so each page's title and text line up. The caller's loop
 * must run from 1 to 6, not from 0.
 */
namespace CalnoNex.Strings
{
    public static class TourStrings
    {
        public static string GetTitleTour(int pos)
        {
            // Pages are numbered 1 to 6, unlike the balance tour, which starts at 0. Zero,
            // negative numbers and anything above 6 return an empty string.
            switch (pos)
            {
                case 1:
                    return "Juega en una Administración Oficial";
                case 2:
                    return "Comprueba tus premios";
                case 3:
                    return "Comparte tus jugadas con colegas";
                case 4:
                    return "Juega cada semana sin mover un dedo";
                case 5:
                    return "Los productos de siempre y algunos nuevos";
                case 6:
                    return "La seguridad es lo primero";
                default:
                    return "";
            }
        }

        public static string GetDescriptionTour(int pos)
        {
            // Must keep the same cases as GetTitleTour so that each page's description matches its
            // title.
            switch (pos)
            {
                case 1:
                    return "Porque no hay nada más seguro que jugar en una Administración Oficial con 103 años de historia, que no de antigüedad";
                case 2:
                    return "Utiliza nuestro escáner para comprobar los nuevos boletos";
                case 3:
                    return "¡Deja de firmar los boletos por detrás con tus colegas que estamos en el siglo XXI! Ahora puedas hacerlo desde nuestra APP";
                case 4:
                    return "Dedica tu tiempo a lo importante. Nosotros hacemos tus jugadas todas las semanas por ti";
                case 5:
                    return "Si quieres, puedes jugar como toda la vida. Y si lo que mola son las múltiples, reducidas y peñas, estás en el sitio adecuado";
                case 6:
                    return "Tanto que nunca tenemos acceso a los datos de la tarjeta. Solo tú y tu banco";
                default:
                    return "";
            }
        }
    }
}
