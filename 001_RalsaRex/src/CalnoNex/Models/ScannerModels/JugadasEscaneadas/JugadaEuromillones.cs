/*
 * Holds the JSON result of scanning a Euromillones ticket and converts it into a JugadaEscaneada
 * with a filled Boletos. Json.NET fills the top-level fields, the jugada details and the boleto
 * section. ConvertirJugadaEscaneada then calls ObtenerApuesta, ObtenerJuego and
 * ObtenerNumeroGanador, which all read those same deserialized objects, and finally parses premio
 * to set the prize total and the winner flag. The nested classes mirror the JSON shapes. Both
 * jugadaDetalles and boleto must be present before converting, since the helpers read them without
 * checks.
 */
using RalsaRex.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoNex.Models.ScannerModels.JugadasEscaneadas
{
    public class JugadaEuromillones
    {
        /// <summary>
        /// Prize as text. ConvertirJugadaEscaneada parses it with the invariant culture, so it must
        /// be a number such as "0" or "12.50".
        /// </summary>
        [JsonProperty("premio")]
        public string premio { get; set; }

        [JsonProperty("estado")]
        public int estado { get; set; }

        [JsonProperty("mensaje")]
        public string mensaje { get; set; }

        [JsonProperty("juego_id")]
        public long JuegoId { get; set; }

        /// <summary>
        /// Json.NET fills this protected property because it carries JsonProperty. The draw, the
        /// bets' numbers and the game name used in the conversion all come from it.
        /// </summary>
        [JsonProperty("jugada")]
        protected JugadaMillones jugadaDetalles { get; set; }

        /// <summary>
        /// Ticket section of the response. Its bets supply the stars, and its game, date, price and
        /// millon data are copied into the Boletos.
        /// </summary>
        [JsonProperty("boleto")]
        public BoletoScannerEuromillones boleto { get; set; }



        /// <summary>
        /// Builds the display text of the first draw: each number is padded to two digits and
        /// followed by a space, then each star is prefixed with ★. Numbers 3, 14, 25, 31, 48 with
        /// stars 2 and 11 give "03 14 25 31 48 ★02★11". Returns an empty string when there are no
        /// draws.
        /// </summary>
        protected string ObtenerNumeroGanador()
        {
            string esteCombinacion = "";
            if (jugadaDetalles.Sorteos != null && jugadaDetalles.Sorteos.Count > 0)
            {
                foreach (string numero in jugadaDetalles.Sorteos[0].numeros)
                {
                    // A one-character number gets a leading zero; longer ones are kept as they
                    // are.
                    if (numero.Length > 1)
                    {
                        esteCombinacion += numero + " ";
                        continue;
                    }
                    esteCombinacion += "0" + numero + " ";
                }

                string estrellaCaracter = "★";

                // Both stars must be present in the draw's ValoresAuxiliares; PadLeft turns "2"
                // into "02".
                string estrella1 = jugadaDetalles.Sorteos[0].ValoresAuxiliares.Estrella1.PadLeft(2, '0');
                string estrella2 = jugadaDetalles.Sorteos[0].ValoresAuxiliares.Estrella2.PadLeft(2, '0');

                esteCombinacion += estrellaCaracter + estrella1 + estrellaCaracter + estrella2;
            }

            return esteCombinacion;
        }

        /// <summary>
        /// Builds one Apuesta per bet in jugadaDetalles.Apuestas with its numbers padded. A second
        /// pass then attaches stars taken from boleto.apuestas at the same index. The two lists are
        /// matched by position, so boleto.apuestas needs at least as many entries as
        /// jugadaDetalles.Apuestas, and each entry needs at least two stars.
        /// </summary>
        protected List<Apuesta> ObtenerApuesta()
        {
            List<Apuesta> ApuestasEscaneadas = new List<Apuesta>();

            foreach (ApuestaMillones apuestaMillones in jugadaDetalles.Apuestas)
            {

                List<string> apuestas = FormatNumbers(apuestaMillones.Numeros);

                // The Valores_auxiliares given here is replaced in the loop below.
                Apuesta apuestaConvertida = new Apuesta(new Valores_auxiliares(), apuestas);

                ApuestasEscaneadas.Add(apuestaConvertida);
            }


            for (int i = 0; i < ApuestasEscaneadas.Count; i++)
            {
                ApuestasEscaneadas[i].valores_auxiliares = new Valores_auxiliares();
                // Stars are padded the same way as numbers, so "7" becomes "07".
                ApuestasEscaneadas[i].valores_auxiliares.estrella_1 = boleto.apuestas[i].Estrellas[0].PadLeft(2, '0');
                ApuestasEscaneadas[i].valores_auxiliares.estrella_2 = boleto.apuestas[i].Estrellas[1].PadLeft(2, '0');
                // The stars list holds the same two padded strings as estrella_1 and estrella_2.
                ApuestasEscaneadas[i].valores_auxiliares.estrellas = new List<string> { ApuestasEscaneadas[i].valores_auxiliares.estrella_1, ApuestasEscaneadas[i].valores_auxiliares.estrella_2 };
            }

            return ApuestasEscaneadas;
        }

        /// <summary>
        /// Pads only values shorter than two characters, so "5" becomes "05" and "42" stays "42". A
        /// null list throws in Select.
        /// </summary>
        private List<string> FormatNumbers(List<string> numbers)
        {
            return numbers.Select(n => n.Length < 2 ? n.PadLeft(2, '0') : n).ToList();
        }

        /// <summary>
        /// Builds the Juegos shown as the ticket's draw, mostly from boleto.juego. The name comes
        /// from jugadaDetalles.Juego, while TieneBote and dias_restantes get fixed values instead
        /// of values read from the data.
        /// </summary>
        protected Juegos ObtenerJuego()
        {
            Juegos esteJuego = new Juegos()
            {
                id = boleto.juego.id,
                juego_id = boleto.juego.id,
                precio = boleto.precio,
                fecha = boleto.fecha,
                hora_limite_sorteo = boleto.juego.hora_limite_sorteo,
                bote = boleto.juego.tiene_bote.ToString() ?? "",
                num_jornada = null,
                info_jornada = null,
                imagen = boleto.juego.imagen,
                nombre = jugadaDetalles.Juego.Nombre,
                titulo = boleto.juego.nombre,
                mensaje = mensaje,
                TieneBote = true,
                dias_restantes = 1.ToString() ?? "",
                idFecha = ""
            };

            esteJuego.Partidos = null;

            return esteJuego;
        }

        /// <summary>
        /// Assembles the Boletos from the deserialized sections and wraps it with mensaje, estado
        /// and the parsed prize. ObtenerApuesta runs first so that NumApuestas can take its count;
        /// ObtenerJuego and ObtenerNumeroGanador follow. Throws if boleto, boleto.juego,
        /// boleto.valores_auxiliares.millon or jugadaDetalles is null, or if premio does not parse.
        /// Virtual so that a subclass can extend the result.
        /// </summary>
        public virtual JugadaEscaneada ConvertirJugadaEscaneada()
        {
            Boletos nuevoBoleto = new Boletos();
            // The ticket Id is set to the game id, the same value as JuegoId.
            nuevoBoleto.Id = boleto.juego.id;
            nuevoBoleto.PedidoId = 0;
            nuevoBoleto.Validada = 0;
            nuevoBoleto.JuegoId = boleto.juego.id;
            nuevoBoleto.FechaSorteo = boleto.fecha;
            nuevoBoleto.FechaBoleto = boleto.fecha;
            nuevoBoleto.Apuestas = ObtenerApuesta();
            // ApuestasOriginal refers to the same list object, so a change to one shows in the
            // other.
            nuevoBoleto.ApuestasOriginal = nuevoBoleto.Apuestas;
            nuevoBoleto.NumApuestas = nuevoBoleto.Apuestas.Count;
            nuevoBoleto.Precio = boleto.precio;
            nuevoBoleto.Creado_el = null;
            // Provisional value. It is replaced once premio is parsed below, where any non-zero
            // prize marks the ticket as won.
            nuevoBoleto.Premiado = String.Compare(premio ?? "", "0", StringComparison.Ordinal) == 0;
            nuevoBoleto.jugada_relacionada_id = null;
            nuevoBoleto.jugada_maestra_id = null;
            nuevoBoleto.Compartida = null;
            nuevoBoleto.Publica = 0;
            nuevoBoleto.Link = boleto.juego.imagen;
            nuevoBoleto.TituloPrecio = boleto.juego.nombre ?? "";
            // Uses the first draw's id, or 0 when there are no draws.
            nuevoBoleto.simulaciones = new Simulaciones { SorteoId = (jugadaDetalles.Sorteos != null && jugadaDetalles.Sorteos.Count > 0) ? jugadaDetalles.Sorteos[0].id : 0 };
            nuevoBoleto.Miniaturas = null;
            nuevoBoleto.Invitaciones = null;
            nuevoBoleto.Abono = null;
            nuevoBoleto.Sorteo = ObtenerJuego();
            nuevoBoleto.EsEscanedo = true;
            nuevoBoleto.CombinacionGanadora = ObtenerNumeroGanador();
            nuevoBoleto.valores_jugada = new ValoresJugada();
            nuevoBoleto.valores_jugada.Joker = null;
            // Copies the millon numbers, id and date from the ticket's valores_auxiliares, so that
            // object must be present.
            nuevoBoleto.millon = new ElMillon(boleto.valores_auxiliares.millon.Numeros, boleto.valores_auxiliares.millon.Id, boleto.valores_auxiliares.millon.Fecha);

            JugadaEscaneada esteBoleto = new JugadaEscaneada();
            esteBoleto.mensaje = mensaje;
            esteBoleto.estado = estado;
            // Parsed with "." as the decimal separator in any culture, so "1.50" reads as 1.5; a
            // null premio throws here.
            esteBoleto.premio = double.Parse(premio, System.Globalization.CultureInfo.InvariantCulture);
            // A prize of exactly 0 means not won; any other value means won.
            nuevoBoleto.Premiado = esteBoleto.premio == 0 ? false : true;
            nuevoBoleto.PremioTotal = esteBoleto.premio;
            esteBoleto.boleto = nuevoBoleto;
            return esteBoleto;
        }

        /// <summary>
        /// Shape of the jugada section: the draws, the game, the bets, the millon data and the
        /// price. The conversion reads Sorteos, Juego and Apuestas.
        /// </summary>
        public class JugadaMillones
        {
            [JsonProperty("sorteos")]
            public IList<SorteoMillones> Sorteos { get; set; }

            [JsonProperty("juego")]
            public JuegoMillones Juego { get; set; }

            [JsonProperty("apuestas")]
            public IList<ApuestaMillones> Apuestas { get; set; }

            [JsonProperty("millon")]
            public Millon Millon { get; set; }

            [JsonProperty("lluvia_millones")]
            public Millon LluviaMillones { get; set; }

            [JsonProperty("precio")]
            public double Precio { get; set; }
        }

        /// <summary>
        /// One bet, with numbers and stars as strings that are later padded to two digits. The
        /// conversion reads Numeros from the jugada bets and Estrellas from the boleto bets.
        /// </summary>
        public class ApuestaMillones
        {
            [JsonProperty("numeros")]
            public List<string> Numeros { get; set; }

            [JsonProperty("estrellas")]
            public List<string> Estrellas { get; set; }
        }

        /// <summary>
        /// Game description as sent inside jugada and inside each draw, with every value kept as a
        /// string. Json.NET leaves Modulo unset when its JSON value is null.
        /// </summary>
        public class JuegoMillones
        {
            [JsonProperty("id")]
            public string Id { get; set; }

            [JsonProperty("selae")]
            public string Selae { get; set; }

            [JsonProperty("visible")]
            public string Visible { get; set; }

            [JsonProperty("nombre")]
            public string Nombre { get; set; }

            [JsonProperty("slug")]
            public string Slug { get; set; }

            [JsonProperty("hora_sorteo")]
            public string HoraSorteo { get; set; }

            [JsonProperty("hora_limite_sorteo")]
            public string HoraLimiteSorteo { get; set; }

            [JsonProperty("tiene_bote")]
            public string TieneBote { get; set; }

            [JsonProperty("dias_sorteos")]
            public string[] DiasSorteos { get; set; }

            [JsonProperty("tipo_juego")]
            public string TipoJuego { get; set; }

            [JsonProperty("precio")]
            public string Precio { get; set; }

            [JsonProperty("pagina_id")]
            public string PaginaId { get; set; }

            [JsonProperty("imagen")]
            public string Imagen { get; set; }

            [JsonProperty("modulo", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
            public Modulo Modulo { get; set; }
        }

        public class LluviaMillones
        {
            [JsonProperty("numeros")]
            public string Numeros { get; set; }

            [JsonProperty("id")]
            public long Id { get; set; }

            [JsonProperty("fecha")]
            public DateTimeOffset Fecha { get; set; }
        }

        /// <summary>
        /// Millon entry whose Numeros is a single string. The conversion passes Numeros, Id and
        /// Fecha to ElMillon.
        /// </summary>
        public class Millon
        {
            [JsonProperty("numeros")]
            public string Numeros { get; set; }

            [JsonProperty("id")]
            public int Id { get; set; }

            [JsonProperty("fecha")]
            public string Fecha { get; set; }
        }

        /// <summary>
        /// One draw. The conversion uses id, numeros and ValoresAuxiliares, and only from the first
        /// draw in the list.
        /// </summary>
        public class SorteoMillones
        {
            [JsonProperty("id")]
            public int id { get; set; }

            [JsonProperty("juego_id")]
            public int juego_id { get; set; }

            [JsonProperty("fecha")]
            public string fecha { get; set; }

            [JsonProperty("numero")]
            public string numero { get; set; }

            [JsonProperty("bote")]
            public int bote { get; set; }

            [JsonProperty("hora_sorteo")]
            public string hora_sorteo { get; set; }

            [JsonProperty("hora_limite_sorteo")]
            public string hora_limite_sorteo { get; set; }

            [JsonProperty("procesado")]
            public int procesado { get; set; }

            [JsonProperty("escrutado")]
            public int escrutado { get; set; }

            [JsonProperty("simulado")]
            public int simulado { get; set; }

            [JsonProperty("premios_repartidos")]
            public string premios_repartidos { get; set; }

            [JsonProperty("fecha_limite")]
            public string fecha_limite { get; set; }

            [JsonProperty("pagado")]
            public int pagado { get; set; }

            [JsonProperty("notificado")]
            public int notificado { get; set; }

            [JsonProperty("precio")]
            public int precio { get; set; }

            [JsonProperty("meta_title")]
            public string meta_title { get; set; }

            [JsonProperty("meta_description")]
            public string meta_description { get; set; }

            [JsonProperty("nombre_comercial")]
            public string nombre_comercial { get; set; }

            [JsonProperty("orden_prioridad")]
            public int orden_prioridad { get; set; }

            [JsonProperty("num_jornada")]
            public Object num_jornada { get; set; }

            [JsonProperty("info_jornada")]
            public Object info_jornada { get; set; }

            /// <summary>
            /// Drawn main numbers as strings; single-digit values get a leading zero when
            /// formatted.
            /// </summary>
            [JsonProperty("numeros")]
            public List<string> numeros { get; set; }

            [JsonProperty("valores_auxiliares")]
            public ValoresAuxiliaresEuroMillones ValoresAuxiliares { get; set; }

            [JsonProperty("miniaturas")]
            public Object[] Miniaturas { get; set; }

            [JsonProperty("partidos")]
            public Object Partidos { get; set; }

            /// <summary>
            /// Prize categories of the draw, each pairing a PremioPremio with its amount as text.
            /// </summary>
            [JsonProperty("premios")]
            public PremioElement[] Premios { get; set; }

            [JsonProperty("premios_loteria_nacional")]
            public Object[] PremiosLoteriaNacional { get; set; }

            [JsonProperty("juego")]
            public JuegoMillones Juego { get; set; }
        }

        public class PremioElement
        {
            [JsonProperty("premio")]
            public PremioPremio Premio { get; set; }

            [JsonProperty("reintegro")]
            public String Reintegro { get; set; }

            [JsonProperty("importe")]
            public string Importe { get; set; }
        }

        public class PremioPremio
        {
            [JsonProperty("id")]
            public String Id { get; set; }

            [JsonProperty("nombre")]
            public string Nombre { get; set; }

            [JsonProperty("categoria")]
            public string Categoria { get; set; }

            [JsonProperty("aciertos")]
            public string Aciertos { get; set; }
        }

        /// <summary>
        /// Draw stars. The JSON keys contain hyphens, so JsonProperty maps them onto valid C#
        /// names.
        /// </summary>
        public class ValoresAuxiliaresEuroMillones
        {
            [JsonProperty("estrella-1")]
            public string Estrella1 { get; set; }

            [JsonProperty("estrella-2")]
            public string Estrella2 { get; set; }
        }

        /// <summary>
        /// Ticket section of the scanner response. The conversion reads its juego, fecha, precio,
        /// apuestas and valores_auxiliares.millon.
        /// </summary>
        public class BoletoScannerEuromillones
        {
            [JsonProperty("juego")]
            public JuegBoletoScanner juego { get; set; }

            [JsonProperty("fecha")]
            public string fecha { get; set; }

            [JsonProperty("numero_sorteos")]
            public string numero_sorteos { get; set; }

            [JsonProperty("apuestas")]
            public IList<ApuestaMillones> apuestas { get; set; }

            [JsonProperty("valores_auxiliares")]
            public ValoresAuxiliaresBoleto valores_auxiliares { get; set; }

            [JsonProperty("precio")]
            public double precio { get; set; }

            [JsonProperty("miniaturas")]
            public IList<Miniatura> miniaturas { get; set; }

            /// <summary>
            /// Game data as typed in the ticket section. Unlike JuegoMillones, its numeric fields
            /// are ints, and its id becomes both the ticket Id and JuegoId.
            /// </summary>
            public class JuegBoletoScanner
            {
                [JsonProperty("id")]
                public int id { get; set; }

                [JsonProperty("selae")]
                public int selae { get; set; }

                [JsonProperty("visible")]
                public int visible { get; set; }

                [JsonProperty("nombre")]
                public string nombre { get; set; }

                [JsonProperty("slug")]
                public string slug { get; set; }

                [JsonProperty("hora_sorteo")]
                public string hora_sorteo { get; set; }

                [JsonProperty("hora_limite_sorteo")]
                public string hora_limite_sorteo { get; set; }

                [JsonProperty("tiene_bote")]
                public int tiene_bote { get; set; }

                [JsonProperty("dias_sorteos")]
                public IList<string> dias_sorteos { get; set; }

                [JsonProperty("tipo_juego")]
                public int tipo_juego { get; set; }

                [JsonProperty("precio")]
                public string precio { get; set; }

                [JsonProperty("pagina_id")]
                public Object pagina_id { get; set; }

                [JsonProperty("imagen")]
                public string imagen { get; set; }
            }

            /// <summary>
            /// Holds only the millon entry, which becomes the Boletos' ElMillon.
            /// </summary>
            public class ValoresAuxiliaresBoleto
            {
                [JsonProperty("millon")]
                public Millon millon { get; set; }
            }

        }





    }

}
