/*
 * Turns ticket, game and result data from the server into text and flags for display, and builds
 * the JSON for the preview purchase URL. obtenerBoleto is the main entry point: it fills every
 * display field of a Boletos in place, using ObtenerNombreSorteo, ObtenerMiniaturaDecimo and
 * CalendarioUtils, and for El Millón and Lluvia de Millones bets it appends to the shared lists in
 * Constants. The purchase path goes through CrearApuestaTodosLosBotesAsync, which fetches the
 * games and picks one draw per game with ObtenerBoteMasAlto. It then formats each game's entry
 * with GenerarJugadaTodosLosBotes, which relies on ObtenerJuegoID for the numeric juego_id.
 * Several methods read Constants.user, so a user must be loaded before they run.
 */
using RalsaRex.Enums;
using RalsaRex.Models;
using RalsaRex.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace RalsaRex.Utils
{
    /// <summary>
    /// All members are static, and the class keeps no fields. State lives in Constants:
    /// obtenerElMillon reads resultadosElMillonList, and obtenerBoleto adds to listaElMillon and
    /// listaLluviaMillones, so calling it twice for the same ticket adds two entries.
    /// </summary>
    public class JuegoUtils
    {
        /// <summary>
        /// Server game ids (juego_id), as in ObtenerNombreSorteo. The games after Quiniela have no
        /// server id here, so their values stay clear of it; 999 is the id the app gives group plays.
        /// Inside this class the name hides the model, which is therefore written Models.Juegos.
        /// </summary>
        public enum Juegos
        {
            Bonoloto = 1,
            Euromillones = 3,
            Primitiva = 4,
            Gordo = 5,
            Navidad = 6,
            Nacional = 7,
            Ninyo = 8,
            ElMillon = 9,
            Quiniela = 11,
            Quintuple = 101,
            /// <summary>
            /// With no explicit value this member becomes 102, and EuroDreams becomes 103, one more
            /// than the member before.
            /// </summary>
            ONCE_Lotería,
            EuroDreams,
            Penya = 999
        }

        /// <summary>
        /// Maps a server juego_id to a display name. Any id without a case returns an empty string,
        /// including the enum values 101, 102, 103 and 999. Id 10 has a name here even though the
        /// enum has no member for it. acortado only affects ids 5 to 8; for example, 7 gives
        /// "Nacional" when acortado is true and "Lotería Nacional" when it is false.
        /// </summary>
        public static string ObtenerNombreSorteo(int id, bool acortado = false)
        {
            switch (id)
            {
                case 1:
                    return "Bonoloto";
                case 3:
                    return "Euromillones";
                case 4:
                    return "La primitiva";
                case 5:
                    if (acortado)
                        return "El Gordo";
                    else
                        return "El Gordo de la Primitiva";
                case 6:
                    if (acortado)
                        return "Navidad";
                    else
                        return "Sorteo de Navidad";
                case 7:
                    if (acortado)
                        return "Nacional";
                    else
                        return "Lotería Nacional";
                case 8:
                    if (acortado)
                        return "El Niño";
                    else
                        return "Sorteo del Niño";
                case 9:
                    return "El Millón";
                case 10:
                    return "Lluvia de Millones";
                case 11:
                    return "La Quiniela";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Finds the El Millón code for the same date as a Euromillones result. It scans
        /// Constants.resultadosElMillonList and stops at the first entry whose fecha equals
        /// euromillones.fecha, then returns that entry's first number. It returns an empty string
        /// when the list is null or no date matches.
        /// </summary>
        public static string obtenerElMillon(Resultados euromillones)
        {
            bool encontrado = false;
            string numero = "";
            if (Constants.resultadosElMillonList != null)
            {
                // The encontrado flag ends the loop at the first match, so with duplicate dates
                // the earliest entry in the list wins.
                for (int y = 0; y < Constants.resultadosElMillonList.Count && encontrado == false; y++)
                {
                    if (Constants.resultadosElMillonList[y].fecha == euromillones.fecha)
                    {
                        encontrado = true;
                        numero = Constants.resultadosElMillonList[y].numeros[0];
                    }
                }
                return numero;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns three strings in a fixed order: the title, the number padded to five digits, and
        /// the prize with a euro sign. Callers read them by position.
        /// </summary>
        public static List<string> obtenerPortadaResultadoLoteriaNacional(Resultados loteria)
        {
            string Titulo;
            string numero;
            string premio;
            // A non-empty special-prize décimo takes priority. In that case the prize comes from
            // premios_loteria_nacional[0]; otherwise the first prize comes from index 1. The list
            // therefore needs at least two entries in the first-prize case.
            if ((loteria.valores_auxiliares.Premioespecial.Decimo != "") && (loteria.valores_auxiliares.Premioespecial.Decimo != null))
            {
                Titulo = "Premio especial";
                numero = loteria.valores_auxiliares.Premioespecial.Decimo;
                premio = loteria.premios_loteria_nacional[0].PremioBillete + "€";
            }
            else
            {
                Titulo = "Primer premio";
                numero = loteria.valores_auxiliares.premio1_loteria;
                premio = loteria.premios_loteria_nacional[1].PremioBillete + "€";
            }
            numero = CrearNumeroString(numero);
            List<string> listado = new List<string>();
            listado.Add(Titulo);
            listado.Add(numero);
            listado.Add(premio);
            return listado;
        }

        /// <summary>
        /// Pads the number on the left with zeros until it has exactly five characters, so "1234"
        /// becomes "01234" and "7" becomes "00007". The loop only adds characters, so it expects
        /// input of at most five characters.
        /// </summary>
        public static string CrearNumeroString(string numero)
        {
            while (numero.Length != 5)
                numero = "0" + numero;
            return numero;
        }

        /// <summary>
        /// Fills the display fields of a ticket in place and returns the same object. The draw time
        /// comes from Sorteo.hora_sorteo, and every flag below compares that moment with today.
        /// Many later steps overwrite Mensaje and CombinacionGanadora, so the order of the blocks
        /// decides which text is shown in the end.
        /// </summary>
        public static Boletos obtenerBoleto(Boletos boletos_json)
        {
            DateTime dt = CalendarioUtils.ObtenerFechaDatetime(boletos_json.FechaSorteo);
            if (boletos_json.Sorteo != null && (!string.IsNullOrEmpty(boletos_json.Sorteo.hora_sorteo)))
            {
                // hora_sorteo is read as hours and minutes separated by a colon. For example,
                // "21:30" adds a 21-hour, 30-minute span to the date. Without a Sorteo or an hour,
                // the draw is taken to be at 22:00.
                dt = dt.Add(new TimeSpan(Convert.ToInt32(boletos_json.Sorteo.hora_sorteo.Split(':')[0]), Convert.ToInt32(boletos_json.Sorteo.hora_sorteo.Split(':')[1]), 0));
            }
            else
            {
                dt = dt.Add(new TimeSpan(22, 00, 0));
            }
            boletos_json.Fecha = CalendarioUtils.ObtenerFechaCuando(dt);
            boletos_json.Nombre = ObtenerNombreSorteo(boletos_json.JuegoId, false);
            // Builds a short label from the day, the first three letters of the month in upper
            // case, and characters 2 to 3 of FechaSorteo. For a yyyy-MM-dd string, those two
            // characters are the last two digits of the year.
            boletos_json.FechaBoleto = dt.Day.ToString() + " " + CalendarioUtils.ObtenerMes(dt.Month).Substring(0, 3).ToUpper() + " " + boletos_json.FechaSorteo.Substring(2, 2);
            // dt includes the draw time while DateTime.Today is midnight, so a draw later today
            // does not count as past. Only draws on earlier days do.
            if (dt < DateTime.Today)
                boletos_json.ApuestaPasada = true;
            else
                boletos_json.ApuestaPasada = false;
            boletos_json.TituloPrecio = ObtenerNombreSorteo(boletos_json.JuegoId, false) + " " + boletos_json.Precio + "€";
            // Ids 6, 7 and 8 are the décimo games: Navidad, Nacional and Niño. Only they get a
            // thumbnail image.
            if (boletos_json.JuegoId == 6 || boletos_json.JuegoId == 7 || boletos_json.JuegoId == 8)
            {
                boletos_json.ImagenDecimo = ObtenerMiniaturaDecimo(boletos_json.Miniaturas);
            }
            // For El Millón tickets, the bets form a range: the first number of the first bet, " a
            // ", then the first number of the last bet. For three bets starting with A1, B2 and
            // C3, the result is "A1 a C3"; a single bet gives just its own code.
            if (boletos_json.JuegoId == 9)
            {
                string numero = "";

                for (int z = 0; z < boletos_json.NumApuestas; z++)
                {
                    if (z == 0)
                        numero = boletos_json.Apuestas[z].numeros[0];
                    else if (z == boletos_json.NumApuestas - 1)
                    {
                        numero = numero + " a " + boletos_json.Apuestas[z].numeros[0];
                    }
                }
                int id;
                // A null related-play id counts as 0, and only a non-zero id records the range in
                // Constants.listaElMillon. That entry's date uses the full month name, unlike the
                // three-letter FechaBoleto.
                if (boletos_json.jugada_relacionada_id == null)
                    id = 0;
                else
                    id = Int32.Parse(boletos_json.jugada_relacionada_id);
                if (id != 0)
                {
                    Constants.listaElMillon.Add(new ElMillon(numero, id, dt.Day.ToString() + " " + CalendarioUtils.ObtenerMes(dt.Month).ToUpper() + " " + boletos_json.FechaSorteo.Substring(2, 2)));
                }
            }
            // Id 10 repeats the El Millón range logic but records it in
            // Constants.listaLluviaMillones.
            if (boletos_json.JuegoId == 10)
            {
                string numero = "";
                for (int z = 0; z < boletos_json.NumApuestas; z++)
                {
                    if (z == 0)
                        numero = boletos_json.Apuestas[z].numeros[0];
                    else if (z == boletos_json.NumApuestas - 1)
                    {
                        numero = numero + " a " + boletos_json.Apuestas[z].numeros[0];
                    }
                }
                int id;
                if (boletos_json.jugada_relacionada_id == null)
                    id = 0;
                else
                    id = Int32.Parse(boletos_json.jugada_relacionada_id);
                if (id != 0)
                {
                    Constants.listaLluviaMillones.Add(new ElMillon(numero, id, dt.Day.ToString() + " " + CalendarioUtils.ObtenerMes(dt.Month).ToUpper() + " " + boletos_json.FechaSorteo.Substring(2, 2)));
                }
            }
            // Sharing is off by default. It is turned on only for draws today or later on tickets
            // owned by the current user, since ClienteId is compared as a string with
            // Constants.user.cliente_id.
            boletos_json.PuedeCompartir = false;
            boletos_json.VisibleRepetir = true;
            boletos_json.TxtCompartir = "COMPARTIR";
            if (dt >= DateTime.Today)
            {
                if (boletos_json.ClienteId.ToString() == Constants.user.cliente_id)
                    boletos_json.PuedeCompartir = true;
            }
            // For décimo games, sharing also needs the delivery method to be "consignacion", so
            // this check can undo the one above.
            if (boletos_json.JuegoId == 6 || boletos_json.JuegoId == 7 || boletos_json.JuegoId == 8)
            {
                if (boletos_json.Pedido.Forma_envio != "consignacion")
                    boletos_json.PuedeCompartir = false;
            }
            if (boletos_json.JuegoId == 11)
                boletos_json.VisibleRepetir = false;
            if (boletos_json.JuegoId == 6 || boletos_json.JuegoId == 7 || boletos_json.JuegoId == 8)
                boletos_json.VisibleRepetir = false;
            boletos_json.PuedeAbonarse = false;
            boletos_json.VisibleAbonarse = true;
            // Subscribing is allowed for the owner on any game except 11, 6 and 8, so Nacional (7)
            // can be subscribed. Both branches set the same label; it becomes "CANCELAR" further
            // down if an active subscription belongs to the user.
            if (boletos_json.ClienteId.ToString() == Constants.user.cliente_id && boletos_json.JuegoId != 11 && boletos_json.JuegoId != 6 && boletos_json.JuegoId != 8)
            {
                boletos_json.PuedeAbonarse = true;
                boletos_json.TxtAbonarse = "ABONARSE";
            }
            else
                boletos_json.TxtAbonarse = "ABONARSE";
            if (boletos_json.JuegoId == 11)
                boletos_json.VisibleAbonarse = false;
            if (boletos_json.NumApuestas > 1)
                boletos_json.Mensaje = "Tiene más jugadas...";
            else
                boletos_json.Mensaje = "Ver detalle de jugada";
            // An empty ValoresJugada is put in place so the Reintegro, Clave, Serie and Pleno_15
            // checks below can read its fields without a null check on the object itself.
            if (boletos_json.valores_jugada == null)
                boletos_json.valores_jugada = new ValoresJugada { Clave = null, Joker = null, Reintegro = null };
            boletos_json.CombinacionGanadora = "";
            if (boletos_json.NumApuestas > 1)
                boletos_json.MasApuestas = true;
            else
                boletos_json.MasApuestas = false;

            // For games other than Quiniela, the summary is the first bet's numbers, each padded
            // to two digits and separated by spaces. For example, "5", "23" and "41" give "05 23
            // 41". Only Apuestas[0] is used, so a ticket must have at least one bet.
            if (boletos_json.JuegoId != 11)
            {
                for (int b = 0; b < boletos_json.Apuestas[0].NumNumeros; b++)
                {
                    if (b == 0)
                    {
                        if (boletos_json.Apuestas[0].numeros[b].Length == 1)
                            boletos_json.CombinacionGanadora = boletos_json.CombinacionGanadora + "0" + boletos_json.Apuestas[0].numeros[b];
                        else
                            boletos_json.CombinacionGanadora = boletos_json.CombinacionGanadora + boletos_json.Apuestas[0].numeros[b];
                    }
                    else
                    {
                        if (boletos_json.Apuestas[0].numeros[b].Length == 1)
                            boletos_json.CombinacionGanadora = boletos_json.CombinacionGanadora + " 0" + boletos_json.Apuestas[0].numeros[b];
                        else
                            boletos_json.CombinacionGanadora = boletos_json.CombinacionGanadora + " " + boletos_json.Apuestas[0].numeros[b];
                    }
                }
            }
            else
            {
                // For Quiniela, every sign of the first bet is followed by a dash, and the pleno
                // al 15 pair is added when both parts exist. For example, signs 1, X, 2 and a
                // pleno of 1 and 2 give "1-X-2-1-2". Without the pleno, the string keeps its final
                // dash.
                for (int b = 0; b < boletos_json.Apuestas[0].NumNumeros; b++)
                {
                    boletos_json.CombinacionGanadora = boletos_json.CombinacionGanadora + boletos_json.Apuestas[0].numeros[b] + "-";
                }

                if (boletos_json.valores_jugada.Pleno_15 != null && boletos_json.valores_jugada.Pleno_15.uno != null && boletos_json.valores_jugada.Pleno_15.dos != null)
                {
                    boletos_json.CombinacionGanadora = boletos_json.CombinacionGanadora + boletos_json.valores_jugada.Pleno_15.uno[0] + "-" + boletos_json.valores_jugada.Pleno_15.dos[0];
                }
            }
            // Primitiva and Bonoloto show the reintegro after "R: ". While it is still unknown, an
            // asterisk is shown and Mensaje is replaced with a message that depends on when the
            // draw falls.
            if (boletos_json.JuegoId == 4 || boletos_json.JuegoId == 1)
            {
                if (boletos_json.valores_jugada.Reintegro != null)
                    boletos_json.CombinacionGanadora = boletos_json.CombinacionGanadora + " R: " + boletos_json.valores_jugada.Reintegro;
                else
                {
                    boletos_json.CombinacionGanadora = boletos_json.CombinacionGanadora + " R: *";
                    // The draw counts as next week when its weekday number from CalendarioUtils is
                    // lower than today's, or when it is seven or more days away. Otherwise the
                    // user is told the value is coming soon. The same test is used for Serie and
                    // Fracción below.
                    if (CalendarioUtils.ObtenerDiaSemanaNum(dt.DayOfWeek) < CalendarioUtils.ObtenerDiaSemanaNum(DateTime.Today.DayOfWeek) || (dt - DateTime.Today).TotalDays >= 7)
                        boletos_json.Mensaje = "Esta jugada se validará la próxima semana";
                    else
                        boletos_json.Mensaje = "El reintegro te lo mandamos enseguida";
                }
            }

            // El Gordo shows its clave number in the same "R: " slot, with an asterisk until the
            // clave is known.
            if (boletos_json.JuegoId == 5)
            {
                if (boletos_json.valores_jugada.Clave != null)
                    boletos_json.CombinacionGanadora = boletos_json.CombinacionGanadora + " R: " + boletos_json.valores_jugada.Clave;
                else
                {
                    boletos_json.CombinacionGanadora = boletos_json.CombinacionGanadora + " R: *";
                    boletos_json.Mensaje = "El número clave te lo validamos enseguida";
                }
            }
            // Only Navidad and Nacional show series and fraction. Niño (8) gets no message from
            // this block.
            if (boletos_json.JuegoId == 7 || boletos_json.JuegoId == 6)
            {
                if (boletos_json.valores_jugada.Serie != null)
                    boletos_json.Mensaje = "Serie " + boletos_json.valores_jugada.Serie + " Fracción " + boletos_json.valores_jugada.Fraccion;
                else
                {
                    if (CalendarioUtils.ObtenerDiaSemanaNum(dt.DayOfWeek) < CalendarioUtils.ObtenerDiaSemanaNum(DateTime.Today.DayOfWeek) || (dt - DateTime.Today).TotalDays >= 7)
                        boletos_json.Mensaje = "Esta jugada no se podrá validar hasta la próxima semana, tenlo en cuenta";
                    else
                        boletos_json.Mensaje = "La serie y fracción te la mandamos enseguida";
                }
            }
            // For a Quiniela with a matchday number, this replaces whatever Mensaje was set above.
            if (boletos_json.JuegoId == 11 && boletos_json.Sorteo != null && !string.IsNullOrWhiteSpace(boletos_json.Sorteo.num_jornada))
                boletos_json.Mensaje = "Jornada nº " + boletos_json.Sorteo.num_jornada;

            // Pads single-digit numbers to two digits in every bet, changing the Apuestas lists in
            // place. The summary was already built with its own padding, so this affects how the
            // individual bets are displayed.
            if (boletos_json.JuegoId != 11)
            {
                for (int y = 0; y < boletos_json.NumApuestas; y++)
                {
                    for (int z = 0; z < boletos_json.Apuestas[y].NumNumeros; z++)
                    {
                        if (boletos_json.Apuestas[y].numeros[z].Length == 1)
                        {
                            boletos_json.Apuestas[y].numeros[z] = "0" + boletos_json.Apuestas[y].numeros[z];
                        }
                    }
                    // Euromillones stars are padded the same way. Only the first bet's stars are
                    // added to the summary, each after " ★ ", so they come after the numbers; for
                    // example, "03 ... 44 ★ 02 ★ 11".
                    if (boletos_json.JuegoId == 3)
                    {
                        if (boletos_json.Apuestas[y] != null && boletos_json.Apuestas[y].valores_auxiliares != null && boletos_json.Apuestas[y].valores_auxiliares.estrellas != null)
                        {
                            for (int z = 0; z < boletos_json.Apuestas[y].valores_auxiliares.estrellas.Count; z++)
                            {
                                if (boletos_json.Apuestas[y].valores_auxiliares.estrellas[z].Length == 1)
                                {
                                    boletos_json.Apuestas[y].valores_auxiliares.estrellas[z] = "0" + boletos_json.Apuestas[y].valores_auxiliares.estrellas[z];
                                }
                                if (y == 0)
                                    boletos_json.CombinacionGanadora = boletos_json.CombinacionGanadora + " ★ " + boletos_json.Apuestas[y].valores_auxiliares.estrellas[z];
                            }
                        }
                    }
                }
            }
            // Missing simulation and invitation objects are replaced with empty ones, so the prize
            // checks and the Invitaciones.Count test below do not hit null.
            if (boletos_json.simulaciones == null)
                boletos_json.simulaciones = new Simulaciones();
            if (boletos_json.Invitaciones == null)
                boletos_json.Invitaciones = new List<Compartir>();
            // A ticket counts as prized when the simulated prize is greater than zero.
            if (boletos_json.simulaciones.Premio > 0)
            {
                boletos_json.Premiado = true;
            }
            else
                boletos_json.Premiado = false;
            boletos_json.CompartidaActiva = false;
            // A ticket that has a Compartida object is marked as shared with or without a prize,
            // and it stays active only while the draw is today or later.
            if (boletos_json.Compartida != null)
            {
                if (boletos_json.simulaciones.Premio > 0)
                    boletos_json.CompartidoConPremio = true;
                else
                    boletos_json.CompartidoSinPremio = true;
                if (!(dt < DateTime.Today))
                    boletos_json.CompartidaActiva = true;
            }
            // A ticket owned by someone else is also marked as shared. For a current draw, the
            // button text becomes "ABANDONAR", so the viewer leaves the group instead of sharing
            // it.
            if (boletos_json.ClienteId.ToString() != Constants.user.cliente_id)
            {
                if (boletos_json.simulaciones.Premio > 0)
                    boletos_json.CompartidoConPremio = true;
                else
                    boletos_json.CompartidoSinPremio = true;
                if (!(dt < DateTime.Today))
                {
                    boletos_json.TxtCompartir = "ABANDONAR";
                    boletos_json.CompartidaActiva = true;
                }
            }
            // Only a subscription that has not been cancelled and belongs to the current user
            // picks a badge. Abonado3 means prized and shared, Abonado2 means exactly one of the
            // two, and Abonado1 means neither. Exactly one of the three is set, and the button
            // text switches to "CANCELAR".
            if (boletos_json.Abono != null && boletos_json.Abono.CanceladoEl == null)
            {
                if (boletos_json.Abono.ClienteId.ToString() == Constants.user.cliente_id)
                {
                    if (boletos_json.Premiado && (boletos_json.CompartidoConPremio || boletos_json.CompartidoSinPremio))
                    {
                        boletos_json.Abonado3 = true;
                    }
                    else if (boletos_json.Premiado || boletos_json.CompartidoConPremio || boletos_json.CompartidoSinPremio)
                    {
                        boletos_json.Abonado2 = true;
                    }
                    else
                    {
                        boletos_json.Abonado1 = true;
                    }
                    boletos_json.TxtAbonarse = "CANCELAR";
                }
            }

            // A ticket without invitations gets one accepted entry named "Yo" with the current
            // user's id, so lists of participants always contain at least the user. Int32.Parse
            // requires cliente_id to be numeric.
            if (boletos_json.Invitaciones.Count == 0)
            {
                Compartir myInvitacion = new Compartir();
                myInvitacion.InvitadoId = Int32.Parse(Constants.user.cliente_id);
                myInvitacion.Aceptada = 1;
                myInvitacion.NombreInvitado = "Yo";
                boletos_json.Invitaciones.Add(myInvitacion);
            }
            return boletos_json;
        }

        /// <summary>
        /// Inverse of ObtenerJuegoID for the eight games both methods know. Ids 9 and 10, and any
        /// other id, give TipoJuego.Desconocido.
        /// </summary>
        public static TipoJuego obtenerTipoJuego(int id)
        {
            switch (id)
            {
                case 1:
                    return TipoJuego.Bonoloto;
                case 3:
                    return TipoJuego.Euromillones;
                case 4:
                    return TipoJuego.Primitiva;
                case 5:
                    return TipoJuego.Gordo;
                case 6:
                    return TipoJuego.Navidad;
                case 7:
                    return TipoJuego.Nacional;
                case 8:
                    return TipoJuego.Ninyo;
                case 11:
                    return TipoJuego.Quiniela;
                default:
                    return TipoJuego.Desconocido;
            }
        }

        /// <summary>
        /// Returns the server juego_id for a game type, using the same ids as ObtenerNombreSorteo.
        /// Desconocido and any other value give 0.
        /// </summary>
        public static int ObtenerJuegoID(TipoJuego juego)
        {
            switch (juego)
            {
                case TipoJuego.Bonoloto:
                    return 1;
                case TipoJuego.Euromillones:
                    return 3;
                case TipoJuego.Primitiva:
                    return 4;
                case TipoJuego.Gordo:
                    return 5;
                case TipoJuego.Navidad:
                    return 6;
                case TipoJuego.Nacional:
                    return 7;
                case TipoJuego.Ninyo:
                    return 8;
                case TipoJuego.Quiniela:
                    return 11;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns the URL of the first thumbnail whose Path contains "emails", built as
        /// DECIMOS_URL + Path + Nombre. A null list or no match gives an empty string.
        /// </summary>
        public static string ObtenerMiniaturaDecimo(List<Miniatura> miniaturas)
        {
            if (miniaturas != null)
            {
                foreach (Miniatura mini in miniaturas)
                {
                    if (mini.Path.Contains("emails"))
                    {
                        return Constants.DECIMOS_URL + mini.Path + mini.Nombre;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Builds the preview URL for one play as a one-element JSON array in the jugadas
        /// parameter. The fechas value is placed inside the sorteos brackets as given, so the
        /// caller must pass quoted dates separated by commas. jugada must likewise already be the
        /// comma-separated bet objects.
        /// </summary>
        public static string CrearUrlCompra(TipoJuego juego, string fechas, string precio, string jugada, int clave)
        {
            string url = ApiUtils.ObtenerApiUrl() + "preview?" + "jugadas=" + "[{";
            url = url + "\"juego_id\":" + JuegoUtils.ObtenerJuegoID(juego) + ",";
            url = url + "\"sorteos\":[" + fechas + "],";
            // A decimal comma is turned into a dot so the price stays a valid JSON number. For
            // example, "2,50" becomes 2.50.
            url = url + "\"precio\":" + precio.Replace(',', '.') + ",";
            url = url + "\"abono\":false,";
            // Only El Gordo carries a clave field; the clave argument is ignored for every other
            // game.
            if (juego == TipoJuego.Gordo)
            {
                url = url + "\"clave\":" + clave + ",";
            }
            url = url + "\"apuestas\":[" + jugada + "]}]";
            return url;
        }

        /// <summary>
        /// Builds one preview URL that buys random bets for Bonoloto, Primitiva, Euromillones and
        /// El Gordo, each on its draw with the highest jackpot. Each game group must contain at
        /// least one draw from the service, because ObtenerBoteMasAlto calls First on the list when
        /// no jackpot parses above zero.
        /// </summary>
        public static async Task<string> CrearApuestaTodosLosBotesAsync(int numeroJugadas)
        {
            List<Models.Juegos> listJuegos = await new JuegosService().ObtenerJuegos(-1);
            ObservableCollection<Models.Juegos> listBonoloto = new ObservableCollection<Models.Juegos>();
            ObservableCollection<Models.Juegos> listPrimitiva = new ObservableCollection<Models.Juegos>();
            ObservableCollection<Models.Juegos> listEuromillones = new ObservableCollection<Models.Juegos>();
            ObservableCollection<Models.Juegos> listGordo = new ObservableCollection<Models.Juegos>();
            
            //Primero ordenamos por tipo de Juego
            foreach (Models.Juegos juego in listJuegos)
            {
                if (juego.juego_id == 1)
                {
                    listBonoloto.Add(juego);
                }
                else if (juego.juego_id == 3)
                {
                    listEuromillones.Add(juego);
                }
                else if (juego.juego_id == 4)
                {
                    listPrimitiva.Add(juego);
                }
                else if (juego.juego_id == 5)
                {
                    listGordo.Add(juego);
                }
            }
            Models.Juegos boteBonoloto = ObtenerBoteMasAlto(listBonoloto);
            Models.Juegos botePrimitiva = ObtenerBoteMasAlto(listPrimitiva);
            Models.Juegos boteEuromillon = ObtenerBoteMasAlto(listEuromillones);
            Models.Juegos boteGordo = ObtenerBoteMasAlto(listGordo);
            
            string combinacion = "";
            string fecha = "";
            string precio = "";
            List<int> jugadaCasillasAleatorio = new List<int>();
            List<int> jugadaCasillasAleatorioEstrellas = new List<int>();
            int boletos = 0;
            List<string> combinacionesNumeros = new List<string>();
            // Bonoloto gets two bets when one is asked for and the requested count otherwise. So
            // numeroJugadas = 1 gives Bonoloto two bets and a price of PrecioBonoloto * 2, while
            // the other three games get one bet each.
            int numJugadasBonoloto = numeroJugadas == 1 ? 2 : numeroJugadas;
            String bonolotoString = "";
            string primitivaString = "";
            string euromillonString = "";
            string gordoString = "";
            string gordoClave = "0";
            //Bonoloto
            do
            {
                // Each bet waits one millisecond before its numbers are drawn. The do-while always
                // generates at least one bet, even when numeroJugadas is 0 or less.
                await Task.Delay(1);
                List<int> numerosAleatorio = TableroUtils.BonolotoPrimitivaAleatorio(6);
                for (int y = 0; y < 6; y++)
                {
                    jugadaCasillasAleatorio.Add(numerosAleatorio[y]);
                }
                // The numbers are sorted before being written, so each bet object lists them in
                // ascending order, as in {"numeros":[3,11,19,27,34,48]}. The shared list is
                // cleared after each bet so the next bet starts empty.
                jugadaCasillasAleatorio.Sort();
                combinacionesNumeros.Add("{\"numeros\":[" + String.Join(",", jugadaCasillasAleatorio.ToArray()) + "]}");
                boletos++;
                jugadaCasillasAleatorio.Clear();
            } while (boletos < numJugadasBonoloto);
            combinacion = String.Join(",", combinacionesNumeros.ToArray());
            fecha = boteBonoloto.fecha;
            // The total price is the unit price times the number of bets, as text. Any decimal
            // comma it gets from the current culture is converted to a dot in
            // GenerarJugadaTodosLosBotes.
            precio = (Constants.PrecioBonoloto * numJugadasBonoloto).ToString();
            bonolotoString = GenerarJugadaTodosLosBotes(TipoJuego.Bonoloto, fecha, precio, combinacion, 0);

            //Primitiva
            boletos = 0;
            combinacionesNumeros.Clear();

            do
            {
                await Task.Delay(1);
                List<int> numerosAleatorio = TableroUtils.BonolotoPrimitivaAleatorio(6);
                for (int y = 0; y < 6; y++)
                {
                    jugadaCasillasAleatorio.Add(numerosAleatorio[y]);
                }
                jugadaCasillasAleatorio.Sort();
                combinacionesNumeros.Add("{\"numeros\":[" + String.Join(",", jugadaCasillasAleatorio.ToArray()) + "]}");
                boletos++;
                jugadaCasillasAleatorio.Clear();
            } while (boletos < numeroJugadas);
            combinacion = String.Join(",", combinacionesNumeros.ToArray());
            fecha = botePrimitiva.fecha;
            precio = (Constants.PrecioPrimitiva * numeroJugadas).ToString();
            primitivaString = GenerarJugadaTodosLosBotes(TipoJuego.Primitiva, fecha, precio, combinacion, 0);

            //Euromillon
            boletos = 0;
            combinacionesNumeros.Clear();

            do
            {
                await Task.Delay(1);
                List<int> numerosAleatorio = TableroUtils.EuromillonesAleatorio(5);
                List<int> estrellasAleatorio;
                for (int y = 0; y < 5; y++)
                {
                    jugadaCasillasAleatorio.Add(numerosAleatorio[y]);
                }
                // Only the first two values from EuromillonesEstrellasAleatorio are kept as the
                // two stars, sorted separately from the five numbers.
                estrellasAleatorio = TableroUtils.EuromillonesEstrellasAleatorio(5);
                for (int y = 0; y < 2; y++)
                {
                    jugadaCasillasAleatorioEstrellas.Add(estrellasAleatorio[y]);
                }
                jugadaCasillasAleatorio.Sort();
                jugadaCasillasAleatorioEstrellas.Sort();
                combinacionesNumeros.Add("{\"numeros\":[" + String.Join(",", jugadaCasillasAleatorio.ToArray()) + "],\"estrellas\":[" + String.Join(",", jugadaCasillasAleatorioEstrellas.ToArray()) + "]}");
                boletos++;
                jugadaCasillasAleatorio.Clear();
                jugadaCasillasAleatorioEstrellas.Clear();
            } while (boletos < numeroJugadas);
            combinacion = String.Join(",", combinacionesNumeros.ToArray());
            fecha = boteEuromillon.fecha;
            precio = (Constants.PrecioEuromillones * numeroJugadas).ToString();
            euromillonString = GenerarJugadaTodosLosBotes(TipoJuego.Euromillones, fecha, precio, combinacion, 0);

            //Gordo
            boletos = 0;
            combinacionesNumeros.Clear();
            
            do
            {
                await Task.Delay(1);
                List<int> numerosAleatorio = TableroUtils.ElGordoAleatorio(5);
                for (int y = 0; y < 5; y++)
                {
                    jugadaCasillasAleatorio.Add(numerosAleatorio[y]);
                }
                jugadaCasillasAleatorio.Sort();
                // ElGordoAleatorio returns at least six values: the first five are the bet and
                // index 5 is the clave. The variable is overwritten on each pass, so the clave
                // sent is the one from the last bet generated.
                gordoClave = numerosAleatorio[5].ToString();
                combinacionesNumeros.Add("{\"numeros\":[" + String.Join(",", jugadaCasillasAleatorio.ToArray()) + "]}");
                boletos++;
                jugadaCasillasAleatorio.Clear();
            } while (boletos < numeroJugadas);
            combinacion = String.Join(",", combinacionesNumeros.ToArray());
            fecha = boteGordo.fecha;
            precio = (Constants.PrecioElGordo * numeroJugadas).ToString();
            gordoString = GenerarJugadaTodosLosBotes(TipoJuego.Gordo, fecha, precio, combinacion, Int32.Parse(gordoClave));
            // The four game objects always appear in this order inside one JSON array: Bonoloto,
            // Primitiva, Euromillones, El Gordo.
            string jugadas = "[" + bonolotoString + "," + primitivaString + "," + euromillonString + "," + gordoString + "]";
            return ApiUtils.ObtenerApiUrl() + "preview?" + "jugadas=" + jugadas;
        }

        /// <summary>
        /// Same JSON object as CrearUrlCompra writes, without the URL or the surrounding array. The
        /// single fecha is quoted here, so the caller passes a bare date.
        /// </summary>
        public static string GenerarJugadaTodosLosBotes(TipoJuego juego, string fecha, string precio, string jugada, int clave)
        {
            string jugadaJson = "{";
            jugadaJson = jugadaJson + "\"juego_id\":" + JuegoUtils.ObtenerJuegoID(juego) + ",";
            jugadaJson = jugadaJson + "\"sorteos\":[\"" + fecha + "\"],";
            jugadaJson = jugadaJson + "\"precio\":" + precio.Replace(',', '.') + ",";
            jugadaJson = jugadaJson + "\"abono\":false,";
            if (juego == TipoJuego.Gordo)
            {
                jugadaJson = jugadaJson + "\"clave\":" + clave + ",";
            }
            jugadaJson = jugadaJson + "\"apuestas\":[" + jugada + "]}";
            return jugadaJson;
        }

        /// <summary>
        /// Returns a copy of the list with the highest-jackpot game moved to the front, while the
        /// other games keep their order. For example, jackpots of 10, 40 and 25 give the order 40,
        /// 10, 25. An empty list returns an empty list.
        /// </summary>
        public static List<Models.Juegos> OrdenarListadoJuegosPorBote(List<Models.Juegos> list)
        {
            ObservableCollection<Models.Juegos> listado = new ObservableCollection<Models.Juegos>();
            foreach (Models.Juegos juego in list)
            {
                listado.Add(juego);
            }
            if (listado.Count > 0)
            {
                // ObtenerBoteMasAlto always returns an element of a non-empty list, so IndexOf
                // finds it.
                listado.Move(listado.IndexOf(ObtenerBoteMasAlto(listado)), 0);
            }
            return listado.ToList<Models.Juegos>();
        }

        /// <summary>
        /// Returns the game with the largest jackpot among those with TieneBote, parsing bote with
        /// Double.Parse in the current culture. Ties keep the earlier game because the comparison
        /// is strict; for example, jackpots "10", "25", "25" return the second game. When no
        /// jackpot parses to more than 0, the first game of the list is returned, and an empty list
        /// makes First throw.
        /// </summary>
        public static Models.Juegos ObtenerBoteMasAlto(ObservableCollection<Models.Juegos> list)
        {
            double bote = 0;
            Models.Juegos actual = new Models.Juegos();
            foreach (Models.Juegos juego in list)
            {
                if (juego.TieneBote)
                {
                    try
                    {
                        double boteNumerico = Double.Parse(juego.bote);
                        if (boteNumerico > bote)
                        {
                            bote = boteNumerico;
                            actual = juego;
                        }
                    }
                    catch
                    {
                        if (1 > bote)
                        {
                            actual = juego;
                        }
                    }
                }
            }
            if (bote == 0)
            {
                return list.First();
            }
            else
            {
                return actual;
            }
        }

        /// <summary>
        /// Decides whether a single Bonoloto bet covers every day from fecha up to the end of that
        /// week. It needs exactly numSorteos dates in fechasList, one for each consecutive calendar
        /// day starting at fecha, written as yyyy-MM-dd in the invariant culture. More than one bet
        /// always returns true.
        /// </summary>
        public static bool CheckBonolotoSemanal(string fecha, int numeroApuestas, List<String> fechasList)
        {
            DayOfWeek dia = CalendarioUtils.ObtenerFechaDatetime(fecha).DayOfWeek;
            int numSorteos = 0;
            bool todos = true;
            bool todosApostados = false;
            // numSorteos counts the days from fecha through Saturday, counting fecha itself.
            // Saturday gives 1 and Monday gives 6, while Sunday gives 7, which runs through the
            // following Saturday.
            switch (dia)
            {
                case DayOfWeek.Saturday:
                    numSorteos = 1;
                    break;
                case DayOfWeek.Friday:
                    numSorteos = 2;
                    break;
                case DayOfWeek.Thursday:
                    numSorteos = 3;
                    break;
                case DayOfWeek.Wednesday:
                    numSorteos = 4;
                    break;
                case DayOfWeek.Tuesday:
                    numSorteos = 5;
                    break;
                case DayOfWeek.Monday:
                    numSorteos = 6;
                    break;
                case DayOfWeek.Sunday:
                    numSorteos = 7;
                    break;
            }
            if (numeroApuestas == 1)
            {
                if (fechasList.Count != numSorteos)
                {
                    todosApostados = false;
                }
                else
                {
                    // The loop stops at the first missing day. For example, a Thursday fecha needs
                    // Thursday, Friday and Saturday all in fechasList; the count check above
                    // already rejects lists that are longer or shorter.
                    for (int i = 0; i < numSorteos && todos; i++)
                    {
                        if (!fechasList.Contains(CalendarioUtils.ObtenerFechaDatetime(fecha).AddDays(i).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)))
                        {
                            todos = false;
                        }
                    }
                    if (todos)
                    {
                        todosApostados = true;
                    }
                    else
                    {
                        todosApostados = false;
                    }
                }
            }
            else
            {
                todosApostados = true;
            }
            // The product 0.5 × numeroApuestas × fechasList.Count equals 0.5 only when there is
            // one bet on one date, so a single Saturday bet returns false even though it covers
            // its week.
            if (todosApostados && 0.5 * numeroApuestas * fechasList.Count == 0.5)
            {
                todosApostados = false;
            }
            return todosApostados;
        }
    }
}
