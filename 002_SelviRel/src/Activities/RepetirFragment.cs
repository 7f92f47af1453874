/*
 * Shows a dialog for buying again a lottery ticket (Boletos) the user already played. The user
 * picks the same or random numbers, and either the remaining draws of the week or only the next
 * draw. OnCreate loads the upcoming draws for the game and works out from the weekday and hour how
 * many are still open. It then packs prices, draw dates and JSON bet lists into the listaAux
 * string list. OnCreateView wires the buttons; their highlight colour and the _semanal flag hold
 * the user's choice. RepetirJugada reads those choices and listaAux, checks the balance and opens
 * the payment screen, whose result comes back through OnActivityResult.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using RalsaRex.Services;
using RalsaRex.Utils;
using System.Threading.Tasks;
using RalsaRex.Models;
using RalsaRex;
using Android.Graphics;
using Android.Graphics.Drawables;
using CalnoNex.Models;
using Newtonsoft.Json;

namespace SelviRel.Activities
{

    public class RepetirFragment : DialogFragment
    {
        /// <summary>
        /// Ticket being repeated. The one-argument constructor sets it; after recreation OnCreate
        /// rebuilds it from Arguments.
        /// </summary>
        Boletos jugada;
        /// <summary>
        /// Both services are static, so creating any new instance of this dialog replaces the
        /// services seen by every instance.
        /// </summary>
        private static IUsuarioService _UserService;
        private static IJuegosService _GameService;
        /// <summary>
        /// Fifteen strings, read by position. 0 is the game id, 1 the next-draw price and 2 the
        /// total for all draws taken. 3 is the first draw date and 4 all draw dates. 5 holds the
        /// same bets, 6 the clave and 7 the joker flag (1 or 0). 8 is the same bets plus the extra
        /// Bonoloto bet, 9 the random bets and 10 the random bets plus the extra bet. 11 is
        /// ProximoSorteo, 12 and 13 the formatted dates, and 14 the Lotería Nacional number.
        /// </summary>
        private List<string> listaAux;
        private Button MismosNumeros;
        private Button AleatorioNumeros;
        private Button TodaSemana;
        private Button ProximoJuego;
        private TextView ImportePrevioJuego;
        private TextView SaldoPrevioJuego;
        /// <summary>
        /// Set only for a Bonoloto ticket whose Precio is below 1. In that case the next-draw
        /// option carries an extra random bet and costs 0.50 more.
        /// </summary>
        private bool BonolotoEspecial =false;
        private bool _aleatorio;
        /// <summary>
        /// True buys every draw taken in OnCreate (dates listaAux[4], price listaAux[2]). False
        /// buys only the first draw (listaAux[3], listaAux[1]). OnCreate sets it to true.
        /// </summary>
        private bool _semanal;
        /// <summary>
        /// Set in OnCreate when only the next draw is offered for the current day and hour.
        /// </summary>
        private bool ProximoSorteo;

        private View view;

        public EventHandler SorteoHandler
        {
            get;
            set;
        }
        /// <summary>
        /// Runs on any returning activity; only a paid purchase (Ok) shows the confirmation text
        /// for the game, opens the detail screen with request code 4 and closes the dialog.
        /// </summary>
        public override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            Intent intent = null;

            var _JugadaGlobal = Constants.ultimaJugadaComprada;
            var _JuegoID = jugada.JuegoId;

            //Lanzar jugada
            var result = resultCode == Result.Ok;
            var Resultado = "";

            // Picks the detail screen and the confirmation text by game id. Ids 6, 7 and 8 share
            // the text about décimos, and id 11 gets a bare confirmation.
            switch (_JuegoID)
            {
                case 1:
                    intent = new Intent(Activity, typeof(Detail.MultiDetail));
                    Resultado = "¡Compra realizada! En cuanto validemos tu jugada te enviaremos el reintegro. ¡Mucha suerte!";
                    break;
                case 3:
                    intent = new Intent(Activity, typeof(Detail.MultiDetail));
                    Resultado = "¡Compra realizada! En cuanto validemos tu jugada te enviaremos el número del millón. ¡Mucha suerte!";
                    break;
                case 4:
                    intent = new Intent(Activity, typeof(Detail.MultiDetail));
                    Resultado = "¡Compra realizada! En cuanto validemos tu jugada te enviaremos el reintegro. ¡Mucha suerte!";
                    break;
                case 5:
                    intent = new Intent(Activity, typeof(Detail.MultiDetail));
                    Resultado = "¡Compra realizada! En cuanto validemos tu jugada te enviaremos el reintegro. ¡Mucha suerte!";
                    break;
                case 6:
                    intent = new Intent(Activity, typeof(Detail.MultiDetail));
                    Resultado = "¡Compra realizada! En cuanto validemos tus décimos te enviaremos la serie y fracción. ¡Mucha suerte!";
                    break;
                case 7:
                    intent = new Intent(Activity, typeof(Detail.MultiDetail));
                    Resultado = "¡Compra realizada! En cuanto validemos tus décimos te enviaremos la serie y fracción. ¡Mucha suerte!";
                    break;
                case 8:
                    intent = new Intent(Activity, typeof(Detail.MultiDetail));
                    Resultado = "¡Compra realizada! En cuanto validemos tus décimos te enviaremos la serie y fracción. ¡Mucha suerte!";
                    break;
                case 11:
                    intent = new Intent(Activity, typeof(Detail.MultiDetail));
                    Resultado = "¡Compra realizada!";
                    break;
            }
            // A cancelled or failed payment does nothing here, so the dialog stays open and the
            // user can choose again.
            if (result)
            {
                Toast.MakeText(Activity, Resultado, ToastLength.Long).Show();
                // The detail activity receives the game id in the juegoID extra.
                intent.PutExtra("juegoID", _JuegoID);
                StartActivityForResult(intent, 4);
                Dismiss();
            }


        }
        /// <summary>
        /// Constructor used to show the dialog. It chains to the parameterless one, so the services
        /// exist before jugada is stored.
        /// </summary>
        public RepetirFragment(Boletos jugada) : this()
        {
            this.jugada = jugada;
            // The ticket is kept in Arguments too, so a dialog that Android recreates after a
            // rotation or a process restore gets it back in OnCreate.
            Arguments = new Bundle();
            Arguments.PutString("jugada", JsonConvert.SerializeObject(jugada));
        }

        /// <summary>
        /// Android uses this constructor when it recreates the fragment. jugada is then null until
        /// OnCreate reads it back from Arguments.
        /// </summary>
        public RepetirFragment()
        {
            _UserService = new UsuarioService();
            _GameService = new JuegosService();
        }


        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {

            return base.OnCreateDialog(savedInstanceState);
        }
        /// <summary>
        /// This is async void, so Android continues creating the view while the draws load.
        /// listaAux stays null until this method finishes, and the click handlers that read it
        /// ignore taps until then.
        /// </summary>
        public async override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);
            // On a fresh dialog jugada already came from the constructor. After recreation it is
            // null and is deserialized from the JSON saved in Arguments.
            jugada = jugada ?? JsonConvert.DeserializeObject<Boletos>(Arguments.GetString("jugada"));
            // Records a page view named Repetir jugada.
            GASConnect.GetGASInstance().Track_App_Page("Repetir jugada ");
            DateTime thisDay = DateTime.Today;

            int sorteosRestantes = 0;
            int boletos = 0;
            ProximoSorteo = false;
            _semanal = true;
            int _joker = 0;
            // Sum of jugada.Precio over the draws actually taken. For Navidad and Niño it is
            // instead the second draw's price.
            Double PrecioTotal = 0;
            string ProximaFecha = "";
            string ProximaFecha2 = "";

            string numLoteriaNacional = ""; // Solo para loteria nacional
            // These lists hold JSON fragments. They are joined with commas at the end into the
            // sorteos and apuestas arrays of the preview request.
            var listaAuxFechas = new List<string>(); //Juegos
            var listaAuxApuestas = new List<string>();
            var listaAuxApuestasINT = new List<int>();
            var listaAuxApuestasAleatorio = new List<string>();

            var listaAuxApuestasEstrellasINT = new List<int>();
            var _Clave = jugada.valores_jugada.Clave;
            BonolotoEspecial = false; //Repetir 5 apuestas 1 euro
            var listaAuxApuestasBonolotoEspecial = new List<string>();
            var listaAuxApuestasBonolotoEspecialAleatorio = new List<string>();


            // This list is indexed from 0 as the upcoming draws in date order. The loops below
            // take the first sorteosRestantes entries.
            var juegos = await _GameService.ObtenerJuegos(jugada.JuegoId);


            // sorteosRestantes is how many upcoming draws remain this week. ProximoSorteo marks that only the
            // next draw is offered, so "whole week" is no different from "next draw". At 20:00 or
            // later, the current day's draw is treated as closed.
            if (jugada.JuegoId == (int)JuegoUtils.Juegos.Primitiva) //Fecha busco por dia y sin hora
            {
                switch (thisDay.DayOfWeek)//Lunes = 1 OK
                {
                    case DayOfWeek.Thursday://Jueves = 4
                        // Example: Thursday at 21:00 gives 1 draw, and Thursday at 10:00 gives 2.
                        if (int.Parse(DateTime.Now.ToString("HH")) >= 20) { sorteosRestantes = 1; }
                        else { sorteosRestantes = 2; }
                        break;
                    case DayOfWeek.Saturday: //Sabado = 6
                        // From 20:00 on Saturday the count goes back up to 2, but ProximoSorteo
                        // stays true.
                        if (int.Parse(DateTime.Now.ToString("HH")) >= 20) { sorteosRestantes = 2; }
                        else { sorteosRestantes = 1; }
                        ProximoSorteo = true;
                        break;
                    case DayOfWeek.Friday://Viernes = 5
                        sorteosRestantes = 1;
                        ProximoSorteo = true;
                        break;
                    default:
                        sorteosRestantes = 2;
                        break;
                }
                // Takes the smaller of the draws returned and sorteosRestantes. Each draw taken
                // adds its quoted date and one jugada.Precio. ProximaFecha ends up as the last
                // draw taken, with characters 8-9, 5-6 and 2-3 of the yyyy-MM-dd date rearranged
                // as dd/MM/yy.
                for (int i = 0; i < juegos.Count && i < sorteosRestantes; i++)
                {

                    listaAuxFechas.Add("\"" + juegos[i].fecha + "\"");
                    ProximaFecha = juegos[i].fecha.Substring(8, 2) + "/" + juegos[i].fecha.Substring(5, 2) + "/" + juegos[i].fecha.Substring(2, 2);
                    PrecioTotal = PrecioTotal + jugada.Precio;
                }

                // The do-while runs once before NumApuestas is checked, so Apuestas[0] is always
                // read. Each bet yields its stored numbers as a JSON object plus a random set of
                // the same size, sorted ascending. Stored numbers keep their order, and
                // Int32.Parse throws on any entry that is not an integer.
                do
                {
                    for (var j = 0; j < jugada.Apuestas[boletos].numeros.Count; j++)
                    { listaAuxApuestasINT.Add(Int32.Parse(jugada.Apuestas[boletos].numeros[j])); }
                    listaAuxApuestas.Add("{\"numeros\":[" + String.Join(",", listaAuxApuestasINT.ToArray()) + "]}");
                    // listaAuxApuestasINT is a scratch buffer shared by every step. It is cleared
                    // after each use so the next JSON object starts empty.
                    listaAuxApuestasINT.Clear();

                    var numerosAleatorios = TableroUtils.BonolotoPrimitivaAleatorio(jugada.Apuestas[boletos].numeros.Count);
                    for (var j = 0; j < jugada.Apuestas[boletos].numeros.Count; j++)
                    { listaAuxApuestasINT.Add(numerosAleatorios[j]); }
                    listaAuxApuestasINT.Sort();
                    listaAuxApuestasAleatorio.Add("{\"numeros\":[" + String.Join(",", listaAuxApuestasINT.ToArray()) + "]}");
                    listaAuxApuestasINT.Clear();
                    numerosAleatorios.Clear();
                    boletos++;
                    // Yields once per bet so the UI thread can handle other messages during the
                    // loop.
                    await Task.Delay(1);
                } while (boletos < jugada.NumApuestas);
            }
            else if (jugada.JuegoId == (int)JuegoUtils.Juegos.Gordo) //Fecha busco por dia y sin hora
            {
                // For this game only the next draw is ever offered.
                sorteosRestantes = 1;
                ProximoSorteo = true;
                for (int i = 0; i < juegos.Count && i < sorteosRestantes; i++)
                {

                    listaAuxFechas.Add("\"" + juegos[i].fecha + "\"");
                    PrecioTotal = PrecioTotal + jugada.Precio;
                    ProximaFecha = juegos[i].fecha.Substring(8, 2) + "/" + juegos[i].fecha.Substring(5, 2) + "/" + juegos[i].fecha.Substring(2, 2);

                }
                do
                {
                    for (var j = 0; j < jugada.Apuestas[boletos].numeros.Count; j++)
                    { listaAuxApuestasINT.Add(Int32.Parse(jugada.Apuestas[boletos].numeros[j])); }
                    listaAuxApuestas.Add("{\"numeros\":[" + String.Join(",", listaAuxApuestasINT.ToArray()) + "]}");
                    _Clave = jugada.valores_jugada.Clave;
                    listaAuxApuestasINT.Clear();

                    // Random numbers for this game come from their own generator, sized to each
                    // stored bet.
                    var numerosAleatorios = TableroUtils.ElGordoAleatorio(jugada.Apuestas[boletos].numeros.Count);
                    for (var j = 0; j < jugada.Apuestas[boletos].numeros.Count; j++)
                    { listaAuxApuestasINT.Add(numerosAleatorios[j]); }
                    listaAuxApuestasINT.Sort();
                    listaAuxApuestasAleatorio.Add("{\"numeros\":[" + String.Join(",", listaAuxApuestasINT.ToArray()) + "]}");
                    listaAuxApuestasINT.Clear();
                    boletos++;
                    await Task.Delay(1);
                } while (boletos < jugada.NumApuestas);
            }
            else if (jugada.JuegoId == (int)JuegoUtils.Juegos.Euromillones)  //Fecha busco por dia y sin hora
            {

                // Example: Tuesday at 20:30 gives 1 draw. Friday at 20:30 gives 2 and still marks
                // ProximoSorteo.
                switch (thisDay.DayOfWeek)//Lunes = 1 OK
                {
                    case DayOfWeek.Monday://Lunes 1
                        sorteosRestantes = 2;
                        break;
                    case DayOfWeek.Tuesday://Martes 2
                        if (int.Parse(DateTime.Now.ToString("HH")) >= 20) { sorteosRestantes = 1; }
                        else { sorteosRestantes = 2; }
                        break;
                    case DayOfWeek.Wednesday://Miercoles = 3
                        sorteosRestantes = 1;
                        ProximoSorteo = true;
                        break;
                    case DayOfWeek.Thursday:    //Jueves = 4
                        sorteosRestantes = 1;
                        ProximoSorteo = true;
                        break;
                    case DayOfWeek.Friday://Viernes = 5
                        if (int.Parse(DateTime.Now.ToString("HH")) >= 20) { sorteosRestantes = 2; }
                        else { sorteosRestantes = 1; }
                        ProximoSorteo = true;
                        break;
                    case DayOfWeek.Saturday://Sabado 6
                        sorteosRestantes = 2;
                        break;
                    default:
                        sorteosRestantes = 2;
                        break;
                }
                for (int i = 0; i < juegos.Count && i < sorteosRestantes; i++)
                {
                    listaAuxFechas.Add("\"" + juegos[i].fecha + "\"");
                    PrecioTotal = PrecioTotal + jugada.Precio;
                    ProximaFecha = juegos[i].fecha.Substring(8, 2) + "/" + juegos[i].fecha.Substring(5, 2) + "/" + juegos[i].fecha.Substring(2, 2);
                }
                do
                {
                    for (var j = 0; j < jugada.Apuestas[boletos].numeros.Count; j++)
                    {
                        listaAuxApuestasINT.Add(Int32.Parse(jugada.Apuestas[boletos].numeros[j]));
                    }
                    // Stars come from valores_auxiliares and go into the same object as a separate
                    // array, giving {"numeros":[...],"estrellas":[...]}.
                    for (var j = 0; j < jugada.Apuestas[boletos].valores_auxiliares.estrellas.Count; j++)
                    {
                        listaAuxApuestasEstrellasINT.Add(Int32.Parse(jugada.Apuestas[boletos].valores_auxiliares.estrellas[j]));
                    }
                    listaAuxApuestas.Add("{\"numeros\":[" + String.Join(",", listaAuxApuestasINT.ToArray()) + "],\"estrellas\":[" + String.Join(",", listaAuxApuestasEstrellasINT.ToArray()) + "]}");
                    listaAuxApuestasINT.Clear();
                    listaAuxApuestasEstrellasINT.Clear();
                    // Random numbers and random stars are drawn separately, each matching the
                    // count of the stored bet.
                    var numerosAleatorios = TableroUtils.EuromillonesAleatorio(jugada.Apuestas[boletos].numeros.Count);
                    var estrellasAleatorias = TableroUtils.EuromillonesEstrellasAleatorio(jugada.Apuestas[boletos].valores_auxiliares.estrellas.Count);
                    for (var j = 0; j < jugada.Apuestas[boletos].numeros.Count; j++)
                    { listaAuxApuestasINT.Add(numerosAleatorios[j]); }
                    for (var j = 0; j < jugada.Apuestas[boletos].valores_auxiliares.estrellas.Count; j++)
                    { listaAuxApuestasEstrellasINT.Add(estrellasAleatorias[j]); }
                    listaAuxApuestasINT.Sort();
                    listaAuxApuestasEstrellasINT.Sort();
                    listaAuxApuestasAleatorio.Add("{\"numeros\":[" + String.Join(",", listaAuxApuestasINT.ToArray()) + "],\"estrellas\":[" + String.Join(",", listaAuxApuestasEstrellasINT.ToArray()) + "]}");
                    listaAuxApuestasINT.Clear();
                    listaAuxApuestasEstrellasINT.Clear();
                    boletos++;
                    await Task.Delay(1);
                } while (boletos < jugada.NumApuestas);
            }
            else if (jugada.JuegoId == (int)JuegoUtils.Juegos.Bonoloto) //Fecha busco por dia y sin hora
            {

                switch (thisDay.DayOfWeek)//Lunes = 1 OK
                {
                    case DayOfWeek.Monday://Lunes = 1
                        sorteosRestantes = 6;
                        break;
                    case DayOfWeek.Tuesday://Martes = 2
                        sorteosRestantes = 5;
                        break;
                    case DayOfWeek.Wednesday://Miercoles = 3
                        sorteosRestantes = 4;
                        break;
                    case DayOfWeek.Thursday://Jueves = 4
                        sorteosRestantes = 3;
                        break;
                    case DayOfWeek.Friday://Viernes = 5
                        // From 20:00 on Friday the dialog switches to next-draw-only. Before that,
                        // ProximoSorteo stays false.
                        ProximoSorteo |= int.Parse(DateTime.Now.ToString("HH")) >= 20;
                        sorteosRestantes = 2;
                        break;
                    case DayOfWeek.Saturday://Sabado = 6 
                        // Saturday from 20:00 opens a full new run of draws and allows the
                        // whole-week option again.
                        if (int.Parse(DateTime.Now.ToString("HH")) >= 20) { sorteosRestantes = 7; ProximoSorteo = false; }
                        else { sorteosRestantes = 1; ProximoSorteo = true; }
                        break;
                    default:
                        sorteosRestantes = 6;    //Sale el dia siguiente
                        break;
                }
                // The 20:00 cut is applied after the switch on every day except Sunday. Examples:
                // Tuesday at 21:00 gives 5 - 1 = 4; Saturday at 21:00 gives 7 - 1 = 6; Friday at
                // 21:00 gives 1 with ProximoSorteo set.
                if (int.Parse(DateTime.Now.ToString("HH")) >= 20 && thisDay.DayOfWeek != DayOfWeek.Sunday) { sorteosRestantes = sorteosRestantes - 1; }
                for (int i = 0; i < juegos.Count && i < sorteosRestantes; i++)
                {
                    listaAuxFechas.Add("\"" + juegos[i].fecha + "\"");
                    PrecioTotal = PrecioTotal + jugada.Precio;
                    ProximaFecha = juegos[i].fecha.Substring(8, 2) + "/" + juegos[i].fecha.Substring(5, 2) + "/" + juegos[i].fecha.Substring(2, 2);
                }
                do
                {
                    for (var j = 0; j < jugada.Apuestas[boletos].numeros.Count; j++)
                    { listaAuxApuestasINT.Add(Int32.Parse(jugada.Apuestas[boletos].numeros[j])); }
                    listaAuxApuestas.Add("{\"numeros\":[" + String.Join(",", listaAuxApuestasINT.ToArray()) + "]}");
                    listaAuxApuestasINT.Clear();

                    var numerosAleatorios = TableroUtils.BonolotoPrimitivaAleatorio(jugada.Apuestas[boletos].numeros.Count);
                    for (var j = 0; j < jugada.Apuestas[boletos].numeros.Count; j++)
                    { listaAuxApuestasINT.Add(numerosAleatorios[j]); }
                    listaAuxApuestasINT.Sort();
                    listaAuxApuestasAleatorio.Add("{\"numeros\":[" + String.Join(",", listaAuxApuestasINT.ToArray()) + "]}");
                    listaAuxApuestasINT.Clear();
                    numerosAleatorios.Clear();
                    boletos++;
                } while
                    (boletos < jugada.NumApuestas);
                // A ticket under 1 gets one extra random bet, sized like the first bet, in each of
                // the two especial lists. Those lists reach the request only when a single draw is
                // bought.
                if (jugada.Precio < 1)
                {
                    BonolotoEspecial = true;
                    // When only the next draw is offered, the default becomes the single-draw
                    // purchase that includes the extra bet.
                    _semanal &= !ProximoSorteo;
                    var numerosAleatorios = TableroUtils.BonolotoPrimitivaAleatorio(jugada.Apuestas[0].numeros.Count);

                    for (var j = 0; j < jugada.Apuestas[0].numeros.Count; j++)
                    { listaAuxApuestasINT.Add(numerosAleatorios[j]); }
                    listaAuxApuestasINT.Sort();
                    listaAuxApuestasBonolotoEspecial.Add("{\"numeros\":[" + String.Join(",", listaAuxApuestasINT.ToArray()) + "]}");
                    listaAuxApuestasINT.Clear();

                    var numerosAleatorios2 = TableroUtils.BonolotoPrimitivaAleatorio(jugada.Apuestas[0].numeros.Count);

                    // The random-numbers variant keeps only the first six numbers of its set.
                    for (var j = 0; j < 6; j++)
                    { listaAuxApuestasINT.Add(numerosAleatorios2[j]); }
                    listaAuxApuestasINT.Sort();
                    listaAuxApuestasBonolotoEspecialAleatorio.Add("{\"numeros\":[" + String.Join(",", listaAuxApuestasINT.ToArray()) + "]}");
                    listaAuxApuestasINT.Clear();
                    numerosAleatorios2.Clear();
                    // When only the next draw is offered, the total also includes the extra bet's
                    // 0.50.
                    if (ProximoSorteo) { PrecioTotal += 0.5; }
                    boletos++;
                }

            }
            else if (jugada.JuegoId == (int)JuegoUtils.Juegos.Navidad || jugada.JuegoId == (int)JuegoUtils.Juegos.Ninyo) //Fecha busco por dia y sin hora
            {

                // For these games the first entry of the first bet is the ticket number. It is
                // kept as a string and quoted in the JSON, and no random set is built.
                numLoteriaNacional = jugada.Apuestas[boletos].numeros[0];
                string _textOther = "", _textOther2 = "";
                sorteosRestantes = 2;
                // Monday to Thursday put Jueves on the first choice button and Sábado on the
                // second; other days swap them.
                if (thisDay.DayOfWeek.ToString() == "Monday" || thisDay.DayOfWeek.ToString() == "Tuesday" || thisDay.DayOfWeek.ToString() == "Wednesday" || thisDay.DayOfWeek.ToString() == "Thursday")
                {
                    _textOther = "Jueves";
                    _textOther2 = "Sábado";
                }
                else
                {
                    _textOther2 = "Jueves";
                    _textOther = "Sábado";

                }
                // jugada.Precio takes the first draw's price. PrecioTotal is assigned the second
                // draw's price, not summed. The dates read as "Sorteo", the day and the upper-case
                // month name.
                for (int i = 0; i < juegos.Count && i < sorteosRestantes; i++)
                {
                    listaAuxFechas.Add("\"" + juegos[i].fecha + "\"");
                    if (i == 0)
                        jugada.Precio = juegos[i].precio;
                    else
                        PrecioTotal = juegos[i].precio;

                    if (i == 0)
                        ProximaFecha = "Sorteo " + juegos[i].fecha.Substring(8, 2) + " " + CalendarioUtils.ObtenerMes(int.Parse(juegos[i].fecha.Substring(5, 2))).ToUpper();
                    else
                        ProximaFecha2 = "Sorteo " + juegos[i].fecha.Substring(8, 2) + " " + CalendarioUtils.ObtenerMes(int.Parse(juegos[i].fecha.Substring(5, 2))).ToUpper();
                }
                listaAuxApuestas.Add("{\"numeros\":[\"" + jugada.Apuestas[boletos].numeros[0] + "\"]}");
                // For these games the two numbers buttons are relabelled as draw choices.
                MismosNumeros.Text = _textOther;
                AleatorioNumeros.Text = _textOther2;

            }
            // Sent as joker 1 or 0 in the Primitiva request.
            if (jugada.valores_jugada.Joker != null)
                _joker = 1;
            else _joker = 0;


            // Two bets join as {...},{...}, ready to sit inside the apuestas array.
            var strAuxApuesta = String.Join(",", listaAuxApuestas.ToArray());
            var strAuxApuestaEspecial = strAuxApuesta;
            // Without the Bonoloto extra, the especial strings equal the plain ones, so indexes 8
            // and 10 always hold bets.
            if (BonolotoEspecial)
                strAuxApuestaEspecial = strAuxApuesta + "," + String.Join(",", listaAuxApuestasBonolotoEspecial.ToArray());

            var strAuxListaFechas = String.Join(",", listaAuxFechas.ToArray());

            var strAuxApuestaAleatorio = String.Join(",", listaAuxApuestasAleatorio.ToArray());
            var strAuxApuestaAleatorioEspecial = strAuxApuestaAleatorio;
            if (BonolotoEspecial)
                strAuxApuestaAleatorioEspecial = strAuxApuestaAleatorio + "," + String.Join(",", listaAuxApuestasBonolotoEspecialAleatorio.ToArray());

            // Index 1 is the single-draw price, 0.50 higher in the especial case. Numbers become
            // strings in the current culture, which is why RepetirJugada turns commas into dots
            // before parsing. listaAuxFechas[0] needs at least one draw to have been returned.
            if (BonolotoEspecial)
                listaAux = new List<string>() { "" + jugada.JuegoId, "" + (jugada.Precio + 0.5), "" + PrecioTotal, listaAuxFechas[0], strAuxListaFechas, strAuxApuesta, _Clave, "" + _joker, strAuxApuestaEspecial, strAuxApuestaAleatorio, strAuxApuestaAleatorioEspecial, "" + ProximoSorteo, "" + ProximaFecha, "" + ProximaFecha2, numLoteriaNacional };
            else
                listaAux = new List<string>() { "" + jugada.JuegoId, "" + jugada.Precio, "" + PrecioTotal, listaAuxFechas[0], strAuxListaFechas, strAuxApuesta, _Clave, "" + _joker, strAuxApuestaEspecial, strAuxApuestaAleatorio, strAuxApuestaAleatorioEspecial, "" + ProximoSorteo, "" + ProximaFecha, "" + ProximaFecha2, numLoteriaNacional };

            // The whole-week total is the amount shown first.
            ImportePrevioJuego.Text = listaAux[2] + "€";



        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflates the dialog layout and keeps the buttons and texts that OnCreate and the
            // click handlers update.
            view = inflater.Inflate(Resource.Layout.oneTicket_repetir, container, false);

            MismosNumeros = view.FindViewById<Button>(Resource.Id.btnMisNumeros);
            AleatorioNumeros = view.FindViewById<Button>(Resource.Id.btnAleatorios);
            TodaSemana = view.FindViewById<Button>(Resource.Id.btnTodaLaSemana);
            ProximoJuego = view.FindViewById<Button>(Resource.Id.btnProximo);

            ImportePrevioJuego = view.FindViewById<TextView>(Resource.Id.ImporteRepetirJuego);
            SaldoPrevioJuego = view.FindViewById<TextView>(Resource.Id.SaldoRepetir);

            // Accept runs RepetirJugada, which reads the current choices from the button colours
            // and _semanal.
            view.FindViewById<TextView>(Resource.Id.btnAceptarCoste).Click += delegate
            {
                RepetirJugada();
            };

            // The two numbers buttons work as a radio pair. The tapped one gets the highlight
            // #0092d7 with white text, and the other goes grey. RepetirJugada compares against
            // that exact highlight, so the colours here and there must change together.
            MismosNumeros.Click += delegate
            {
                AleatorioNumeros.SetBackgroundColor(Color.ParseColor("#dbdbdb"));
                AleatorioNumeros.SetTextColor(Color.ParseColor("#000000"));

                MismosNumeros.SetBackgroundColor(Color.ParseColor("#0092d7"));
                MismosNumeros.SetTextColor(Color.ParseColor("#ffffff"));
            };

            AleatorioNumeros.Click += delegate
            {
                MismosNumeros.SetBackgroundColor(Color.ParseColor("#dbdbdb"));
                MismosNumeros.SetTextColor(Color.ParseColor("#000000"));

                AleatorioNumeros.SetBackgroundColor(Color.ParseColor("#0092d7"));
                AleatorioNumeros.SetTextColor(Color.ParseColor("#ffffff"));
            };

            // Shows the whole-week total. If ProximoSorteo is true, the OR leaves _semanal as it
            // was, so after Próximo was tapped this still buys one draw. Otherwise it sets
            // _semanal to true.
            TodaSemana.Click += delegate
            {
                if (listaAux == null) return;
                ProximoJuego.SetBackgroundColor(Color.ParseColor("#dbdbdb"));
                ProximoJuego.SetTextColor(Color.ParseColor("#000000"));

                TodaSemana.SetBackgroundColor(Color.ParseColor("#0092d7"));
                TodaSemana.SetTextColor(Color.ParseColor("#ffffff"));
                ImportePrevioJuego.Text = listaAux[2] + "€";
                _semanal |= ! ProximoSorteo;
            };

            // Shows the single-draw price from listaAux[1] and always selects the single draw.
            ProximoJuego.Click += delegate
            {
                if (listaAux == null) return;
                TodaSemana.SetBackgroundColor(Color.ParseColor("#dbdbdb"));
                TodaSemana.SetTextColor(Color.ParseColor("#000000"));

                ProximoJuego.SetBackgroundColor(Color.ParseColor("#0092d7"));
                ProximoJuego.SetTextColor(Color.ParseColor("#ffffff"));
                ImportePrevioJuego.Text = listaAux[1] + "€";
                _semanal = false;

            };

            // The balance is read once, when the view is created.
            SaldoPrevioJuego.Text = Constants.cliente.saldoAvanzado.saldo_total + "€";

            return view;
        }
        /// <summary>
        /// Turns the dialog's choices into a purchase. It picks bets and dates from listaAux and
        /// checks the balance against the price. Then it opens the payment screen, whose result
        /// arrives in OnActivityResult with request code 2.
        /// </summary>
        public void RepetirJugada()
        {
            if (listaAux == null) return;
            var _url = "";
            var _sorteos = "";
            var _precio = "";
            var _listaauxApuesta = "";
            var _aleatorio = false;
            // The random choice is stored only as the highlight colour of AleatorioNumeros.
            // Without a ColorDrawable background, _listaauxApuesta keeps its empty value.
            if (AleatorioNumeros.Background is ColorDrawable)
            {
                var color = (AleatorioNumeros.Background as ColorDrawable).Color;
                if (color == Color.ParseColor("#0092d7"))
                {
                    _listaauxApuesta = listaAux[9]; //aleatorio
                    _aleatorio = true;
                }
                else
                {
                    _listaauxApuesta = listaAux[5];  //Sin cambiar  NORMAL
                    _aleatorio = false;

                }
            }
            Double _PrecioTotal;
            // Whole week sends every draw date and the summed price. A single draw sends the first
            // date and the single price, switching to the especial bet lists when the Bonoloto
            // extra applies.
            if (_semanal)
            {
                _sorteos = listaAux[4];
                // Turns commas into dots, so a value like 1,5 written under a comma-decimal
                // culture parses as 1.5 with the invariant culture and stays a valid JSON number
                // in the URL.
                _precio = listaAux[2].Replace(',', '.');
            }
            else
            {
                _sorteos = listaAux[3]; //1 día
                _precio = listaAux[1].Replace(',', '.');
                if (BonolotoEspecial && ! _aleatorio)
                    _listaauxApuesta = listaAux[8]; //Sin cambiar 
                else if (BonolotoEspecial & _aleatorio)
                    _listaauxApuesta = listaAux[10];
            }
            Double.TryParse(_precio, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _PrecioTotal);
            // With too little balance, a dialog offers the top-up screen instead of buying. The
            // purchase dialog stays open either way.
            if (Constants.cliente.saldoAvanzado.saldo_total < _PrecioTotal)
            {
                //saldo insuficiente elegir cantidad ¿Que quieres ingresar?
                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(Activity);
                alert.SetTitle("Saldo insuficiente");
                alert.SetMessage("No tienes saldo suficiente para realizar la jugada. ¿Qué quieres hacer?");
                alert.SetPositiveButton("Ingresar saldo", (senderAlert, args) =>
                {
                    var intent = new Intent(Activity, typeof(Ingresar));
                    StartActivity(intent);
                });
                alert.SetNegativeButton("Nada", (senderAlert, args) =>
                {
                });
                Dialog dialog = alert.Create();
                dialog.Show();
            }
            else
            {
                // The preview URL carries one play as JSON in the jugadas query parameter:
                // juego_id, the quoted draw dates, the price, abono false and the bets. Primitiva
                // also sends joker from listaAux[7], and the game with a clave sends it straight
                // from the ticket.
                switch (jugada.JuegoId)
                {
                    case (int)JuegoUtils.Juegos.Bonoloto:
                        _url = ApiUtils.ObtenerApiUrl() + "preview?jugadas=[{\"juego_id\":1,\"sorteos\":[" + _sorteos + "],\"precio\":" + _precio + ",\"abono\":false,\"apuestas\":[" + _listaauxApuesta + "]}]";
                        break;
                    case (int)JuegoUtils.Juegos.Euromillones:
                        _url = ApiUtils.ObtenerApiUrl() + "preview?jugadas=[{\"juego_id\":3,\"sorteos\":[" + _sorteos + "],\"precio\":" + _precio + ",\"abono\":false,\"apuestas\":[" + _listaauxApuesta + "]}]";
                        break;
                    case (int)JuegoUtils.Juegos.Primitiva:
                        _url = ApiUtils.ObtenerApiUrl() + "preview?jugadas=[{\"juego_id\":4,\"sorteos\":[" + _sorteos + "],\"precio\":" + _precio + ",\"abono\":false,\"joker\":" + listaAux[7] + ",\"apuestas\":[" + _listaauxApuesta + "]}]";
                        break;
                    case (int)JuegoUtils.Juegos.Gordo:
                        _url = ApiUtils.ObtenerApiUrl() + "preview?jugadas=[{\"juego_id\":5,\"sorteos\":[" + _sorteos + "],\"precio\":" + _precio + ",\"abono\":false,\"clave\":" + jugada.valores_jugada.Clave + ",\"apuestas\":[" + _listaauxApuesta + "]}]";
                        break;
                }

                // The payment screen gets the preview URL and the title Resumen compra.
                var intent = new Intent(Activity, typeof(TPV_Virtual));
                intent.PutExtra("url", _url);
                intent.PutExtra("titulo", "Resumen compra");
                StartActivityForResult(intent, 2);
            }
        }
    }

}
