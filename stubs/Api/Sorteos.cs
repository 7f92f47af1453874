// Stands in for the backend's draw calendar and results service: draws follow each game's real Spanish weekly
// calendar around today, and every past draw gets winning numbers and a prize table drawn by a RNG seeded with the
// draw's id, so a draw always has the same result.
using System.Globalization;

namespace Api
{
    public class Premio
    {
        public int categoria;
        public string aciertos;
        public decimal importe;
        public bool reintegro;
        public string Nombre => reintegro ? "Reintegro" : categoria == 0 ? "Especial" : categoria + "ª Categoría";
    }

    public class Sorteo
    {
        // Draw ids are the day number since 2000-01-01 times 100 plus the game id, so an id names its draw.
        static readonly DateTime Origen = new DateTime(2000, 1, 1);
        public static readonly int[] Juegos = { 1, 3, 4, 5, 6, 7, 8, 9, 11 };
        static readonly string[] Equipos = { "Real Madrid", "Barcelona", "Atlético", "Athletic", "Real Sociedad", "Betis", "Villarreal",
            "Valencia", "Sevilla", "Osasuna", "Celta", "Girona", "Getafe", "Mallorca", "Rayo", "Alavés", "Espanyol", "Las Palmas",
            "Leganés", "Valladolid", "Zaragoza", "Sporting", "Oviedo", "Racing", "Málaga", "Granada", "Cádiz", "Elche", "Eibar", "Levante" };

        public int id;
        public int juego_id;
        public DateTime fecha;
        public DateTime fecha_limite;
        public string hora_sorteo;
        public string hora_limite_sorteo;
        public decimal precio;
        public long bote;
        public int jornada;

        public DateTime Momento => fecha + TimeSpan.Parse(hora_sorteo, CultureInfo.InvariantCulture);
        public DateTime Cierre => fecha_limite + TimeSpan.Parse(hora_limite_sorteo, CultureInfo.InvariantCulture);
        public bool Celebrado => DateTime.Now >= Momento;
        public string Dia => fecha.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        public static int Id(int juego, DateTime dia) => (dia.Date - Origen).Days * 100 + juego;

        // The Lotería Nacional's games (Navidad 6, Nacional 7, Niño 8) sell tenths of a number, not bets.
        public static bool EsLoteria(int juego) => juego >= 6 && juego <= 8;

        public static Sorteo PorId(int id)
        {
            if (id <= 0)
                return null;
            return Crear(id % 100, Origen.AddDays(id / 100));
        }

        // The draw of a game on a day, or null when the game has no draw that day.
        public static Sorteo Crear(int juego, DateTime dia)
        {
            dia = dia.Date;
            var d = dia.DayOfWeek;
            bool especial = (dia.Month == 12 && dia.Day == 22) || (dia.Month == 1 && dia.Day == 6);
            var s = new Sorteo { id = Id(juego, dia), juego_id = juego, fecha = dia, fecha_limite = dia };
            switch (juego)
            {
                case 1:
                    if (d == DayOfWeek.Sunday) return null;
                    s.Horas("21:30:00", "20:30:00", 0.5m);
                    break;
                case 3:
                case 9:
                    if (d != DayOfWeek.Tuesday && d != DayOfWeek.Friday) return null;
                    s.Horas("21:00:00", "19:30:00", juego == 3 ? 2.5m : 0);
                    break;
                case 4:
                    if (d != DayOfWeek.Monday && d != DayOfWeek.Thursday && d != DayOfWeek.Saturday) return null;
                    s.Horas("21:30:00", "20:30:00", 1);
                    break;
                case 5:
                    if (d != DayOfWeek.Sunday) return null;
                    s.Horas("21:30:00", "20:30:00", 1.5m);
                    break;
                case 6:
                    if (dia.Month != 12 || dia.Day != 22) return null;
                    s.Horas("09:00:00", "20:00:00", 20);
                    s.fecha_limite = dia.AddDays(-1);
                    break;
                case 7:
                    if (especial) return null;
                    if (d == DayOfWeek.Thursday) s.Horas("21:00:00", "19:00:00", 3);
                    else if (d == DayOfWeek.Saturday) s.Horas("13:00:00", "11:00:00", 6);
                    else return null;
                    break;
                case 8:
                    if (dia.Month != 1 || dia.Day != 6) return null;
                    s.Horas("12:00:00", "20:00:00", 20);
                    s.fecha_limite = dia.AddDays(-1);
                    break;
                case 11:
                    s.jornada = Jornada(dia);
                    if (s.jornada == 0) return null;
                    s.Horas("22:00:00", "14:00:00", 0.75m);
                    break;
                default:
                    return null;
            }
            var rnd = new Random(s.id);
            switch (juego)
            {
                case 1: s.bote = rnd.Next(5, 60) * 100000L; break;
                case 3: s.bote = rnd.Next(17, 190) * 1000000L; break;
                case 4: s.bote = rnd.Next(30, 800) * 100000L; break;
                case 5: s.bote = rnd.Next(50, 150) * 100000L; break;
                case 6: s.bote = 4000000; break;
                case 7: s.bote = (long)(s.precio * 100000); break;
                case 8: s.bote = 2000000; break;
            }
            return s;
        }

