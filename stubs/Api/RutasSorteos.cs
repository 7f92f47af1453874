// Stands in for the backend's draw endpoints (the week's draws, results, one draw with its prize table, the widget's
// jackpots), the lottery stock, the app versions, the host's files under uploads/ (version.txt, the update file,
// pictures) and the terms page.
using System.Globalization;

namespace Api
{
    public static class RutasSorteos
    {
        // A 1x1 white PNG stands for every picture the host serves.
        static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

        public static void Mapear(WebApplication app, ApiServer server)
        {
            var e = server.estado;

            app.MapGet("/v1/sorteos/avanzado", (HttpRequest req) =>
            {
                var lista = Filtrar(req).ToList();
                bool Especial(Sorteo s) => s.juego_id == 6 || s.juego_id == 8;
                return ApiServer.Json(new
                {
                    listadoSorteos = lista.Where(s => !Especial(s)).Select(JsonSorteo),
                    listadoEspecial = lista.Where(Especial).Select(JsonSorteo)
                });
            });

            app.MapGet("/v1/sorteos", (HttpRequest req) => ApiServer.Json(Filtrar(req).Select(JsonSorteo)));

            // The results of the last two weeks (or from initial_date on), newest first.
            app.MapGet("/v1/sorteos/listado", (string initial_date) =>
            {
                var desde = initial_date == null ? DateTime.Today.AddDays(-14) : Fecha(initial_date);
                return ApiServer.Json(Sorteo.Ventana().Where(s => s.Celebrado && s.fecha >= desde)
                    .OrderByDescending(s => s.Momento).ThenBy(s => s.juego_id).Select(JsonSorteo));
            });

            app.MapGet("/v1/sorteos/{id:int}", (int id) =>
            {
                var s = Sorteo.PorId(id);
                return s == null ? Results.NotFound() : ApiServer.Json(JsonSorteo(s));
            });

            // The next open draw of each game with a jackpot.
            app.MapGet("/v1/sorteos/botes", () => ApiServer.Json(new[] { 3, 4, 5, 1, 6, 8, 7 }
                .Select(j => Sorteo.Relativo(j, 1)).Where(s => s != null && s.bote > 0 && s.fecha <= DateTime.Today.AddDays(200)).Select(JsonSorteo)));

            app.MapGet("/v1/stock", (string fecha) =>
            {
                var s = LoteriaDel(fecha);
                if (s == null)
                    return ApiServer.Json(new object[0]);
                var numero = s.Numero();
                return ApiServer.Json(e.Stock(s).Where(x => x.quedan > 0)
                    .Select(x => new { id = (e.stock.IndexOf(x.numero) + 1).ToString(), x.numero.numero, sorteo_numero = numero, cantidad = x.quedan }));
            });

            // Search by number for a draw: the shop's own stock, else the outlets holding it, else a few of the
            // shop's numbers instead.
            app.MapPost("/v1/personas/{id:int}/tickets/busqueda", async (HttpContext ctx, int id) =>
            {
                if (server.Propia(ctx, id) == null)
                    return Results.Unauthorized();
                var f = await ApiServer.Cuerpo(ctx);
                var buscado = (f.GetValueOrDefault("terminacion") ?? "").Trim();
                var s = LoteriaDel(f.GetValueOrDefault("fechaSorteo") ?? "");
                if (s == null || buscado == "" || !buscado.All(char.IsDigit))
                    return ApiServer.Json("Búsqueda no válida", 400);
                var numero = s.Numero();
                var stock = e.Stock(s).Where(x => x.quedan > 0).ToList();
                object Numeros(IEnumerable<(StockNumero numero, int quedan)> lista) => lista.Select(x => new
                {
                    id = e.stock.IndexOf(x.numero) + 1, x.numero.numero, sorteo_numero = numero, cantidad = x.quedan
                });
                var propios = stock.Where(x => x.numero.numero.EndsWith(buscado)).ToList();
                if (propios.Count > 0)
                    return ApiServer.Json(new { contenido = "numeros", tipo = "stock_propio", resultado = Numeros(propios) });
                var completo = buscado.PadLeft(5, '0');
                var administraciones = e.administraciones.Select(a => (a, series: new Random(int.Parse(completo) * 31 + a.id * 7 + s.id).Next(-6, 5)))
                    .Where(x => x.series > 0).ToList();
                if (administraciones.Count > 0)
                    return ApiServer.Json(new
                    {
                        contenido = "administraciones", tipo = "administraciones",
                        resultado = administraciones.Select(x => new { x.a.id, x.a.address, x.a.city, x.a.province, x.a.phone, countSeries = x.series, numero = completo })
                    });
                return ApiServer.Json(new { contenido = "numeros", tipo = "stock_local_aleatorios", resultado = Numeros(stock.Take(3)) });
            });

            app.MapGet("/v1/versiones", (int? limit, string sort) =>
            {
                var lista = sort == "-id" ? e.versiones.OrderByDescending(v => v.id) : e.versiones.OrderBy(v => v.id);
                return ApiServer.Json(lista.Take(limit ?? 100).Select(v => new { id = v.id.ToString(), v.numero, v.novedades, v.comentarios, v.fecha }));
            });

            app.MapGet("/uploads/android/version.txt", () => Results.Text(e.versiones.OrderBy(v => v.id).Last().numero + "\n"));

            // The update file: an empty zip archive, which is what an apk is wrapped in.
            app.MapGet("/uploads/android/loteriacalnonex.apk", () =>
                Results.Bytes(new byte[] { 0x50, 0x4B, 0x05, 0x06 }.Concat(new byte[18]).ToArray(), "application/vnd.android.package-archive"));

            app.MapGet("/uploads/{**ruta}", (string ruta) =>
                ruta.EndsWith(".png") || ruta.EndsWith(".jpg") ? Results.Bytes(Png, ruta.EndsWith(".png") ? "image/png" : "image/jpeg") : Results.NotFound());

            app.MapGet("/terminos-y-condiciones.html", () => Results.Content("<!DOCTYPE html><html lang=\"es\"><head><meta charset=\"utf-8\">"
                + "<title>Términos y condiciones</title></head><body><h1>Términos y condiciones</h1>"
                + "<p>Solo pueden jugar los mayores de 18 años con una cuenta a su nombre.</p>"
                + "<p>Los boletos se compran con el saldo de la cuenta y quedan custodiados hasta el sorteo.</p>"
                + "<p>Los premios se abonan en el saldo de premios, que puede cobrarse por transferencia a partir de 5 €.</p>"
                + "</body></html>", "text/html; charset=utf-8"));
        }

