/*
 * Turns a scanned lottery ticket response into the app's general scanned-play model. Newtonsoft
 * attributes fill JugadaLoteriaNacional: top-level prize, state and message, the nested ticket
 * (BoletoScanneLoteria) and draw details (DetallesJugadaLoteria). ConvertirJugadaEscaneada builds
 * a Boletos from the ticket. It calls ObtenerApuesta for the bet list and ObtenerJuego for the
 * draw description, then wraps the result in a JugadaEscaneada carrying the prize. Conversion
 * reads boleto, boleto.juego, boleto.valores_auxiliares, jugadaDetalles and the first bet's
 * numbers without null checks. Any of them missing throws NullReferenceException, and an empty bet
 * list throws ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoNex.Models.ScannerModels.JugadasEscaneadas
{
    public class JugadaLoteriaNacional
    {
        /// <summary>
        /// Any nonzero value makes the converted ticket count as a winner and becomes PremioTotal.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("premio")]
        public int premio { get; set; }

        /// <summary>
        /// Copied unchanged onto the resulting JugadaEscaneada.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("estado")]
        public int estado { get; set; }

        [Newtonsoft.Json.JsonProperty("mensaje")]
        public string mensaje { get; set; }

        [Newtonsoft.Json.JsonProperty("juego_id")]
        public long JuegoId { get; set; }

        /// <summary>
        /// Protected, so only this class and subclasses read it. Newtonsoft still fills it from
        /// "jugada" because JsonProperty opts non-public members in. Conversion takes the winning
        /// combination from it and, when sorteos is present, the thumbnails.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("jugada")]
        protected DetallesJugadaLoteria jugadaDetalles { get; set; }

        [Newtonsoft.Json.JsonProperty("boleto")]
        public BoletoScanneLoteria boleto { get; set; }

        public class BoletoScanneLoteria
        {
            [Newtonsoft.Json.JsonProperty("juego")]
            public JuegoLoteria juego { get; set; }

            [Newtonsoft.Json.JsonProperty("fecha")]
            public string fecha { get; set; }

            [Newtonsoft.Json.JsonProperty("numero_sorteos")]
            public int numero_sorteos { get; set; }

            /// <summary>
            /// Only the first element is read, in ObtenerApuesta.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("apuestas")]
            public IList<ApuestaLoteria> apuestas { get; set; }

            [Newtonsoft.Json.JsonProperty("valores_auxiliares")]
            public ValoresAuxiliaresLoteria valores_auxiliares { get; set; }

            /// <summary>
            /// Integer price reused three times in conversion: Juegos.precio, Boletos.Precio and
            /// the text TituloPrecio (e.g. 20 becomes "20").
            /// </summary>
            [Newtonsoft.Json.JsonProperty("precio")]
            public int precio { get; set; }

            /// <summary>
            /// Attached to the draw only when the draw details carry no sorteos.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("miniaturas")]
            public System.Collections.Generic.List<RalsaRex.Models.Miniatura> miniaturas { get; set; }
            public class JuegoLoteria
            {
                [Newtonsoft.Json.JsonProperty("id")]
                public int id { get; set; }

                /// <summary>
                /// Typed as object, as is pagina_id, so any JSON shape is accepted without a
                /// deserialization error.
                /// </summary>
                [Newtonsoft.Json.JsonProperty("selae")]
                public object selae { get; set; }

                [Newtonsoft.Json.JsonProperty("visible")]
                public int visible { get; set; }

                [Newtonsoft.Json.JsonProperty("nombre")]
                public string nombre { get; set; }

                [Newtonsoft.Json.JsonProperty("slug")]
                public string slug { get; set; }

                [Newtonsoft.Json.JsonProperty("hora_sorteo")]
                public string hora_sorteo { get; set; }

                [Newtonsoft.Json.JsonProperty("hora_limite_sorteo")]
                public string hora_limite_sorteo { get; set; }

                /// <summary>
                /// Integer flag that ObtenerJuego turns into text for Juegos.bote, e.g. 0 becomes
                /// "0".
                /// </summary>
                [Newtonsoft.Json.JsonProperty("tiene_bote")]
                public int tiene_bote { get; set; }

                [Newtonsoft.Json.JsonProperty("dias_sorteos")]
                public IList<string> dias_sorteos { get; set; }

                [Newtonsoft.Json.JsonProperty("tipo_juego")]
                public int tipo_juego { get; set; }

                [Newtonsoft.Json.JsonProperty("precio")]
                public string precio { get; set; }

                [Newtonsoft.Json.JsonProperty("pagina_id")]
                public object pagina_id { get; set; }

                [Newtonsoft.Json.JsonProperty("imagen")]
                public string imagen { get; set; }
            }

            /// <summary>
            /// Serie and fraccion are turned into strings for ValoresJugada, e.g. serie 5 becomes
            /// "5".
            /// </summary>
            public class ValoresAuxiliaresLoteria
            {
                [Newtonsoft.Json.JsonProperty("fraccion")]
                public int fraccion { get; set; }

                [Newtonsoft.Json.JsonProperty("serie")]
                public int serie { get; set; }
            }
        }


        /// <summary>
        /// Collapses the first bet's digits into one string and returns a list holding exactly one
        /// Apuesta. For example, [0,7,3,1,2] gives "07312", so a leading zero survives, which it
        /// would not if the number were held as an int.
        /// </summary>
        protected List<RalsaRex.Models.Apuesta> ObtenerApuesta()
        {
            RalsaRex.Models.Apuesta apu = new RalsaRex.Models.Apuesta()
            {
                numeros = new List<string> { boleto.apuestas[0].numeros.Select(a => a.ToString() ?? "").Aggregate("", (current, next) => current + next) }
            };

            return new List<RalsaRex.Models.Apuesta> { apu };
        }

        /// <summary>
        /// Builds the draw description from the ticket's game entry. The game id fills both id and
        /// juego_id, the name fills both nombre and titulo, and the top-level message is carried
        /// over. Several fields get fixed values: TieneBote true, dias_restantes "1", idFecha
        /// empty, and jornada and Partidos null.
        /// </summary>
        protected RalsaRex.Models.Juegos ObtenerJuego()
        {
           
            return new RalsaRex.Models.Juegos()
            {
                id = boleto.juego.id,
                juego_id = boleto.juego.id,
                precio = boleto.precio,
                fecha = boleto.fecha,
                hora_limite_sorteo = boleto.juego.hora_limite_sorteo,
                bote = boleto.juego.tiene_bote + "",
                num_jornada = null,
                info_jornada = null,
                imagen = boleto.juego.imagen,
                nombre = boleto.juego.nombre,
                titulo = boleto.juego.nombre,
                mensaje = mensaje,
                TieneBote = true,
                dias_restantes = 1 + "",
                idFecha = "",
                Partidos = null
            };
        }


        /// <summary>
        /// Assembles the Boletos first, then chooses where the thumbnails go, then wraps everything
        /// with the prize. Calls ObtenerApuesta once and ObtenerJuego once.
        /// </summary>
        public JugadaEscaneada ConvertirJugadaEscaneada()
        {
            // The same list instance is assigned to Apuestas and ApuestasOriginal, so a later
            // change to either is seen through both. NumApuestas is always 1 here.
            List<RalsaRex.Models.Apuesta> apuestas = ObtenerApuesta();
            // This local shadows the boleto property, so the source ticket must be reached as
            // this.boleto. Id also takes the game id, not a ticket id. CombinacionGanadora falls
            // back to "" when sorteos is null or its numero is empty.
            RalsaRex.Models.Boletos boleto = new RalsaRex.Models.Boletos()
            {
                Id = this.boleto.juego.id,
                PedidoId = 0,
                Validada = 0,
                JuegoId = this.boleto.juego.id,
                FechaSorteo = this.boleto.fecha,
                FechaBoleto = this.boleto.fecha,
                Apuestas = apuestas,
                ApuestasOriginal = apuestas,
                NumApuestas = apuestas.Count,
                Precio = this.boleto.precio,
                Creado_el = null,
                Premiado = this.premio != 0,
                jugada_relacionada_id = null,
                jugada_maestra_id = null,
                Compartida = null,
                Publica = 0,
                Link = this.boleto.juego.imagen,
                TituloPrecio = this.boleto.precio + "",
                simulaciones = null,
                Miniaturas = null,
                Invitaciones = null,
                Abono = null,
                Sorteo = ObtenerJuego(),
                EsEscanedo = true,
                CombinacionGanadora = this.jugadaDetalles.sorteos != null && !String.IsNullOrEmpty(this.jugadaDetalles.sorteos.numero) ? this.jugadaDetalles.sorteos.numero : "",
                valores_jugada = new RalsaRex.Models.ValoresJugada()
                {
                    Serie = this.boleto.valores_auxiliares.serie + "",
                    Fraccion = this.boleto.valores_auxiliares.fraccion + ""
                }
            };
            // Exactly one thumbnail target is set. If draw details exist, their thumbnails go on
            // the ticket. Otherwise the scanned ticket's own thumbnails go on the draw, and the
            // ticket's Miniaturas stays null.
            if (this.jugadaDetalles.sorteos != null)
            {
                boleto.Miniaturas = this.jugadaDetalles.sorteos.miniaturas;
            }else
            {
                boleto.Sorteo.Miniaturas = this.boleto.miniaturas;
            }
            // premio is widened to double so it can feed PremioTotal. For example, 20 becomes
            // 20.0.
            JugadaEscaneada jugadaEscaneada = new JugadaEscaneada()
            {
                mensaje = this.mensaje,
                estado = this.estado,
                premio = Convert.ToDouble(this.premio),
            };
            // Premiado is already set from premio in the initializer. This branch adds
            // PremioTotal; with a zero prize PremioTotal keeps its default.
            if (jugadaEscaneada.premio != 0)
            {
                boleto.Premiado = true;
                boleto.PremioTotal = jugadaEscaneada.premio;
            }
            
            jugadaEscaneada.boleto = boleto;
            return jugadaEscaneada;
        }
       
    }

    /// <summary>
    /// Bet numbers arrive as a list of single digits, which ObtenerApuesta concatenates.
    /// </summary>
    public class ApuestaLoteria
    {
        [Newtonsoft.Json.JsonProperty("numeros")]
        public List<int> numeros { get; set; }
    }

    /// <summary>
    /// Draw-side bet, where the whole number is one int next to its fraction and series.
    /// </summary>
    public class ApuestaLoteria2
    {
        [Newtonsoft.Json.JsonProperty("numeros")]
        public int numeros { get; set; }

        [Newtonsoft.Json.JsonProperty("fraccion")]
        public int fraccion { get; set; }

        [Newtonsoft.Json.JsonProperty("serie")]
        public int serie { get; set; }
    }

    /// <summary>
    /// sorteos may be null, and conversion checks for that before reading it.
    /// </summary>
    public class DetallesJugadaLoteria
    {
        [Newtonsoft.Json.JsonProperty("sorteos")]
        public Sorteo sorteos { get; set; }

        [Newtonsoft.Json.JsonProperty("apuestas")]
        public ApuestaLoteria2 apuestas { get; set; }
    }
}
