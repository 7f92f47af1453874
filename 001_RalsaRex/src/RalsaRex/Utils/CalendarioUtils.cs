/*
 * Converts between DateTime values, date strings and Spanish text for weekdays and months. Two
 * lookup methods supply the full day and month names. The short forms take the first three letters
 * of those names, and the formatting methods combine the names with plain or zero-padded numbers.
 * The parsing methods use fixed patterns with the invariant culture, so input that doesn't match
 * its pattern throws. All members are static and share no state.
 */
using System;
using System.Globalization;

namespace RalsaRex.Utils
{
    public class CalendarioUtils
    {
        /// <summary>
        /// Takes the first three letters of the full name, keeping any accent, so Wednesday gives
        /// "Mié" and Saturday gives "Sáb".
        /// </summary>
        public static String ObtenerDiaSemana(DayOfWeek fecha)
        {
            return ObtenerDiaSemanaEntero(fecha).Substring(0, 3);
        }

        /// <summary>
        /// Any value not matched above falls through to "Domingo", including Sunday and any value
        /// outside the enum.
        /// </summary>
        public static String ObtenerDiaSemanaEntero(DayOfWeek fecha)
        {
            if (fecha == DayOfWeek.Monday)
                return "Lunes";
            else if (fecha == DayOfWeek.Tuesday)
                return "Martes";
            else if (fecha == DayOfWeek.Wednesday)
                return "Miércoles";
            else if (fecha == DayOfWeek.Thursday)
                return "Jueves";
            else if (fecha == DayOfWeek.Friday)
                return "Viernes";
            else if (fecha == DayOfWeek.Saturday)
                return "Sábado";
            else
                return "Domingo";
        }

        /// <summary>
        /// Counts from Monday as 1 to Sunday as 7, unlike DayOfWeek where Sunday is 0; any
        /// unmatched value also gives 7.
        /// </summary>
        public static int ObtenerDiaSemanaNum(DayOfWeek fecha)
        {
            if (fecha == DayOfWeek.Monday)
                return 1;
            else if (fecha == DayOfWeek.Tuesday)
                return 2;
            else if (fecha == DayOfWeek.Wednesday)
                return 3;
            else if (fecha == DayOfWeek.Thursday)
                return 4;
            else if (fecha == DayOfWeek.Friday)
                return 5;
            else if (fecha == DayOfWeek.Saturday)
                return 6;
            else
                return 7;
        }

        /// <summary>
        /// Pads days 1 to 9 with a leading zero, so day 5 gives "05", while days 10 to 31 are
        /// returned as they are.
        /// </summary>
        public static String ObtenerDiaDosDigitos(DateTime fecha)
        {
            if (fecha.Day < 10)
            {
                return "0" + fecha.Day;
            }
            else
            {
                return "" + fecha.Day;
            }
        }

        public static String ObtenerMes(int mes)
        {
            // Cuts the full name, lowercases it with the current culture and adds a period, so 9
            // gives "sep.".
            return ObtenerMesEntero(mes).Substring(0, 3).ToLower() + ".";
        }

        /// <summary>
        /// Any value outside 1 to 11, such as 0, 13 or a negative number, returns "Diciembre".
        /// </summary>
        public static String ObtenerMesEntero(int mes)
        {
            if (mes == 1)
            {
                return "Enero";
            }
            else if (mes == 2)
            {
                return "Febrero";
            }
            else if (mes == 3)
            {
                return "Marzo";
            }
            else if (mes == 4)
            {
                return "Abril";
            }
            else if (mes == 5)
            {
                return "Mayo";
            }
            else if (mes == 6)
            {
                return "Junio";
            }
            else if (mes == 7)
            {
                return "Julio";
            }
            else if (mes == 8)
            {
                return "Agosto";
            }
            else if (mes == 9)
            {
                return "Septiembre";
            }
            else if (mes == 10)
            {
                return "Octubre";
            }
            else if (mes == 11)
            {
                return "Noviembre";
            }
            else
            {
                return "Diciembre";
            }
        }