        // The Lotería Nacional draw held that day, if any.
        static Sorteo LoteriaDel(string fecha) => new[] { 6, 7, 8 }.Select(j => Sorteo.Crear(j, Fecha(fecha))).FirstOrDefault(x => x != null);

        static DateTime Fecha(string texto) =>
            DateTime.ParseExact(texto.Trim(), new[] { "yyyy-M-d", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None);

        // The query operators the client sends: fecha=>=D, fecha=<D, escrutado=<>null, juego_id=N, sort=[-]fecha, limit, offset.
        static IEnumerable<Sorteo> Filtrar(HttpRequest req)
        {
            var q = req.Query;
            IEnumerable<Sorteo> lista = Sorteo.Ventana();
            if (q.ContainsKey("juego_id"))
                lista = lista.Where(s => s.juego_id.ToString() == q["juego_id"]);
            if (q.ContainsKey("fecha"))
            {
                var (op, valor) = Operador(q["fecha"]);
                var d = Fecha(valor);
                lista = lista.Where(s => Compara(s.fecha.CompareTo(d), op));
            }
            if (q.ContainsKey("escrutado"))
            {
                var (op, valor) = Operador(q["escrutado"]);
                bool celebrados = (op == "<>") == (valor == "null");
                lista = lista.Where(s => s.Celebrado == celebrados);
            }
            lista = q["sort"] == "-fecha" ? lista.OrderByDescending(s => s.Momento) : lista.OrderBy(s => s.Momento);
            int.TryParse(q["offset"], out int offset);
            return lista.Skip(offset).Take(int.TryParse(q["limit"], out int limit) ? limit : 100);
        }

        public static (string, string) Operador(string valor)
        {
            foreach (var op in new[] { ">=", "<=", "<>", ">", "<", "=" })
                if (valor.StartsWith(op))
                    return (op, valor.Substring(op.Length));
            return ("=", valor);
        }

        public static bool Compara(int c, string op) => op switch
        {
            ">=" => c >= 0, "<=" => c <= 0, "<>" => c != 0, ">" => c > 0, "<" => c < 0, _ => c == 0
        };

        public static Dictionary<string, object> JsonSorteo(Sorteo s)
        {
            s.Escrutar();
            var r = new Dictionary<string, object>
            {
                ["id"] = s.id, ["juego_id"] = s.juego_id, ["fecha"] = s.Dia, ["hora_sorteo"] = s.hora_sorteo,
                ["hora_limite_sorteo"] = s.hora_limite_sorteo,
                ["fecha_limite"] = s.fecha_limite.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " " + s.hora_limite_sorteo,
                ["precio"] = s.precio, ["bote"] = s.bote.ToString(CultureInfo.InvariantCulture), ["imagen"] = "juego-" + s.juego_id + ".png",
                ["escrutado"] = s.Celebrado ? s.Momento.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : null,
                ["numeros"] = s.numeros, ["valores_auxiliares"] = s.valores,
                ["premios"] = s.premios.Select((p, i) => new
                {
                    premio = new { id = s.id * 100 + i + 1, nombre = p.Nombre, p.categoria, p.aciertos },
                    reintegro = p.reintegro ? 1 : 0, p.importe
                }),
                ["premios_loteria_nacional"] = s.premiosLoteria
            };
            if (s.juego_id == 11)
            {
                r["num_jornada"] = s.jornada.ToString();
                r["info_jornada"] = "Jornada " + s.jornada + " de Liga";
                r["partidos"] = s.Partidos();
            }
            if (Sorteo.EsLoteria(s.juego_id))
            {
                r["miniaturas"] = new[] { new { id = s.id, titulo = "Décimo", path = "emails/", nombre = "decimo-" + s.id + ".png", mime = "image/png" } };
            }
            if (s.juego_id == 3 && s.Celebrado)
            {
                var millon = Sorteo.Crear(9, s.fecha).Escrutar();
                r["sorteos_relacionados"] = new
                {
                    el_millon = new
                    {
                        millon.id, millon.juego_id, fecha = millon.Dia, millon.hora_sorteo, millon.hora_limite_sorteo,
                        fecha_limite = millon.Dia + " " + millon.hora_limite_sorteo, millon.numeros,
                        premios = new[] { new { premio = new { id = 1, nombre = "El Millón", categoria = 1, aciertos = "1" }, reintegro = 0, importe = "1000000.00" } }
                    }
                };
            }
            return r;
        }
    }
}
