/*
 * Finishes a scanned Bonoloto play. The base conversion builds the ticket, then this adds the
 * reintegro from the play details and replaces the winning combination with the text from
 * ObtenerNumero.
 */
using Newtonsoft.Json;

namespace CalnoNex.Models.ScannerModels.JugadasEscaneadas
{
    public class JugadaBonoloto : BaseJugadaEscaneada
    {
        public override JugadaEscaneada ConvertirJugadaEscaneada()
        {
            JugadaEscaneada jugadaEscaneada = base.ConvertirJugadaEscaneada();

            string reintegro = jugadaDetalles.reintegro;

            jugadaEscaneada.boleto.valores_jugada.Reintegro = reintegro;
            // Only the first bet gets the reintegro, so at least one bet must exist.
            jugadaEscaneada.boleto.Apuestas[0].valores_auxiliares.reintegro = reintegro;
            jugadaEscaneada.boleto.CombinacionGanadora = (ObtenerNumero());

            return jugadaEscaneada;
        }

        /// <summary>
        /// Pads single-digit numbers of the first draw to two digits, each followed by a space,
        /// then appends "R:" and the draw's reintegro, or "*" when it has none. For example, 5, 12
        /// and 33 with reintegro 7 give "05 12 33 R:7". Returns an empty string when there are no
        /// draws.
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
                esteCombinacion += jugadaDetalles.sorteos[0].valores_auxiliares.reintegro != null ? jugadaDetalles.sorteos[0].valores_auxiliares.reintegro : "*";
            }
            return esteCombinacion;
        }
    }
}
