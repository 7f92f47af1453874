/*
 * Runs the base conversion, copies the detail's joker and reintegro onto the ticket's values and
 * its first bet, then formats the winning numbers with zero padding and a reintegro suffix.
 */
using RalsaRex.Models;

namespace CalnoNex.Models.ScannerModels.JugadasEscaneadas
{
    public class JugadaPrimitiva : BaseJugadaEscaneada
    {
        public override JugadaEscaneada ConvertirJugadaEscaneada()
        {
            var jugadaEscaneada = base.ConvertirJugadaEscaneada();
            var joker = jugadaDetalles.joker;
            var reintegro = jugadaDetalles.reintegro;
            jugadaEscaneada.boleto.valores_jugada.Joker = joker;
            jugadaEscaneada.boleto.valores_jugada.Reintegro = reintegro;
            // Only the first bet gets these values; a ticket with no bets throws
            // ArgumentOutOfRangeException here.
            jugadaEscaneada.boleto.Apuestas[0].valores_auxiliares.joker = joker;
            jugadaEscaneada.boleto.Apuestas[0].valores_auxiliares.reintegro = reintegro;
            jugadaEscaneada.boleto.CombinacionGanadora = this.ObtenerNumero();
            return jugadaEscaneada;
        }

        /// <summary>
        /// Numbers ["5","12"] with reintegro "3" give "05 12 R:3", and a null reintegro gives "05
        /// 12 R:*". With no draws the result is "".
        /// </summary>
        protected override string ObtenerNumero()
        {

            var numeroActual = "";
            if (jugadaDetalles.sorteos != null && jugadaDetalles.sorteos.Count > 0)
            {
                foreach (var num in jugadaDetalles.sorteos[0].numeros)
                {
                    if (num.Length > 1)
                    {
                        numeroActual = numeroActual + num + " ";
                    }
                    else
                    {
                        numeroActual = numeroActual + "0" + num + " ";
                    }
                }
                numeroActual = numeroActual + "R:";
                numeroActual = numeroActual + (jugadaDetalles.sorteos[0].valores_auxiliares.reintegro != null ? jugadaDetalles.sorteos[0].valores_auxiliares.reintegro : "*");
            }
            return numeroActual;

        }
    }
}
