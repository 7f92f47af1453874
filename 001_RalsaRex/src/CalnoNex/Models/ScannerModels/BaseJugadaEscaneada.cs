/*
 * Base of a scanned play as read by Newtonsoft: prize text, status, message, game id, the jugada
 * detail and the scanned ticket. ConvertirJugadaEscaneada builds an app Boletos ticket from these
 * and wraps it in a JugadaEscaneada. It takes padded bets from ObtenerApuesta, a game summary from
 * ObtenerJuego and winning-number text from the virtual ObtenerNumero. Subclasses such as
 * JugadaPrimitiva override the conversion and the number format.
 */
using RalsaRex.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CalnoNex.Models.ScannerModels
{
    public class BaseJugadaEscaneada
    {
        [JsonProperty("premio")]
        public string premio { get; set; }
        [JsonProperty("estado")]
        public int estado { get; set; }
        [JsonProperty("mensaje")]
        public string mensaje { get; set; }
        [JsonProperty("juego_id")]
        public long JuegoId { get; set; }
        /// <summary>
        /// Newtonsoft honours JsonProperty on a non-public property, so "jugada" is still read into
        /// this protected member, which only subclasses can reach.
        /// </summary>
        [JsonProperty("jugada")]
        protected DetallesJugada jugadaDetalles { get; set; }
        [JsonProperty("boleto")]
        public BoletoScanner boleto { get; set; }

        public BaseJugadaEscaneada()
        {
        }

        /// <summary>
        /// Joins the first draw's numbers and adds a space after every fourth one:
        /// ["1","2","3","4","5"] gives "1234 5". Returns "" when there are no draws.
        /// </summary>
        protected virtual string ObtenerNumero()
        {

            var numeroActual = "";
            var contador = 0;
            if (jugadaDetalles.sorteos != null && jugadaDetalles.sorteos.Count > 0)
            {
                foreach (var num in jugadaDetalles.sorteos[0].numeros)
                {
                    if (contador == 3)
                    {
                        numeroActual = numeroActual + num + " ";
                        contador = 0;
                    }
                    else
                    {
                        numeroActual = numeroActual + num;
                        contador++;
                    }
                }
            }
            return numeroActual;

        }

        protected List<Apuesta> ObtenerApuesta()
        {
            var apuestas = new List<Apuesta>();
            // Each scanned bet's numbers are replaced in place with the padded list before being
            // copied, so jugadaDetalles changes too. A null apuestas or valores_auxiliares throws.
            foreach (var apuestaEscaneada in jugadaDetalles.apuestas)
            {
                apuestaEscaneada.numeros = ComprobarNumeros(apuestaEscaneada);

                var apuesta = new Apuesta(new Valores_auxiliares(apuestaEscaneada.valores_auxiliares.complementario, apuestaEscaneada.valores_auxiliares.reintegro, apuestaEscaneada.valores_auxiliares.joker), apuestaEscaneada.numeros);
                apuestas.Add(apuesta);
            }
            return apuestas;
        }
        private List<string> ComprobarNumeros(Apuesta apuesta)
        {
            var num = "";
            var aux = new List<string>();
            foreach (var a in apuesta.numeros)
            {
                num = "";
                // A single-character number gets a leading zero, so "7" becomes "07", unless the
                // game id is 11. A null id does not equal 11, so it is padded too. An empty entry
                // becomes "0".
                if (a.Length < 2 && jugadaDetalles.juego.id != 11)
                {
                    num = num + "0" + a;
                }
                else
                {
                    num = num + a;
                }
                aux.Add(num);
            }
            return aux;
        }
        protected Juegos ObtenerJuego()
        {
            // The double price is cast to int, which drops the fraction: 1.5 becomes 1. bote is
            // tiene_bote as text, so 1 gives "1". TieneBote is true whatever tiene_bote holds.
            return new Juegos()
            {
                id = boleto.juego.id,
                juego_id = boleto.juego.id,
                precio = (int)boleto.precio,
                hora_limite_sorteo = boleto.fecha,
                bote = boleto.juego.tiene_bote + "",
                titulo = boleto.juego.nombre,
                num_jornada = null,
                info_jornada = null,
                imagen = jugadaDetalles.juego.imagen,
                nombre = jugadaDetalles.juego.nombre,
                mensaje = mensaje,
                TieneBote = true,
                dias_restantes = 1 + "",
                idFecha = "",
                Partidos = null


            };
        }

        public virtual JugadaEscaneada ConvertirJugadaEscaneada()
        {
            var boleto = new RalsaRex.Models.Boletos();
            BoletoScanner boletoScanner = this.boleto;
            boleto.Id = boletoScanner.juego.id;
            boleto.PedidoId = 0;
            boleto.Validada = 0;
            boleto.JuegoId = boletoScanner.juego.id;
            boleto.FechaSorteo = boletoScanner.fecha;
            boleto.FechaBoleto = boletoScanner.fecha;
            boleto.Apuestas = this.ObtenerApuesta();
            // ApuestasOriginal refers to the same list as Apuestas, so a change through one is
            // seen through the other.
            boleto.ApuestasOriginal = boleto.Apuestas;
            // The count comes from the scanned ticket's bets, not from the detail bets used for
            // Apuestas, so the two counts can differ.
            boleto.NumApuestas = new int?(this.boleto.apuestas.Count);
            boleto.Precio = this.boleto.precio;
            boleto.Creado_el = null;
            boleto.Premiado = string.Compare(this.premio, "0", StringComparison.Ordinal) == 0;
            boleto.jugada_relacionada_id = null;
            boleto.jugada_maestra_id = null;
            boleto.Compartida = null;
            boleto.Publica = 0;
            boleto.Link = boletoScanner.juego.imagen;
            boleto.TituloPrecio = boletoScanner.juego.precio ?? "";
            // SorteoId is the first draw's id, or 0 when there are no draws.
            boleto.simulaciones = new Simulaciones()
            {

                SorteoId = this.jugadaDetalles.sorteos != null && this.jugadaDetalles.sorteos.Count > 0 ? this.jugadaDetalles.sorteos[0].id : 0
            };
            boleto.Miniaturas = null;
            boleto.Invitaciones = null;
            boleto.Abono = null;
            boleto.Sorteo = this.ObtenerJuego();
            boleto.EsEscanedo = true;
            // ObtenerNumero is virtual, so a subclass's format is used here.
            boleto.CombinacionGanadora = this.ObtenerNumero();
            boleto.valores_jugada = new RalsaRex.Models.ValoresJugada();
            boleto.valores_jugada.Joker = null;
            JugadaEscaneada jugada = new JugadaEscaneada();
            jugada.mensaje = this.mensaje;
            jugada.estado = this.estado;
            // The prize is read with "." as the decimal separator in any device culture, so "2.50"
            // gives 2.5. A null prize throws.
            jugada.premio = double.Parse(this.premio, System.Globalization.CultureInfo.InvariantCulture);
            // Replaces the value set earlier from the string comparison: any non-zero parsed prize
            // marks the ticket as having a prize, so "0.00" gives false.
            boleto.Premiado = jugada.premio != 0;
            boleto.PremioTotal = jugada.premio;
            jugada.boleto = boleto;

            return jugada;
        }
    }
}
