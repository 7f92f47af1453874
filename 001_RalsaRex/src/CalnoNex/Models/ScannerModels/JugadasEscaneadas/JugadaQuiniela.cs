/*
 * Converts a scanned Quiniela play into a JugadaEscaneada by building the Boletos itself instead
 * of calling the base conversion. It reads jugadaDetalles for the game, bets, pleno 15 and draws,
 * boleto for the dates, and premio for the prize, and uses its own ObtenerNumero for the result
 * text. ObtenerApuesta must run before the price is computed, because the price depends on the bet
 * count.
 */
using RalsaRex.Models;
using System;
using System.Collections.Generic;

namespace CalnoNex.Models.ScannerModels.JugadasEscaneadas
{
    public class JugadaQuiniela : BaseJugadaEscaneada
    {

        public override JugadaEscaneada ConvertirJugadaEscaneada()
        {
            Boletos nuevoBoleto = new Boletos();
            nuevoBoleto.Id = 0;
            nuevoBoleto.PedidoId = 0;
            nuevoBoleto.Validada = 0;
            nuevoBoleto.JuegoId = (int)jugadaDetalles.juego.id;
            nuevoBoleto.FechaSorteo = null;
            nuevoBoleto.Apuestas = ObtenerApuesta();
            nuevoBoleto.ApuestasOriginal = nuevoBoleto.Apuestas;
            nuevoBoleto.NumApuestas = nuevoBoleto.Apuestas.Count;
            nuevoBoleto.FechaSorteo = boleto.fecha;
            nuevoBoleto.FechaBoleto = boleto.fecha;
            // Multiplies the game price by the bet count and divides by 100, so a price of "75"
            // with 2 bets gives 1.5. The price text is parsed with the current culture.
            nuevoBoleto.Precio = (double.Parse(jugadaDetalles.juego.precio) * (double)nuevoBoleto.NumApuestas) / 100.0;
            nuevoBoleto.Creado_el = null;
            // Overwritten further down by the prize check; a null premio throws in String.Compare
            // only further on, where it is parsed.
            nuevoBoleto.Premiado = String.Compare(premio, "0", StringComparison.Ordinal) == 0;
            nuevoBoleto.jugada_relacionada_id = null;
            nuevoBoleto.jugada_maestra_id = null;
            nuevoBoleto.Compartida = null;
            nuevoBoleto.Publica = 0;
            nuevoBoleto.Link = jugadaDetalles.juego.imagen;
            nuevoBoleto.TituloPrecio = jugadaDetalles.juego.precio ?? "";

            nuevoBoleto.valores_jugada = new ValoresJugada();
            nuevoBoleto.valores_jugada.Pleno_15 = new Pleno15();
            // Needs at least two pleno_15 entries; each goes into its own one-item list.
            nuevoBoleto.valores_jugada.Pleno_15.uno = new List<string>(new string[] { jugadaDetalles.pleno_15[0] });
            nuevoBoleto.valores_jugada.Pleno_15.dos = new List<string>(new string[] { jugadaDetalles.pleno_15[1] });

            nuevoBoleto.simulaciones = new Simulaciones { SorteoId = (jugadaDetalles.sorteos != null && jugadaDetalles.sorteos.Count > 0) ? jugadaDetalles.sorteos[0].id : 0 };
            nuevoBoleto.Miniaturas = null;
            nuevoBoleto.Invitaciones = new List<Compartir>();
            nuevoBoleto.Abono = null;
            nuevoBoleto.Sorteo = null;
            nuevoBoleto.EsEscanedo = true;
            nuevoBoleto.CombinacionGanadora = ObtenerNumero();
            JugadaEscaneada esteBoleto = new JugadaEscaneada();
            esteBoleto.mensaje = mensaje;
            esteBoleto.estado = estado;
            // Parsed with "." as the decimal separator; the ticket counts as a winner when this value
            // is not zero.
            esteBoleto.premio = double.Parse(premio, System.Globalization.CultureInfo.InvariantCulture);
            nuevoBoleto.Premiado = esteBoleto.premio == 0 ? false : true;
            nuevoBoleto.PremioTotal = esteBoleto.premio;
            esteBoleto.boleto = nuevoBoleto;
            return esteBoleto;
        }


        /// <summary>
        /// Builds the result text position by position from the first draw. When the drawn value
        /// starts with "0", it is used with every "0" removed; otherwise the first bet's value at
        /// the same position is used. Parts are joined by "-". Draw "01", "X", "02" with bet "1",
        /// "2", "2" gives "1-2-2".
        /// </summary>
        protected override string ObtenerNumero()
        {
            string esteCombinacion = "";
            if (jugadaDetalles.sorteos != null && jugadaDetalles.sorteos.Count > 0)
            {
                // The first bet needs at least as many numbers as the draw, since it is indexed by
                // the same position.
                for (int contador = 0; contador < jugadaDetalles.sorteos[0].numeros.Count; contador++)
                {
                    if (jugadaDetalles.sorteos[0].numeros[contador].StartsWith("0"))
                    {
                        esteCombinacion += jugadaDetalles.sorteos[0].numeros[contador].Replace("0", "") + "-";
                        continue;
                    }
                    esteCombinacion += jugadaDetalles.apuestas[0].numeros[contador] + "-";
                }
                // Drops the trailing "-". The draw needs at least one number, because with none
                // LastIndexOf gives -1 and Substring throws.
                int index = esteCombinacion.LastIndexOf("-");
                esteCombinacion = esteCombinacion.Substring(0, index);
            }
            return esteCombinacion;

        }



    }
}