        void Horas(string sorteo, string limite, decimal precio)
        {
            hora_sorteo = sorteo;
            hora_limite_sorteo = limite;
            this.precio = precio;
        }

        // Quiniela jornadas run on Sundays from the third week of August, 38 of them a season.
        static int Jornada(DateTime dia)
        {
            if (dia.DayOfWeek != DayOfWeek.Sunday)
                return 0;
            var inicio = new DateTime(dia.Month >= 8 ? dia.Year : dia.Year - 1, 8, 16);
            while (inicio.DayOfWeek != DayOfWeek.Sunday)
                inicio = inicio.AddDays(1);
            int jornada = (dia - inicio).Days / 7 + 1;
            return dia >= inicio && jornada <= 38 ? jornada : 0;
        }

        // Every draw from 60 days back; regular games two weeks ahead, Navidad and Niño up to 200 days ahead.
        public static List<Sorteo> Ventana()
        {
            var lista = new List<Sorteo>();
            var hoy = DateTime.Today;
            for (var dia = hoy.AddDays(-60); dia <= hoy.AddDays(200); dia = dia.AddDays(1))
                foreach (var juego in Juegos)
                {
                    if (dia > hoy.AddDays(13) && juego != 6 && juego != 8)
                        continue;
                    var s = Crear(juego, dia);
                    if (s != null)
                        lista.Add(s);
                }
            return lista;
        }

        // The k-th draw of a game still open for sale (k > 0), or the k-th already held (k < 0).
        public static Sorteo Relativo(int juego, int k)
        {
            var dia = DateTime.Today;
            for (int n = 0, i = 0; i < 400; i++, dia = dia.AddDays(k > 0 ? 1 : -1))
            {
                var s = Crear(juego, dia);
                if (s == null || (k > 0 ? DateTime.Now >= s.Cierre : !s.Celebrado))
                    continue;
                if (++n == Math.Abs(k))
                    return s;
            }
            return null;
        }

        // Lotería draws are numbered through the year, e.g. "098/26".
        public string Numero()
        {
            int n = 0;
            for (var dia = new DateTime(fecha.Year, 1, 1); dia <= fecha; dia = dia.AddDays(1))
                n += new[] { 6, 7, 8 }.Count(j => Crear(j, dia) != null);
            return n.ToString("000") + "/" + fecha.ToString("yy", CultureInfo.InvariantCulture);
        }

        public List<string[]> Partidos()
        {
            if (juego_id != 11)
                return null;
            var rnd = new Random(id);
            var primera = Equipos.Take(20).OrderBy(e => rnd.Next()).ToList();
            var segunda = Equipos.Skip(20).OrderBy(e => rnd.Next()).ToList();
            var partidos = new List<string[]>();
            for (int i = 0; i < 20; i += 2)
                partidos.Add(new[] { primera[i], primera[i + 1] });
            for (int i = 0; i < 10 && partidos.Count < 15; i += 2)
                partidos.Add(new[] { segunda[i], segunda[i + 1] });
            return partidos;
        }

        // ---- results, only for draws already held ----

        public bool escrutado;
        public List<string> numeros = new List<string>();
        public Dictionary<string, object> valores = new Dictionary<string, object>();
        public List<Premio> premios = new List<Premio>();
        public List<Dictionary<string, object>> premiosLoteria = new List<Dictionary<string, object>>();

