/*
 * Turns a numeric movement-type code into its Spanish display label through one stateless static
 * lookup. Known codes fall in three runs: 1 to 19, the single code 30, and 50 to 69; anything
 * else, such as 0, 25 or 70, yields an empty string.
 */
namespace RalsaRex.Models
{
    public class OperacionesMovimientos
    {
        /// <summary>
        /// A switch returns a constant label for each listed code. Several codes share a label, so
        /// a label cannot be mapped back to one code: 9 and 10 both give "Cierre peña", 7 and 66
        /// both give "Traspaso peña", and 12 with 13 and 14 with 15 are also pairs.
        /// </summary>
        public static string ObtenerOperacionesMovimientos(int id)
        {
            switch (id)
            {
                case 1:
                    return "Tarjeta";
                case 2:
                    return "Premio";
                case 3:
                    return "Pedido";
                case 4:
                    return "Abono";
                case 5:
                    return "Reparto premio";
                case 6:
                    return "Premio peña";
                case 7:
                    return "Traspaso peña";
                case 8:
                    return "Transferencia saldo a peña";
                case 9:
                    return "Cierre peña";
                case 10:
                    return "Cierre peña";
                case 11:
                    return "Pago impuestos";
                case 12:
                    return "Cierre peña a Lotería Ejemplo";
                case 13:
                    return "Cierre peña a Lotería Ejemplo";
                case 14:
                    return "Cierre cuenta a Lotería Ejemplo";
                case 15:
                    return "Cierre cuenta a Lotería Ejemplo";
                case 16:
                    return "Transferencia saldo premio";
                case 17:
                    return "Transferencia saldo peña";
                case 18:
                    return "Transferencia de saldo";
                case 19:
                    return "Cancelación transferencia saldo premio";
                // The only listed code between 19 and 50.
                case 30:
                    return "Alta cliente";
                case 50:
                    return "Retirada saldo";
                case 51:
                    return "Ingreso saldo";
                case 52:
                    return "Conversión saldo";
                case 53:
                    return "Conversión saldo ingreso";
                case 54:
                    return "Conversión saldo retirada";
                case 60:
                    return "Saldo personal peña";
                case 61:
                    return "Saldo promocional peña";
                case 62:
                    return "Saldo personal peña por abandono";
                case 63:
                    return "Abandono peña";
                case 64:
                    return "Saldo personal peña por expulsión";
                case 65:
                    return "Expulsión peña";
                case 66:
                    return "Traspaso peña";
                case 67:
                    return "Puesta a cero";
                case 68:
                    return "Ingreso automático tarjeta";
                case 69:
                    return "Asignar dinero sobrante";
                // Unlisted codes return an empty string instead of throwing, so such a code shows
                // as blank text rather than raising an error.
                default:
                    return "";
            }
        }
    }
}
