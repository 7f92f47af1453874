/*
 * Spanish UI texts for the balance screen. It holds fixed validation messages, a pay-with-card
 * label built from the current client's stored card, and three lookups. Those lookups return the
 * title, description and button label of a three-step tour indexed from 0.
 */
using RalsaRex;

namespace CalnoNex.Strings
{
    public static class SaldoStrings
    {
        public static string IBAN_ERROR = "El IBAN es inválido. Comprueba que lo has escrito correctamente.";

        public static string DNI_ERROR = "Para cobrar premios es necesario el DNI.";

        public static string MIN_IMPORTE = "Para cobrar premios el importe mínimo es 5€.";

        /// <summary>
        /// Reads Constants.cliente on every access, so the label follows whichever client is
        /// current.
        /// </summary>
        public static string MI_TARJETA {
            get
            {
                if (Constants.cliente.credit_card != null)
                {
                    // Shows only the last eight characters, so a 16-character value shows
                    // characters 9 to 16. A value shorter than eight characters makes Substring
                    // throw.
                    return "Pagar con mi tarjeta: " + Constants.cliente.credit_card.Substring(Constants.cliente.credit_card.Length - 8, 8);
                }
                else
                {
                    return "Pagar con mi tarjeta: Sin tarjeta";
                }
            }
         }

        /// <summary>
        /// Tour steps are numbered 0 to 2 here, and any other position gives an empty string.
        /// </summary>
        public static string GetTitleTour(int pos)
        {
            switch (pos)
            {
                case 0:
                    return "¿Cómo sé cuál es mi saldo?";
                case 1:
                    return "¿Qué puedo hacer con\nlos premios obtenidos?";
                case 2:
                    return "¿Cómo cobrar mis premios?";
                default:
                    return "";
            }
        }

        public static string GetDescriptionTour(int pos)
        {
            switch (pos)
            {
                case 0:
                    return "Tu saldo disponible se compone de la suma de los premios obtenidos y el importe ingresado con tarjeta.";
                case 1:
                    return "Puedes reutilizar tus premios para jugar ya que pasan a formar parte del saldo total o solicitar el cobro de los mismos.\nEl importe mínimo para solicitarlo será de 5€.";
                case 2:
                    return "Haz click en el botón \"Cobrar premios\".\nTe solicitamos el importe a cobrar y el número de cuenta al que quieres que realicemos el ingreso.\n¡Así de fácil!";
                default:
                    return "";
            }
        }

        public static string GetButtonTitlesTour(int pos)
        {
            switch (pos)
            {
                // Steps 0 and 1 share the advance label, and only the last step gets the closing
                // one.
                case 0:
                case 1:
                    return "Siguiente";
                case 2:
                    return "¡Todo entendido!";
                default:
                    return "";
            }
        }
    }
}
