// Stands in for the backend's database: accounts, sessions, tickets, orders, balance movements, invitations,
// subscriptions, stock, companies, groups and promo codes, loaded from seed.json and kept in memory, one fresh copy
// per started server. Balances only change through Mover, which writes the movement.
using System.Globalization;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.Json;

namespace Api
{
    public class Cuenta
    {
        public int id;
        public string email, password, nombre, apellido_1, apellido_2, identificacion, fecha_nacimiento, telefono,
            direccion, ciudad, codigo_postal, provincia, numero_cuenta_bancaria, credit_card, embajador;
        public int email_validado;
        public bool telefono_validado;
        public decimal saldo_tarjeta, saldo_premios, saldo_no_disponible;
        public string social;
        public List<string> codigos_usados = new List<string>();
        public decimal Total => saldo_tarjeta + saldo_premios + saldo_no_disponible;
    }

    public class Jugada
    {
        public int id, cliente_id, juego_id, sorteo, sorteo_id, pedido_id, publica, empresa_id;
        public List<List<string>> apuestas = new List<List<string>>();
        public List<List<string>> estrellas;
        public string reintegro, joker, clave, serie, fraccion, codigo;
        public List<string> pleno_15;
        public decimal precio, premio, importe_donacion;
        public DateTime creado_el;
        public bool escrutada;
        public int? jugada_relacionada_id, abono_id;
        public Sorteo SorteoJugado() => Api.Sorteo.PorId(sorteo_id);
    }

    public class Movimiento
    {
        public int id, cliente_id, tipo_movimiento, pedido_id;
        public DateTime fecha;
        public string concepto_api;
        public decimal importe, saldo_total, resta_tarjeta, resta_premios;
    }

    public class Pedido
    {
        public int id, cliente_id;
        public DateTime fecha;
        public decimal total, gastos_envio;
        public string forma_envio, sede;
    }

    public class Invitacion
    {
        public int id, jugada_id, invitado_id, aceptada;
        public decimal premio;
        public DateTime? borrada;
    }

    public class Abono
    {
        public int id, cliente_id, jugada_id, ultima_jugada_id;
        public DateTime desde;
        public DateTime? cancelado_el;
        public string cancelado_por;
    }

    public class StockNumero { public int juego_id, cantidad; public string numero; }
    public class Administracion { public int id; public long phone; public string address, city, province; }
    public class Sede { public int id; public decimal gastos_envio; public string nombre, texto; }
    public class NumeroEmpresa { public int id, cantidad; public string numero; }
    public class Empresa
    {
        public int id, pin;
        public string titulo, slug, info_donacion, info_donacion_app, contenido_app, imagen;
        public decimal precio_decimo, donacion, gastos_envio;
        public List<Sede> sedes = new List<Sede>();
        public List<NumeroEmpresa> numeros = new List<NumeroEmpresa>();
    }
    public class Envio { public int id, dias_entrega_min, dias_entrega_max, activo; public decimal coste; public string nombre, slug, texto; }
    public class Grupo
    {
        public int id, juego_id, sorteo, sorteo_id, num_grupo, num_participaciones;
        public decimal precio_participacion, premio;
        public bool pagado;
        public List<List<string>> apuestas, estrellas;
        public string nombre, slug, app_prenombre, app_postnombre, app_descripcion, app_detalle_jugada, icono;
    }
    public class Participacion { public int id, grupo_id, cliente_id, num_participaciones, pedido_id; public decimal premio; public DateTime creado_el; }
    public class Codigo { public string codigo, valido_hasta; public decimal importe; }
    public class Version { public int id; public string numero, novedades, comentarios, fecha; }

    public class Estado
    {
        public List<Cuenta> cuentas = new List<Cuenta>();
        public List<int[]> amistades = new List<int[]>();
        public List<Jugada> jugadas = new List<Jugada>();
        public List<StockNumero> stock = new List<StockNumero>();
        public List<Administracion> administraciones = new List<Administracion>();
        public List<Empresa> empresas = new List<Empresa>();
        public List<Envio> envios = new List<Envio>();
        public List<Grupo> grupos = new List<Grupo>();
        public List<Codigo> codigos = new List<Codigo>();
        public List<Version> versiones = new List<Version>();
        public List<Participacion> participaciones = new List<Participacion>();