        public static string ObtenerFechaCuando(DateTime fechaJuego)
        {
            // TotalDays is fractional when fechaJuego has a time of day, so the exact matches
            // below apply only to midnight values; tomorrow at 18:00 gives 1.75 and falls to the
            // last branch.
            double diasDif = (fechaJuego - DateTime.Today).TotalDays;
            if (diasDif == 0)
            {
                return "Hoy";
            }
            else if (diasDif == 1)
            {
                return "Mañana";
            }
            else if (diasDif == -1)
            {
                return "Ayer";
            }
            else
            {
                // For example, day 14 of month 3 falling on a Friday gives "Vie, 14 mar.".
                return ObtenerDiaSemana(fechaJuego.DayOfWeek) + ", " + fechaJuego.Day + " " + ObtenerMes(fechaJuego.Month);
            }
        }

        public static DateTime ObtenerFechaDatetime(String fecha)
        {
            // A null input gives the current date with its time of day, while a parsed value
            // always has a midnight time.
            if (fecha == null)
                return DateTime.Now;
            else
                return DateTime.ParseExact(fecha, "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public static String ObtenerFechaDatetimeHora(String fecha)
        {
            // The hour is not padded but the minute is, so 09:05 on day 3 of month 2 gives "Hasta
            // 3 de feb. a las 9:05h".
            DateTime fechatemp = DateTime.ParseExact(fecha, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return "Hasta " + fechatemp.Day + " de " + ObtenerMes(fechatemp.Month) + " a las " + fechatemp.Hour + ":" + fechatemp.Minute.ToString("00") + "h";
        }

        public static String ObtenerFechaStringConGuiones(DateTime date)
        {
            // No part is padded, so month 3 and day 7 produce "-3-7" after the year.
            return date.Year + "-" + date.Month + "-" + date.Day;
        }

        public static String ObtenerFechaStringEspanya(DateTime date)
        {
            string dia;
            if (date.Day < 10)
            {
                dia = "0" + date.Day;
            }
            else
            {
                dia = "" + date.Day;
            }

            string mes;
            if (date.Month < 10)
            {
                mes = "0" + date.Month;
            }
            else
            {
                mes = "" + date.Month;
            }

            // Gives day/month/year with two-digit day and month, for example "07/03/" followed by
            // the year.
            return dia + "/" + mes + "/" + date.Year;
        }

        public static String ObtenerFechaCompleta(DateTime fecha)
        {
            // Uses full names, so a Friday the 14th of month 3 gives "Viernes, 14 de Marzo de"
            // followed by the year.
            return "" + ObtenerDiaSemanaEntero(fecha.DayOfWeek) + ", " + fecha.Day + " de " + ObtenerMesEntero(fecha.Month) + " de " + fecha.Year;
        }
        public static string ObtenerDiaHora(string fecha)
        {
            // Expects day/month/year, then " - ", then a 24-hour time; the result keeps the hour
            // unpadded, so 18:05 on a Friday gives "Viernes 18:05".
            DateTime fechatemp = DateTime.ParseExact(fecha, "dd/MM/y - HH:mm", CultureInfo.InvariantCulture);
            return ObtenerDiaSemanaEntero(fechatemp.DayOfWeek) + " " + fechatemp.Hour + ":" + fechatemp.Minute.ToString("00");
        }
        public static string ObtenerFechaSimplificada(String fecha)
        {
            // Uses the same pattern as ObtenerDiaHora, but the parsed time is dropped; day 4 of
            // month 3 gives "04 Marzo" followed by the year.
            DateTime fechatemp = DateTime.ParseExact(fecha, "dd/MM/y - HH:mm", CultureInfo.InvariantCulture);
            return ObtenerDiaDosDigitos(fechatemp) + " " + ObtenerMesEntero(fechatemp.Month) + " " + fechatemp.Year;
        }
    }
}
