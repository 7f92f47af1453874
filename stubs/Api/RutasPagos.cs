// Stands in for the backend's shop: the purchase summary page the app opens in its WebView (bets, décimos, company
// tenths, group participations) whose form pays from the balance, the top-up page whose form goes to the card-payment
// stand-in, and the catalogue behind them (companies by PIN, shipping options, public groups).
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Api
{
    // An order or a top-up shown on a page and waiting for its form to be submitted.
    public class Pendiente
    {
        public int cliente_id, unidades, seguro;
        public List<(Jugada jugada, Sorteo sorteo)> jugadas = new List<(Jugada, Sorteo)>();
        public Grupo grupo;
        public decimal total, gastos, cantidad;
        public string forma_envio, sede;
        public bool abono;
    }

    public static class RutasPagos
    {
        public static void Mapear(WebApplication app, ApiServer server)
        {
            var e = server.estado;

            app.MapGet("/v1/preview", (HttpContext ctx) =>
            {
                var c = server.Usuario(ctx);
                if (c == null)
                    return Pagina("Sesión caducada", "<p>Vuelve a entrar en la app.</p>", "calnonex://pedido-ko", 401);
                var q = ctx.Request.Query;
                var p = new Pendiente { cliente_id = c.id };
                string error = q.ContainsKey("participacion") ? Participacion(e, p, q["participacion"]) : Jugadas(e, p, q["jugadas"], q["envio_id"], q["sede_id"], q["empresa_id"]);
                if (error != null)
                    return Pagina("No se puede hacer la compra", "<p>" + Html(error) + "</p>", "calnonex://pedido-ko", 400);
                var codigo = Guid.NewGuid().ToString("N");
                e.pendientes[codigo] = p;
                var html = new StringBuilder("<ul>");
                if (p.grupo != null)
                    html.Append("<li>" + Html(p.grupo.nombre) + ": " + p.unidades + " participaciones, " + Precios.Texto(p.total) + " €</li>");
                foreach (var (j, s) in p.jugadas)
                    html.Append("<li>" + Html(Nombre(j.juego_id)) + ", sorteo del " + s.fecha.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) + ": "
                        + (Sorteo.EsLoteria(j.juego_id) ? "décimo " + j.apuestas[0][0] : j.apuestas.Count + (j.apuestas.Count == 1 ? " apuesta" : " apuestas"))
                        + ", " + Precios.Texto(j.precio) + " €</li>");
                html.Append("</ul>");
                if (p.gastos > 0)
                    html.Append("<p>Gastos de envío: " + Precios.Texto(p.gastos) + " €</p>");
                html.Append("<p>Total: " + Precios.Texto(p.total) + " €</p><p>Tu saldo: " + Precios.Texto(c.Total) + " €</p>");
                if (c.Total < p.total)
                    html.Append("<p>No tienes saldo suficiente para esta compra.</p>");
                html.Append("<form method=\"post\" action=\"/v1/preview\"><input type=\"hidden\" name=\"pedido\" value=\"" + codigo + "\">"
                    + "<button type=\"submit\">Pagar " + Precios.Texto(p.total) + " €</button></form>");
                return Pagina("Resumen de tu compra", html.ToString(), "calnonex://pedido-ko", 200);
            });

            // The form carries only the order's code: with enough balance the order is bought, else nothing changes.
            app.MapPost("/v1/preview", async (HttpContext ctx) =>
            {
                var codigo = (await ApiServer.Cuerpo(ctx)).GetValueOrDefault("pedido") ?? "";
                if (!e.pendientes.Remove(codigo, out var p) || p.cantidad > 0 || !Disponible(e, p))
                    return Results.Redirect("calnonex://pedido-ko");
                var c = e.Cuenta(p.cliente_id);
                if (c == null || p.total > c.Total)
                    return Results.Redirect("calnonex://pedido-ko");
                var pedido = e.NuevoPedido(c, p.total, p.gastos, p.forma_envio, p.sede);
                e.Cobrar(c, p.total, 3, "Pago del pedido " + pedido.id, pedido);
                foreach (var (j, s) in p.jugadas)
                {
                    e.NuevaJugada(j, s, pedido);
                    if (p.abono)
                        e.abonos.Add(new Abono { id = e.NuevoId(), cliente_id = c.id, jugada_id = j.id, ultima_jugada_id = j.id, desde = s.fecha });
                }
                if (p.grupo != null)
                    e.participaciones.Add(new Participacion
                    {
                        id = e.NuevoId(), grupo_id = p.grupo.id, cliente_id = c.id, num_participaciones = p.unidades, pedido_id = pedido.id, creado_el = DateTime.Now
                    });
                return Results.Redirect("calnonex://pedido-ok");
            });

            app.MapGet("/v1/personas/{id:int}/ingreso", (HttpContext ctx, int id, string cantidad, int? seguro) =>
            {
                var c = server.Propia(ctx, id);
                if (c == null)
                    return Pagina("Sesión caducada", "<p>Vuelve a entrar en la app.</p>", "calnonex://ingreso-no-seguro-ko", 401);
                if (!decimal.TryParse(cantidad, NumberStyles.Number, CultureInfo.InvariantCulture, out var importe) || importe < 5 || importe > 1000)
                    return Pagina("Ingreso no válido", "<p>El ingreso debe ser de 5 a 1000 €.</p>", "calnonex://ingreso-no-seguro-ko", 400);
                bool guardada = seguro == 0 && c.credit_card != null;
                var codigo = Guid.NewGuid().ToString("N");
                e.pendientes[codigo] = new Pendiente { cliente_id = c.id, cantidad = importe, seguro = guardada ? 0 : 1 };
                var html = "<p>Ingreso de " + Precios.Texto(importe) + " € en tu saldo.</p><form method=\"post\" action=\"/tpv/pago\">"
                    + "<input type=\"hidden\" name=\"operacion\" value=\"" + codigo + "\">"
                    + (guardada ? "<p>Tarjeta " + Html(c.credit_card) + "</p>"
                        : "<p>Número de tarjeta <input name=\"numero_tarjeta\"></p><p>Caducidad <input name=\"caducidad\"></p><p>CVV <input name=\"cvv\"></p>")
                    + "<button type=\"submit\">Pagar " + Precios.Texto(importe) + " €</button></form>";
                return Pagina("Ingresar saldo", html, "calnonex://ingreso-no-seguro-ko", 200);
            });

            app.MapGet("/v1/empresas/{pin}", (HttpContext ctx, string pin) =>
            {
                if (server.Usuario(ctx) == null)
                    return Results.Unauthorized();
                var emp = e.empresas.FirstOrDefault(x => x.pin.ToString() == pin);
                if (emp == null)
                    return ApiServer.Json(new { error = "No hay ninguna empresa con ese PIN" }, 404);
                return ApiServer.Json(new
                {
                    emp.id, emp.titulo, emp.slug, emp.gastos_envio, borrado = 0, emp.donacion, emp.info_donacion, emp.precio_decimo, emp.pin,
                    emp.contenido_app, emp.info_donacion_app,
                    ficheros = new[] { new { id = emp.id, titulo = "logo", nombre = emp.imagen, path = "empresas/" } },
                    sedes = emp.sedes.Select(s => new { s.id, s.gastos_envio, s.nombre, s.texto, envioDireccion = false }),
                    numeros = emp.numeros.Select(n => new { n.id, n.numero, cantidad = QuedanEmpresa(e, emp, n), borrado = 0 })
                });
            });

            app.MapGet("/v1/envios", (string dias_entrega_max) =>
            {
                var (op, valor) = RutasSorteos.Operador(dias_entrega_max ?? ">=0");
                int dias = int.Parse(valor, CultureInfo.InvariantCulture);
                return ApiServer.Json(e.envios.Where(v => v.activo == 1 && RutasSorteos.Compara(v.dias_entrega_max.CompareTo(dias), op)));
            });

            // Groups whose draw is still on sale and which have units left.
            app.MapGet("/v1/grupos/disponibles", () => ApiServer.Json(e.grupos
                .Where(g => DateTime.Now < Sorteo.PorId(g.sorteo_id).Cierre && QuedanGrupo(e, g) > 0).Select(g => RutasJugadas.JsonGrupo(e, g))));
        }

        // Still on sale when the form comes back: draws open, group units and décimos left.
        static bool Disponible(Estado e, Pendiente p)
        {
            if (p.jugadas.Any(x => DateTime.Now >= x.sorteo.Cierre))
                return false;
            if (p.grupo != null && (DateTime.Now >= Sorteo.PorId(p.grupo.sorteo_id).Cierre || p.unidades > QuedanGrupo(e, p.grupo)))
                return false;
            return FaltanDecimos(e, p) == null;
        }

        // Décimos must be in stock: the company's own numbers, or the shop's stock for that draw.
        static string FaltanDecimos(Estado e, Pendiente p)
        {
            var emp = e.empresas.FirstOrDefault(x => x.id == p.jugadas.FirstOrDefault().jugada?.empresa_id);
            foreach (var grupo in p.jugadas.Where(x => Sorteo.EsLoteria(x.jugada.juego_id)).GroupBy(x => (x.sorteo.id, x.jugada.apuestas[0][0])))
            {
                var (s, numero) = (grupo.First().sorteo, grupo.Key.Item2);
                int quedan = emp != null
                    ? emp.numeros.Where(n => n.numero == numero && s.juego_id == 6).Select(n => QuedanEmpresa(e, emp, n)).FirstOrDefault()
                    : e.Stock(s).Where(x => x.numero.numero == numero).Select(x => x.quedan).FirstOrDefault();
                if (grupo.Count() > quedan)
                    return "Solo quedan " + quedan + " décimos del " + numero;
            }
            return null;
        }

        static int QuedanGrupo(Estado e, Grupo g) => g.num_participaciones - e.Vendidas(g);

        static int QuedanEmpresa(Estado e, Empresa emp, NumeroEmpresa n) =>
            n.cantidad - e.jugadas.Count(j => j.empresa_id == emp.id && j.apuestas[0][0] == n.numero);

        static string Participacion(Estado e, Pendiente p, string texto)
        {
            try
            {
                var datos = JsonNode.Parse(texto);
                p.grupo = e.grupos.FirstOrDefault(g => g.id == (int)datos["grupo_id"]);
                p.unidades = (int)datos["unidades"];
            }
            catch (Exception ex) when (ex is JsonException || ex is InvalidOperationException || ex is FormatException || ex is ArgumentNullException)
            {
                return "Participación no válida";
            }
            if (p.grupo == null || DateTime.Now >= Sorteo.PorId(p.grupo.sorteo_id).Cierre)
                return "Este grupo ya no está disponible";
            if (p.unidades < 1 || p.unidades > QuedanGrupo(e, p.grupo))
                return "Solo quedan " + QuedanGrupo(e, p.grupo) + " participaciones";
            p.total = p.unidades * p.grupo.precio_participacion;
            return null;
        }

        // Reads the "jugadas" JSON the app sends raw, one ticket per play and draw, and prices it by the game rules.
        static string Jugadas(Estado e, Pendiente p, string texto, string envio, string sede, string empresa)
        {
            JsonArray lista;
            try
            {
                lista = JsonNode.Parse(texto ?? "").AsArray();
            }
            catch (Exception ex) when (ex is JsonException || ex is InvalidOperationException)
            {
                return "Pedido no válido";
            }
            Empresa emp = null;
            if (empresa != null && (emp = e.empresas.FirstOrDefault(x => x.id.ToString() == empresa)) == null)
                return "Empresa desconocida";
            try
            {
                foreach (var nodo in lista)
                {
                    int juego = (int)nodo["juego_id"];
                    foreach (var fecha in nodo["sorteos"].AsArray())
                    {
                        var s = Sorteo.Crear(juego, DateTime.ParseExact((string)fecha, new[] { "yyyy-MM-dd", "yyyy-M-d" }, CultureInfo.InvariantCulture, DateTimeStyles.None));
                        if (s == null || juego == 9)
                            return "No hay sorteo de " + Nombre(juego) + " el " + fecha;
                        if (DateTime.Now >= s.Cierre)
                            return "El sorteo de " + Nombre(juego) + " del " + fecha + " ya está cerrado";
                        var j = new Jugada
                        {
                            cliente_id = p.cliente_id, juego_id = juego, empresa_id = emp?.id ?? 0,
                            joker = juego == 4 && nodo["joker"] != null && (int)nodo["joker"] == 1 ? new Random().Next(0, 10000000).ToString("0000000") : null,
                            clave = juego == 5 ? ((int)nodo["clave"]).ToString() : null,
                            pleno_15 = juego == 11 ? nodo["pleno_15"].AsArray().Select(x => ((string)x).ToUpperInvariant()).ToList() : null
                        };
                        foreach (var a in nodo["apuestas"].AsArray())
                        {
                            j.apuestas.Add(a["numeros"].AsArray().Select(x => Normalizar(juego, x)).ToList());
                            if (juego == 3)
                                (j.estrellas ??= new List<List<string>>()).Add(a["estrellas"].AsArray().Select(x => Normalizar(juego, x)).ToList());
                        }
                        var error = Validar(j);
                        if (error != null)
                            return error;
                        j.precio = Precios.Jugada(j, s);
                        if (emp != null)
                        {
                            j.importe_donacion = emp.donacion;
                            j.precio = emp.precio_decimo + emp.donacion;
                        }
                        p.abono |= nodo["abono"] != null && (bool)nodo["abono"];
                        p.jugadas.Add((j, s));
                    }
                }
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is FormatException || ex is NullReferenceException || ex is ArgumentException)
            {
                return "Pedido no válido";
            }
            if (p.jugadas.Count == 0)
                return "El pedido está vacío";
            var falta = FaltanDecimos(e, p);
            if (falta != null)
                return falta;
            if (p.jugadas.Any(x => Sorteo.EsLoteria(x.jugada.juego_id)))
            {
                var sedeElegida = emp?.sedes.FirstOrDefault(x => x.id.ToString() == sede);
                var envioElegido = e.envios.FirstOrDefault(x => x.id.ToString() == (envio ?? "1"));
                if (sede != null && sedeElegida == null || sede == null && envioElegido == null)
                    return "Forma de envío no válida";
                p.forma_envio = sedeElegida != null ? "recogida" : envioElegido.id == 1 ? "consignacion" : "envio";
                p.sede = sedeElegida?.nombre;
                p.gastos = sedeElegida?.gastos_envio ?? envioElegido.coste;
            }
            p.total = p.jugadas.Sum(x => x.jugada.precio) + p.gastos;
            return null;
        }

        static string Normalizar(int juego, JsonNode valor)
        {
            var texto = valor.GetValueKind() == JsonValueKind.Number ? valor.ToJsonString() : (string)valor;
            if (Sorteo.EsLoteria(juego))
                return texto.PadLeft(5, '0');
            return juego == 11 ? texto.ToUpperInvariant() : int.Parse(texto, CultureInfo.InvariantCulture).ToString();
        }

        static string Validar(Jugada j)
        {
            bool Numeros(List<string> a, int min, int max, int desde, int hasta) =>
                a.Count >= min && a.Count <= max && a.Distinct().Count() == a.Count && a.All(n => int.Parse(n) >= desde && int.Parse(n) <= hasta);
            for (int i = 0; i < j.apuestas.Count; i++)
            {
                var a = j.apuestas[i];
                bool valida = j.juego_id switch
                {
                    1 or 4 => Numeros(a, 5, 11, 1, 49),
                    5 => Numeros(a, 5, 11, 1, 54) && int.Parse(j.clave) is >= 0 and <= 9,
                    3 => Numeros(a, 5, 10, 1, 50) && Numeros(j.estrellas[i], 2, 12, 1, 12),
                    11 => a.Count == 14 && a.All(x => x.Length > 0 && x.All(ch => "1X2".Contains(ch)))
                        && j.pleno_15.Count == 2 && j.pleno_15.All(x => new[] { "0", "1", "2", "M" }.Contains(x)),
                    _ => a.Count == 1 && a[0].Length == 5 && a[0].All(char.IsDigit)
                };
                if (!valida)
                    return "Apuesta no válida de " + Nombre(j.juego_id);
            }
            return j.apuestas.Count == 0 ? "Apuesta no válida de " + Nombre(j.juego_id) : null;
        }

        public static string Nombre(int juego) => juego switch
        {
            1 => "Bonoloto", 3 => "Euromillones", 4 => "La Primitiva", 5 => "El Gordo de la Primitiva", 6 => "Lotería de Navidad",
            7 => "Lotería Nacional", 8 => "Lotería del Niño", 9 => "El Millón", 11 => "La Quiniela", _ => "juego " + juego
        };

        internal static string Html(string texto) => (texto ?? "").Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");

        public static IResult Pagina(string titulo, string cuerpo, string volver, int estado) => Results.Content(
            "<!DOCTYPE html><html lang=\"es\"><head><meta charset=\"utf-8\"><title>" + Html(titulo) + "</title></head><body><h1>" + Html(titulo) + "</h1>"
            + cuerpo + "<p><a href=\"" + volver + "\">Volver</a></p></body></html>", "text/html; charset=utf-8", Encoding.UTF8, estado);
    }
}