        public List<Movimiento> movimientos = new List<Movimiento>();
        public List<Pedido> pedidos = new List<Pedido>();
        public List<Invitacion> invitaciones = new List<Invitacion>();
        public List<Abono> abonos = new List<Abono>();
        public Dictionary<string, int> sesiones = new Dictionary<string, int>();
        public Dictionary<string, Pendiente> pendientes = new Dictionary<string, Pendiente>();
        public Dictionary<int, (string telefono, string pin)> pines = new Dictionary<int, (string, string)>();
        public Dictionary<string, int> validaciones = new Dictionary<string, int>();
        public List<(int cliente_id, string telefono, DateTime fecha)> llamadas = new List<(int, string, DateTime)>();
        public List<Lead> leads = new List<Lead>();

        int ultimoId = 1;
        public int NuevoId() => ++ultimoId;

        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            IncludeFields = true,
            PropertyNameCaseInsensitive = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            PropertyNamingPolicy = null,
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        public static Estado Cargar()
        {
            using var seed = Assembly.GetExecutingAssembly().GetManifestResourceStream("seed.json");
            var e = JsonSerializer.Deserialize<Estado>(seed, Json);
            e.ultimoId = e.cuentas.Select(c => c.id).Concat(e.jugadas.Select(j => j.id)).DefaultIfEmpty(0).Max();
            // Seed balances come with the movements that made them; seed tickets of past draws are already paid.
            foreach (var c in e.cuentas)
            {
                decimal tarjeta = c.saldo_tarjeta, premios = c.saldo_premios;
                c.saldo_tarjeta = c.saldo_premios = 0;
                if (tarjeta > 0)
                    e.Mover(c, tarjeta, 0, 0, 51, "Ingreso con tarjeta", null, DateTime.Now.AddDays(-7));
                if (premios > 0)
                    e.Mover(c, 0, premios, 0, 2, "Abono de premio", null, DateTime.Now.AddDays(-3));
            }
            var semilla = e.jugadas;
            e.jugadas = new List<Jugada>();
            foreach (var j in semilla)
            {
                var s = Sorteo.Relativo(j.juego_id, j.sorteo);
                var pedido = e.NuevoPedido(e.Cuenta(j.cliente_id), 0, 0, Sorteo.EsLoteria(j.juego_id) ? "consignacion" : null, null);
                var nueva = e.NuevaJugada(j, s, pedido, DateTime.Now.AddDays(-10));
                pedido.total = nueva.precio;
                if (s.Celebrado)
                    foreach (var r in e.jugadas.Where(x => x == nueva || x.jugada_relacionada_id == nueva.id))
                    {
                        r.escrutada = true;
                        r.premio = Comprobacion.De(r).Neto;
                    }
            }
            foreach (var g in e.grupos)
                g.sorteo_id = Sorteo.Relativo(g.juego_id, g.sorteo).id;
            foreach (var p in e.participaciones)
            {
                var g = e.grupos.First(x => x.id == p.grupo_id);
                p.id = e.NuevoId();
                p.creado_el = DateTime.Now.AddDays(-2);
                p.pedido_id = e.NuevoPedido(e.Cuenta(p.cliente_id), p.num_participaciones * g.precio_participacion, 0, null, null).id;
            }
            return e;
        }

        public Cuenta Cuenta(int id) => cuentas.FirstOrDefault(c => c.id == id);

        public Cuenta PorToken(string token) =>
            token != null && sesiones.TryGetValue(token, out int id) ? Cuenta(id) : null;

        public string AbrirSesion(Cuenta c)
        {
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(20)).ToLowerInvariant();
            sesiones[token] = c.id;
            return token;
        }

        public bool Amigos(int a, int b) => amistades.Any(p => (p[0] == a && p[1] == b) || (p[0] == b && p[1] == a));

