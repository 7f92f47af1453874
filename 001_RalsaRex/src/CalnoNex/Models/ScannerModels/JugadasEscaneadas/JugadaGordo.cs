/*
 * Finishes a scanned Gordo play. The base conversion builds the ticket, then this stores the clave
 * from the play details and replaces the winning combination with ObtenerNumero's text.
 */
using Newtonsoft.Json;

namespace CalnoNex.Models.ScannerModels.JugadasEscaneadas
{
    public class JugadaGordo : BaseJugadaEscaneada
    {
        public override JugadaEscaneada ConvertirJugadaEscaneada()
        {
            JugadaEscaneada jugadaEscaneada = base.ConvertirJugadaEscaneada();

            jugadaEscaneada.boleto.valores_jugada.Clave = jugadaDetalles.clave;

            jugadaEscaneada.boleto.CombinacionGanadora = (ObtenerNumero());

            return jugadaEscaneada;
        }

        /// <summary>
        /// Uses the same format as the Bonoloto reintegro text, but after "R:" it puts the first
        /// draw's clave, or "*" when that is missing. For example, 4 and 19 with clave 3 give "04
        /// 19 R:3". Returns an empty string when there are no draws.
        /// </summary>
        protected override string ObtenerNumero()
        {
            string esteCombinacion = "";
            if (jugadaDetalles.sorteos != null && jugadaDetalles.sorteos.Count > 0)
            {
                foreach (string numero in jugadaDetalles.sorteos[0].numeros)
                {
                    if (numero.Length > 1)
                    {
                        esteCombinacion += numero + " ";
                        continue;
                    }
                    esteCombinacion += "0" + numero + " ";
                }

                esteCombinacion += "R:";
                esteCombinacion += jugadaDetalles.sorteos[0].valores_auxiliares.clave != null ? jugadaDetalles.sorteos[0].valores_auxiliares.clave : "*";
            }

            return esteCombinacion;
        }




    }
}