        public Sorteo Escrutar()
        {
            if (!Celebrado || escrutado)
                return this;
            escrutado = true;
            // A different seed from the one the jackpot used, so results don't repeat it.
            var rnd = new Random(id * 7 + 3);
            switch (juego_id)
            {
                case 1:
                case 4:
                    numeros = Distintos(rnd, 7, 1, 49);
                    valores["complementario"] = numeros[6];
                    numeros = Ordenar(numeros.Take(6));
                    valores["reintegro"] = rnd.Next(0, 10).ToString();
                    if (juego_id == 4)
                        valores["joker"] = rnd.Next(0, 10000000).ToString("0000000");
                    break;
                case 3:
                    numeros = Ordenar(Distintos(rnd, 5, 1, 50));
                    var estrellas = Ordenar(Distintos(rnd, 2, 1, 12));
                    valores["estrella-1"] = estrellas[0];
                    valores["estrella-2"] = estrellas[1];
                    break;
                case 5:
                    numeros = Ordenar(Distintos(rnd, 5, 1, 54));
                    valores["clave"] = rnd.Next(0, 10).ToString();
                    break;
                case 9:
                    numeros = new List<string> { CodigoMillon(rnd) };
                    break;
                case 11:
                    for (int i = 0; i < 14; i++)
                        numeros.Add(new[] { "1", "X", "2" }[rnd.Next(3)]);
                    numeros.Add(new[] { "0", "1", "2", "M" }[rnd.Next(4)]);
                    numeros.Add(new[] { "0", "1", "2", "M" }[rnd.Next(4)]);
                    break;
                default:
                    EscrutarLoteria(rnd);
                    break;
            }
            if (Tablas.TryGetValue(juego_id, out var tabla))
                foreach (var (cat, aciertos, min, max) in tabla)
                    premios.Add(new Premio
                    {
                        categoria = cat,
                        aciertos = aciertos,
                        reintegro = aciertos == "R",
                        importe = min == 0 ? bote : Math.Round(min + (decimal)rnd.NextDouble() * (max - min), 2)
                    });
            return this;
        }

        public static string CodigoMillon(Random rnd)
        {
            var letras = "ABCDEFGHJKLMNPQRSTUVWXYZ";
            return "" + letras[rnd.Next(letras.Length)] + letras[rnd.Next(letras.Length)] + letras[rnd.Next(letras.Length)] + rnd.Next(0, 100000).ToString("00000");
        }

        static List<string> Distintos(Random rnd, int n, int min, int max)
        {
            var lista = new List<int>();
            while (lista.Count < n)
            {
                int x = rnd.Next(min, max + 1);
                if (!lista.Contains(x))
                    lista.Add(x);
            }
            return lista.Select(x => x.ToString()).ToList();
        }

        static List<string> Ordenar(IEnumerable<string> numeros) => numeros.OrderBy(int.Parse).ToList();

        static readonly Dictionary<int, (int, string, decimal, decimal)[]> Tablas = new Dictionary<int, (int, string, decimal, decimal)[]>
        {
            // min 0 means the category pays the draw's jackpot.
            [1] = new[] { (1, "6", 0m, 0m), (2, "5+C", 40000m, 150000m), (3, "5", 800m, 2500m), (4, "4", 20m, 45m), (5, "3", 4m, 4m), (6, "R", 0.5m, 0.5m) },
            [4] = new[] { (0, "6+R", 0m, 0m), (1, "6", 400000m, 1500000m), (2, "5+C", 40000m, 120000m), (3, "5", 1500m, 3500m), (4, "4", 30m, 70m), (5, "3", 8m, 8m), (6, "R", 1m, 1m) },
            [5] = new[] { (1, "5+1", 0m, 0m), (2, "5+0", 80000m, 200000m), (3, "4+1", 1000m, 3000m), (4, "4+0", 100m, 300m), (5, "3+1", 30m, 70m),
                (6, "3+0", 10m, 20m), (7, "2+1", 5m, 10m), (8, "2+0", 3m, 3m), (9, "R", 1.5m, 1.5m) },
            [3] = new[] { (1, "5+2", 0m, 0m), (2, "5+1", 200000m, 800000m), (3, "5+0", 20000m, 80000m), (4, "4+2", 1000m, 4000m), (5, "4+1", 100m, 250m),
                (6, "3+2", 50m, 120m), (7, "4+0", 30m, 80m), (8, "2+2", 10m, 25m), (9, "3+1", 10m, 20m), (10, "3+0", 8m, 15m), (11, "1+2", 6m, 12m),
                (12, "2+1", 5m, 10m), (13, "2+0", 3m, 6m) },
            [11] = new[] { (0, "14+P15", 500000m, 2000000m), (1, "14", 50000m, 200000m), (2, "13", 500m, 3000m), (3, "12", 30m, 100m), (4, "11", 3m, 10m), (5, "10", 1m, 2m) },
        };