        // Changes the three balances by the given amounts and writes the movement.
        public Movimiento Mover(Cuenta c, decimal tarjeta, decimal premios, decimal promo, int tipo, string concepto, Pedido pedido, DateTime? fecha = null)
        {
            // A closed account gets nothing more.
            if (c == null)
                return null;
            c.saldo_tarjeta += tarjeta;
            c.saldo_premios += premios;
            c.saldo_no_disponible += promo;
            var m = new Movimiento
            {
                id = movimientos.Count + 1, cliente_id = c.id, fecha = fecha ?? DateTime.Now, concepto_api = concepto,
                importe = tarjeta + premios + promo, tipo_movimiento = tipo, saldo_total = c.Total,
                resta_tarjeta = -Math.Min(tarjeta, 0), resta_premios = -Math.Min(premios, 0), pedido_id = pedido?.id ?? 0
            };
            movimientos.Add(m);
            return m;
        }

        // Takes an amount from the promotional balance first, then the card balance, then the prize balance.
        public bool Cobrar(Cuenta c, decimal importe, int tipo, string concepto, Pedido pedido)
        {
            if (importe > c.Total)
                return false;
            decimal promo = Math.Min(importe, c.saldo_no_disponible);
            decimal tarjeta = Math.Min(importe - promo, c.saldo_tarjeta);
            Mover(c, -tarjeta, -(importe - promo - tarjeta), -promo, tipo, concepto, pedido);
            return true;
        }

        // The units of a group bought so far.
        public int Vendidas(Grupo g) => participaciones.Where(p => p.grupo_id == g.id).Sum(p => p.num_participaciones);

        public Pedido NuevoPedido(Cuenta c, decimal total, decimal gastos, string forma, string sede)
        {
            var p = new Pedido { id = pedidos.Count + 1, cliente_id = c.id, fecha = DateTime.Now, total = total, gastos_envio = gastos, forma_envio = forma, sede = sede };
            pedidos.Add(p);
            return p;
        }

        // Stores a ticket for a draw with its own barcode, plus the El Millón ticket a Euromillones one carries.
        public Jugada NuevaJugada(Jugada j, Sorteo s, Pedido pedido, DateTime? creada = null)
        {
            var rnd = new Random();
            if (j.id == 0)
                j.id = NuevoId();
            j.sorteo_id = s.id;
            j.pedido_id = pedido.id;
            j.creado_el = creada ?? DateTime.Now;
            j.precio = j.precio > 0 ? j.precio : Precios.Jugada(j, s);
            j.codigo = j.juego_id.ToString("00") + j.id.ToString("00000000") + rnd.Next(0, 1000000).ToString("000000");
            if (j.juego_id == 1 || j.juego_id == 4)
                j.reintegro ??= rnd.Next(0, 10).ToString();
            if (Sorteo.EsLoteria(j.juego_id))
            {
                j.serie ??= rnd.Next(1, j.juego_id == 7 ? 11 : 173).ToString();
                j.fraccion ??= rnd.Next(1, 11).ToString();
            }
            jugadas.Add(j);
            if (j.juego_id == 3)
            {
                NuevaJugada(new Jugada
                {
                    cliente_id = j.cliente_id, juego_id = 9, jugada_relacionada_id = j.id,
                    apuestas = j.apuestas.Select(a => new List<string> { Sorteo.CodigoMillon(rnd) }).ToList()
                }, Sorteo.Crear(9, s.fecha), pedido, creada);
            }
            return j;
        }