        // Lotería: first, second (and for Navidad and Niño third) prize, endings of 4, 3 and 2 figures and refunds,
        // with the 26 rows of the prize list, each row a rule a décimo is checked against.
        static readonly string[] Filas = { "Premio especial", "Primer premio", "Anterior al primer premio", "Posterior al primer premio",
            "Centena del primer premio", "Tres últimas cifras del primer premio", "Dos últimas cifras del primer premio",
            "Cuatro últimas cifras del primer premio", "Segundo premio", "Anterior al segundo premio", "Posterior al segundo premio",
            "Centena del segundo premio", "Tres últimas cifras del segundo premio", "Dos últimas cifras del segundo premio",
            "Cuatro últimas cifras del segundo premio", "Tercer premio", "Anterior al tercer premio", "Posterior al tercer premio",
            "Centena del tercer premio", "Tres últimas cifras del tercer premio", "Dos últimas cifras del tercer premio",
            "Cuatro últimas cifras del tercer premio", "Terminaciones de cuatro cifras", "Terminaciones de tres cifras",
            "Terminaciones de dos cifras", "Reintegro" };
        // Prize a billete (ten décimos) gets for each row, in décimo prices; the first prize is the draw's jackpot.
        static readonly int[] Multiplos = { 0, 100000, 2000, 1000, 100, 50, 20, 150, 20000, 1200, 1000, 100, 50, 20, 100,
            5000, 500, 400, 100, 50, 20, 100, 250, 50, 20, 10 };

        void EscrutarLoteria(Random rnd)
        {
            bool tercero = juego_id != 7;
            var p = Distintos(rnd, 3, 0, 99999).Select(x => int.Parse(x).ToString("00000")).ToList();
            valores["premio-1"] = p[0];
            valores["premio-2"] = p[1];
            valores["premio-3"] = tercero ? p[2] : "";
            var terminaciones = new Dictionary<string, Dictionary<string, string>>();
            foreach (var (cifras, huecos, usados) in new[] { (4, 8, 2), (3, 20, 3), (2, 12, 2) })
            {
                var t = new Dictionary<string, string>();
                for (int i = 1; i <= huecos; i++)
                    t[i.ToString()] = i <= usados ? rnd.Next(0, (int)Math.Pow(10, cifras)).ToString(new string('0', cifras)) : "";
                terminaciones[cifras.ToString()] = t;
            }
            valores["terminaciones"] = terminaciones;
            var reintegros = Distintos(rnd, 2, 0, 9).Where(r => r != p[0].Substring(4)).ToList();
            valores["reintegros"] = new Dictionary<string, string> { ["1"] = p[0].Substring(4), ["2"] = reintegros[0], ["3"] = reintegros.Count > 1 ? reintegros[1] : "", ["4"] = "" };
            for (int i = 0; i < Filas.Length; i++)
            {
                decimal billete = (i >= 15 && i <= 21 && !tercero) ? 0 : i == 1 ? bote : Multiplos[i] * precio;
                premiosLoteria.Add(new Dictionary<string, object>
                {
                    ["id"] = id * 100 + i + 1, ["sorteo_id"] = id, ["clave"] = (i + 1).ToString(), ["descripcion"] = Filas[i], ["orden"] = i,
                    ["premio_billete"] = billete.ToString("0", CultureInfo.InvariantCulture),
                    ["premio_decimo"] = (billete / 10).ToString("0", CultureInfo.InvariantCulture)
                });
            }
        }

        // Prize of one décimo: the best row its number matches.
        public (decimal, int) PremioDecimo(string numero)
        {
            if (!int.TryParse(numero, out int n))
                return (0, -1);
            decimal mejor = 0;
            int fila = -1;
            void Ver(int f, bool acierta)
            {
                var importe = decimal.Parse((string)premiosLoteria[f]["premio_decimo"], CultureInfo.InvariantCulture);
                if (acierta && importe > mejor) { mejor = importe; fila = f; }
            }
            for (int k = 0; k < 3; k++)
            {
                var texto = (string)valores["premio-" + (k + 1)];
                if (texto == "")
                    continue;
                int p = int.Parse(texto), b = 1 + k * 7;
                Ver(b, n == p);
                Ver(b + 1, n == p - 1);
                Ver(b + 2, n == p + 1);
                Ver(b + 3, n != p && n / 100 == p / 100);
                Ver(b + 4, n != p && n % 1000 == p % 1000);
                Ver(b + 5, n != p && n % 100 == p % 100);
                Ver(b + 6, n != p && n % 10000 == p % 10000);
            }
            var term = (Dictionary<string, Dictionary<string, string>>)valores["terminaciones"];
            var s = n.ToString("00000");
            Ver(22, term["4"].Values.Any(t => t != "" && s.EndsWith(t)));
            Ver(23, term["3"].Values.Any(t => t != "" && s.EndsWith(t)));
            Ver(24, term["2"].Values.Any(t => t != "" && s.EndsWith(t)));
            Ver(25, ((Dictionary<string, string>)valores["reintegros"]).Values.Contains(s.Substring(4)));
            return (mejor, fila);
        }

        // Category of one simple bet (6 numbers, 5 + 2 stars, 14 signs...), -1 when it wins none.
        public int Categoria(List<string> apuesta, List<string> estrellas, string reintegro, string clave, List<string> pleno)
        {
            int aciertos = apuesta.Count(a => Contiene(a));
            switch (juego_id)
            {
                case 1:
                case 4:
                    bool comp = apuesta.Contains((string)valores["complementario"]);
                    if (aciertos == 6) return juego_id == 4 && reintegro == (string)valores["reintegro"] ? 0 : 1;
                    return aciertos == 5 ? (comp ? 2 : 3) : aciertos == 4 ? 4 : aciertos == 3 ? 5 : -1;
                case 5:
                    bool k = clave == (string)valores["clave"];
                    if (aciertos >= 2) return (5 - aciertos) * 2 + (k ? 1 : 2);
                    return k ? 9 : -1;
                case 3:
                    int e = estrellas.Count(x => x == (string)valores["estrella-1"] || x == (string)valores["estrella-2"]);
                    var orden = new[] { (5, 2), (5, 1), (5, 0), (4, 2), (4, 1), (3, 2), (4, 0), (2, 2), (3, 1), (3, 0), (1, 2), (2, 1), (2, 0) };
                    int i = Array.IndexOf(orden, (aciertos, e));
                    return i < 0 ? -1 : i + 1;
                case 11:
                    int signos = Enumerable.Range(0, Math.Min(14, apuesta.Count)).Count(j => apuesta[j].Contains(numeros[j]));
                    if (signos == 14 && pleno != null && pleno.Count == 2 && pleno[0] == numeros[14] && pleno[1] == numeros[15]) return 0;
                    return signos >= 10 ? 14 - signos + 1 : -1;
            }
            return -1;
        }

        public bool Contiene(string numero) => juego_id != 11 && int.TryParse(numero, out int n) && numeros.Contains(n.ToString());

        public decimal ImporteCategoria(int categoria) => premios.FirstOrDefault(p => p.categoria == categoria)?.importe ?? 0;
    }
}

namespace Api
{
    public class ApuestaComprobada
    {
        public decimal importe;
        public int categoria = -1;
        public List<(int, string)> acertados = new List<(int, string)>();
        public List<(int, string)> estrellas = new List<(int, string)>();
    }

    // A ticket checked against its draw's result: each bet (multiples split into their simple bets), the
    // ticket's refund, Joker, Pleno al 15 and El Millón.
    public class Comprobacion
    {
        public Sorteo sorteo;
        public List<ApuestaComprobada> apuestas = new List<ApuestaComprobada>();
        public SortedDictionary<int, int> categorias = new SortedDictionary<int, int>();
        public decimal reintegro, joker;
        public List<(int, string)> jokerAcertados = new List<(int, string)>();
        public List<string> pleno;

        public decimal Bruto => apuestas.Sum(a => a.importe) + reintegro + joker;
        // Prizes above 40,000 € pay 20 % of the excess in tax.
        public decimal Neto => Bruto - Math.Round(Math.Max(0, Bruto - 40000) * 0.2m, 2);

        static readonly decimal[] PremiosJoker = { 0, 1, 5, 50, 300, 1000, 10000, 1000000 };