        // Pays every ticket whose draw has been held (shared tickets split among the owner and the friends who
        // accepted) and renews subscriptions whose draw has closed. Runs before each request reads the state.
        public void Actualizar()
        {
            foreach (var j in jugadas.Where(j => !j.escrutada && j.SorteoJugado().Celebrado).ToList())
            {
                j.escrutada = true;
                j.premio = Comprobacion.De(j).Neto;
                if (j.premio <= 0)
                    continue;
                var aceptadas = invitaciones.Where(i => i.jugada_id == j.id && i.aceptada == 1 && i.borrada == null).ToList();
                decimal parte = Math.Floor(j.premio * 100 / (aceptadas.Count + 1)) / 100;
                foreach (var i in aceptadas)
                {
                    i.premio = parte;
                    Mover(Cuenta(i.invitado_id), 0, parte, 0, 5, "Reparto de premio de la jugada " + j.id, null);
                }
                Mover(Cuenta(j.cliente_id), 0, j.premio - parte * aceptadas.Count, 0, 2, "Abono de premio de la jugada " + j.id, null);
            }
            // A group's prize is shared out by participations.
            foreach (var g in grupos.Where(g => !g.pagado && Sorteo.PorId(g.sorteo_id).Celebrado))
            {
                g.pagado = true;
                g.premio = Comprobacion.De(new Jugada { juego_id = g.juego_id, sorteo_id = g.sorteo_id, apuestas = g.apuestas, estrellas = g.estrellas }).Neto;
                var suyas = participaciones.Where(p => p.grupo_id == g.id).ToList();
                int vendidas = suyas.Sum(p => p.num_participaciones);
                foreach (var p in suyas.Where(p => g.premio > 0))
                {
                    p.premio = Math.Floor(g.premio * p.num_participaciones / vendidas * 100) / 100;
                    Mover(Cuenta(p.cliente_id), 0, p.premio, 0, 6, "Abono de premio de la peña " + g.nombre, null);
                }
            }
            foreach (var a in abonos.Where(a => a.cancelado_el == null).ToList())
            {
                var ultima = jugadas.First(j => j.id == a.ultima_jugada_id);
                if (DateTime.Now < ultima.SorteoJugado().Cierre)
                    continue;
                var siguiente = Sorteo.Relativo(ultima.juego_id, 1);
                var c = Cuenta(a.cliente_id);
                decimal precio = Precios.Jugada(ultima, siguiente);
                if (siguiente == null || c == null || precio > c.Total)
                {
                    a.cancelado_el = DateTime.Now;
                    a.cancelado_por = "saldo";
                    continue;
                }
                var pedido = NuevoPedido(c, precio, 0, null, null);
                Cobrar(c, precio, 4, "Pago de abono, pedido " + pedido.id, pedido);
                var nueva = NuevaJugada(new Jugada
                {
                    cliente_id = c.id, juego_id = ultima.juego_id, apuestas = ultima.apuestas, estrellas = ultima.estrellas,
                    joker = ultima.joker == null ? null : new Random().Next(0, 10000000).ToString("0000000"), clave = ultima.clave, abono_id = a.id
                }, siguiente, pedido);
                a.ultima_jugada_id = nueva.id;
            }
        }

        // Numbers of a lottery draw still for sale: the seed's stock less the décimos sold for that draw.
        public List<(StockNumero numero, int quedan)> Stock(Sorteo s)
        {
            return stock.Where(n => n.juego_id == s.juego_id)
                .Select(n => (n, n.cantidad - jugadas.Count(j => j.sorteo_id == s.id && j.empresa_id == 0 && j.apuestas[0][0] == n.numero)))
                .ToList();
        }
    }

    // Prices as the game rules set them: a multiple bet costs each simple bet it holds; décimos the draw's price.
    public static class Precios
    {
        public static int Combinaciones(int n, int k)
        {
            if (n < k) return 0;
            long r = 1;
            for (int i = 1; i <= k; i++)
                r = r * (n - k + i) / i;
            return (int)r;
        }

        public static int Simples(int juego, List<string> apuesta, List<string> estrellas)
        {
            switch (juego)
            {
                case 1:
                case 4:
                    // The 5-number multiple plays those five with each of the other 44 numbers.
                    return apuesta.Count == 5 ? 44 : Combinaciones(apuesta.Count, 6);
                case 5:
                    return Combinaciones(apuesta.Count, 5);
                case 3:
                    return Combinaciones(apuesta.Count, 5) * Combinaciones(estrellas?.Count ?? 0, 2);
                default:
                    return 1;
            }
        }

        public static decimal Jugada(Jugada j, Sorteo s)
        {
            if (s == null)
                return 0;
            if (Sorteo.EsLoteria(j.juego_id))
                return s.precio * j.apuestas.Count;
            decimal total = 0;
            for (int i = 0; i < j.apuestas.Count; i++)
                total += Simples(j.juego_id, j.apuestas[i], j.estrellas?.ElementAtOrDefault(i)) * s.precio;
            if (j.juego_id == 4 && j.joker != null)
                total += 1;
            return total;
        }

        public static string Texto(decimal importe) => importe.ToString("0.00", CultureInfo.InvariantCulture);
    }
}