        public static Comprobacion De(Jugada j)
        {
            var s = j.SorteoJugado()?.Escrutar();
            var c = new Comprobacion { sorteo = s };
            if (s == null || !s.Celebrado)
                return c;
            for (int i = 0; i < j.apuestas.Count; i++)
            {
                var apuesta = j.apuestas[i];
                var a = new ApuestaComprobada();
                c.apuestas.Add(a);
                if (Sorteo.EsLoteria(j.juego_id))
                {
                    a.importe = s.PremioDecimo(apuesta[0]).Item1;
                    continue;
                }
                if (j.juego_id == 9)
                {
                    if (apuesta[0] == s.numeros[0])
                    {
                        a.importe = 1000000;
                        a.categoria = 1;
                    }
                    continue;
                }
                var estrellas = j.estrellas?.ElementAtOrDefault(i) ?? new List<string>();
                foreach (var (numeros, est) in Simples(j.juego_id, apuesta, estrellas))
                {
                    int cat = s.Categoria(numeros, est, j.reintegro, j.clave, j.pleno_15);
                    if (cat < 0)
                        continue;
                    a.importe += s.ImporteCategoria(cat);
                    if (a.categoria < 0 || s.ImporteCategoria(cat) > s.ImporteCategoria(a.categoria))
                        a.categoria = cat;
                    c.categorias[cat] = c.categorias.GetValueOrDefault(cat) + 1;
                }
                for (int p = 0; p < apuesta.Count; p++)
                {
                    if (j.juego_id == 11 && p < 14 && apuesta[p].Contains(s.numeros[p]))
                        a.acertados.Add((p, s.numeros[p]));
                    else if (s.Contiene(apuesta[p]))
                        a.acertados.Add((p, int.Parse(apuesta[p]).ToString()));
                }
                for (int p = 0; p < estrellas.Count; p++)
                    if (int.TryParse(estrellas[p], out int e) && (e.ToString() == (string)s.valores["estrella-1"] || e.ToString() == (string)s.valores["estrella-2"]))
                        a.estrellas.Add((p, e.ToString()));
            }
            if ((j.juego_id == 1 || j.juego_id == 4) && j.reintegro == (string)s.valores["reintegro"])
            {
                int simples = j.apuestas.Sum(a => Precios.Simples(j.juego_id, a, null));
                c.reintegro = simples * s.precio;
                c.categorias[6] = simples;
            }
            if (j.juego_id == 4 && j.joker != null)
            {
                var ganador = (string)s.valores["joker"];
                int delante = 0, detras = 0;
                while (delante < 7 && j.joker[delante] == ganador[delante]) delante++;
                while (detras < 7 && j.joker[6 - detras] == ganador[6 - detras]) detras++;
                int n = Math.Max(delante, detras);
                c.joker = PremiosJoker[n];
                for (int k = 0; k < n; k++)
                {
                    int p = delante >= detras ? k : 6 - k;
                    c.jokerAcertados.Add((p, j.joker[p].ToString()));
                }
            }
            if (j.juego_id == 11 && j.pleno_15 != null && j.pleno_15.Count == 2)
                c.pleno = new List<string> { j.pleno_15[0] == s.numeros[14] ? s.numeros[14] : "", j.pleno_15[1] == s.numeros[15] ? s.numeros[15] : "" };
            return c;
        }

        // The simple bets a bet holds: every choice of 6 (Bonoloto, Primitiva) or 5 numbers (El Gordo, Euromillones,
        // with every pair of its stars); the 5-number multiple plays its five with each other number.
        static IEnumerable<(List<string>, List<string>)> Simples(int juego, List<string> apuesta, List<string> estrellas)
        {
            if ((juego == 1 || juego == 4) && apuesta.Count == 5)
            {
                foreach (var n in Enumerable.Range(1, 49).Select(x => x.ToString()).Where(x => !apuesta.Any(a => int.Parse(a).ToString() == x)))
                    yield return (apuesta.Append(n).ToList(), estrellas);
                yield break;
            }
            int k = juego == 1 || juego == 4 ? 6 : juego == 3 || juego == 5 ? 5 : apuesta.Count;
            foreach (var numeros in Elegir(apuesta, k))
                foreach (var est in juego == 3 ? Elegir(estrellas, 2) : new[] { estrellas })
                    yield return (numeros, est);
        }

        static IEnumerable<List<string>> Elegir(List<string> lista, int k, int desde = 0)
        {
            if (k == 0)
            {
                yield return new List<string>();
                yield break;
            }
            for (int i = desde; i <= lista.Count - k; i++)
                foreach (var resto in Elegir(lista, k - 1, i + 1))
                    yield return resto.Prepend(lista[i]).ToList();
        }
    }
}
