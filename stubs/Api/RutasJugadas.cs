// Stands in for the backend's ticket endpoints: a customer's tickets and group participations, one ticket, its prize
// check against the draw's result, sharing with friends and invitations (printing the push each friend is sent),
// subscriptions, the receipt picture, the certificate and the scanner's answer for the barcode of a ticket sold here.
using System.Globalization;
using System.Text.Json;

namespace Api
{
    public static class RutasJugadas
    {
        public static void Mapear(WebApplication app, ApiServer server)
        {
            var e = server.estado;

            // Tickets the account owns or was invited to and accepted, latest draw first.
            app.MapGet("/v1/personas/{id:int}/jugadas", (HttpContext ctx, int id, int? limit) =>
            {
                var c = server.Propia(ctx, id);
                if (c == null)
                    return Results.Unauthorized();
                return ApiServer.Json(e.jugadas.Where(j => Ve(e, j, c, true)).OrderByDescending(j => j.SorteoJugado().Momento).ThenByDescending(j => j.id)
                    .Take(limit ?? 100).Select(j => JsonJugada(e, j, false, Base(ctx))));
            });

            app.MapGet("/v1/jugadas/{id:int}", (HttpContext ctx, int id) => Jugada(ctx, id, false));
            app.MapGet("/v1/jugadas/{id:int}/avanzado", (HttpContext ctx, int id) => Jugada(ctx, id, true));

            IResult Jugada(HttpContext ctx, int id, bool avanzado)
            {
                var c = server.Usuario(ctx);
                if (c == null)
                    return Results.Unauthorized();
                var j = e.jugadas.FirstOrDefault(x => x.id == id);
                return j == null || !Ve(e, j, c, false) ? Results.NotFound() : ApiServer.Json(JsonJugada(e, j, avanzado, Base(ctx)));
            }

            app.MapGet("/v1/personas/{id:int}/participaciones", (HttpContext ctx, int id) =>
            {
                var c = server.Propia(ctx, id);
                if (c == null)
                    return Results.Unauthorized();
                return ApiServer.Json(e.participaciones.Where(p => p.cliente_id == c.id).OrderByDescending(p => p.creado_el).Select(p => new
                {
                    p.id, producto_grupo_id = p.grupo_id, p.cliente_id, p.num_participaciones, p.pedido_id, validada = 1, cancelada = 0,
                    creado_el = p.creado_el.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                    grupo = JsonGrupo(e, e.grupos.First(g => g.id == p.grupo_id)), premio = Precios.Texto(p.premio)
                }));
            });
            MapearCompartir(app, server);
        }

        static void MapearCompartir(WebApplication app, ApiServer server)
        {
            var e = server.estado;

            // Three body forms: {"publica":"0|1"}, {"ids":"12,40"} and {"ids":"12","publica":"1"}. Friends are invited
            // only while the draw is open.
            app.MapPost("/v1/personas/{id:int}/jugadas/{jid:int}/compartir", async (HttpContext ctx, int id, int jid) =>
            {
                var c = server.Propia(ctx, id);
                if (c == null)
                    return Results.Unauthorized();
                var j = e.jugadas.FirstOrDefault(x => x.id == jid && x.cliente_id == c.id);
                if (j == null)
                    return Results.NotFound();
                var f = await ApiServer.Cuerpo(ctx);
                var ids = (f.GetValueOrDefault("ids") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                    .Select(x => int.TryParse(x, out int n) ? n : 0).ToList();
                if (ids.Count > 0 && j.SorteoJugado().Celebrado)
                    return ApiServer.Json("El sorteo ya se ha celebrado", 409);
                if (ids.Any(x => !e.Amigos(c.id, x)))
                    return ApiServer.Json("Solo puedes compartir con tus amigos", 403);
                if (f.ContainsKey("publica"))
                    j.publica = f["publica"] == "1" ? 1 : 0;
                foreach (var amigo in ids.Distinct().Where(x => !e.invitaciones.Any(i => i.jugada_id == j.id && i.invitado_id == x && i.borrada == null)))
                {
                    var invitacion = new Invitacion { id = e.NuevoId(), jugada_id = j.id, invitado_id = amigo };
                    e.invitaciones.Add(invitacion);
                    // The push the friend is sent, printed as the device line that opens it.
                    Console.WriteLine("[push a " + e.Cuenta(amigo).email + "]\npush " + JsonSerializer.Serialize(new Dictionary<string, object>
                        { ["invitacionID"] = invitacion.id.ToString(), ["jugada"] = JsonJugada(e, j, false, Base(ctx)), ["juegoID"] = j.juego_id }, Estado.Json));
                }
                return ApiServer.Json(JsonJugada(e, j, false, Base(ctx)));
            });

            // The ticket's link, for friends it is shared with: what it plays, while it is public or shared.
            app.MapGet("/compartida/{codigo}", (string codigo) =>
            {
                var j = e.jugadas.FirstOrDefault(x => x.codigo == codigo);
                if (j == null || (j.publica != 1 && !e.invitaciones.Any(i => i.jugada_id == j.id && i.borrada == null)))
                    return RutasPagos.Pagina("Jugada no compartida", "<p>Esta jugada no está compartida.</p>", "calnonex://volver", 404);
                var duenyo = e.cuentas.First(c => c.id == j.cliente_id);
                return RutasPagos.Pagina("Jugada compartida", "<p>" + RutasPagos.Html(duenyo.nombre) + " comparte su jugada de "
                    + RutasPagos.Nombre(j.juego_id) + " del sorteo del " + j.SorteoJugado().fecha.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) + ": "
                    + string.Join(" / ", j.apuestas.Select(a => string.Join(" ", a))) + ".</p><p>Acepta la invitación desde la app.</p>", "calnonex://volver", 200);
            });

            app.MapGet("/v1/jugadas/{id:int}/invitaciones", (HttpContext ctx, int id, int? limit, int? offset) =>
            {
                var c = server.Usuario(ctx);
                var j = e.jugadas.FirstOrDefault(x => x.id == id);
                if (c == null || j == null || !Ve(e, j, c, false))
                    return Results.NotFound();
                return ApiServer.Json(Invitaciones(e, j).Skip(offset ?? 0).Take(limit ?? 100));
            });

            // The friend invited accepts ("1") or turns it down ("0").
            app.MapPut("/v1/invitaciones/{id:int}", async (HttpContext ctx, int id) =>
            {
                var c = server.Usuario(ctx);
                var i = e.invitaciones.FirstOrDefault(x => x.id == id && x.borrada == null);
                if (c == null || i == null || i.invitado_id != c.id)
                    return Results.NotFound();
                if (e.jugadas.First(x => x.id == i.jugada_id).SorteoJugado().Celebrado)
                    return ApiServer.Json("El sorteo ya se ha celebrado", 409);
                if ((await ApiServer.Cuerpo(ctx)).GetValueOrDefault("aceptada") == "1")
                    i.aceptada = 1;
                else
                    i.borrada = DateTime.Now;
                return ApiServer.Json(JsonInvitacion(e, i));
            });

            // The friend leaves the ticket, or its owner takes the friend out, while the draw is open.
            app.MapDelete("/v1/invitaciones/{id:int}", (HttpContext ctx, int id) =>
            {
                var c = server.Usuario(ctx);
                var i = e.invitaciones.FirstOrDefault(x => x.id == id && x.borrada == null);
                var j = i == null ? null : e.jugadas.First(x => x.id == i.jugada_id);
                if (c == null || i == null || (i.invitado_id != c.id && j.cliente_id != c.id))
                    return Results.NotFound();
                if (j.SorteoJugado().Celebrado)
                    return ApiServer.Json("El sorteo ya se ha celebrado", 409);
                i.borrada = DateTime.Now;
                return ApiServer.Json("ok");
            });

            // A subscription buys the same bets for each next draw of the game (see Estado.Actualizar).
            app.MapPost("/v1/abonos", async (HttpContext ctx) =>
            {
                var c = server.Usuario(ctx);
                if (c == null)
                    return Results.Unauthorized();
                int.TryParse((await ApiServer.Cuerpo(ctx)).GetValueOrDefault("jugada_id"), out int jid);
                var j = e.jugadas.FirstOrDefault(x => x.id == jid && x.cliente_id == c.id);
                if (j == null || new[] { 6, 8, 9, 11 }.Contains(j.juego_id))
                    return Results.NotFound();
                if (e.abonos.Any(a => a.cancelado_el == null && (a.jugada_id == j.id || a.id == j.abono_id)))
                    return ApiServer.Json("Esta jugada ya tiene un abono", 409);
                var abono = new Abono { id = e.NuevoId(), cliente_id = c.id, jugada_id = j.id, ultima_jugada_id = j.id, desde = j.SorteoJugado().fecha };
                e.abonos.Add(abono);
                j.abono_id = abono.id;
                return ApiServer.Json(new { abono.id, abono.jugada_id, abono.cliente_id });
            });

            app.MapDelete("/v1/abonos/{id:int}", (HttpContext ctx, int id) =>
            {
                var c = server.Usuario(ctx);
                var a = e.abonos.FirstOrDefault(x => x.id == id && x.cancelado_el == null);
                if (c == null || a == null || a.cliente_id != c.id)
                    return Results.NotFound();
                a.cancelado_el = DateTime.Now;
                a.cancelado_por = "cliente";
                return ApiServer.Json("ok");
            });

            // The receipt's picture is named by the ticket's barcode.
            app.MapGet("/v1/jugadas/{id:int}/resguardo", (HttpContext ctx, int id) =>
            {
                var c = server.Usuario(ctx);
                var j = e.jugadas.FirstOrDefault(x => x.id == id);
                if (c == null || j == null || !Ve(e, j, c, false))
                    return Results.NotFound();
                return Results.Text(Base(ctx) + "uploads/resguardos/" + j.codigo + ".png");
            });

            // Certificates are kept 30 days after the draw; an older ticket gets the "/old" answer.
            app.MapGet("/v1/jugadas/{id:int}/url-certificado", (HttpContext ctx, int id) =>
            {
                var c = server.Usuario(ctx);
                var j = e.jugadas.FirstOrDefault(x => x.id == id);
                if (c == null || j == null || !Ve(e, j, c, false))
                    return ApiServer.Json(new { error = "Jugada no encontrada" }, 404);
                bool antigua = j.SorteoJugado().fecha < DateTime.Today.AddDays(-30);
                return ApiServer.Json(new { url = Base(ctx) + "uploads/certificados/" + j.id + (antigua ? "/old" : ".pdf") });
            });

            app.MapGet("/uploads/certificados/{id:int}.pdf", (int id) =>
            {
                var j = e.jugadas.FirstOrDefault(x => x.id == id);
                if (j == null)
                    return Results.NotFound();
                var s = j.SorteoJugado();
                return Results.Bytes(Pdf(new[] { "Certificado de jugada", RutasPagos.Nombre(j.juego_id) + ", sorteo del " + s.fecha.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                    "Jugada " + j.id + ", código " + j.codigo, "Comprada el " + j.creado_el.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture),
                    "Apuestas: " + string.Join(" / ", j.apuestas.Select(a => string.Join(" ", a))), "Importe: " + Precios.Texto(j.precio) + " EUR" }), "application/pdf");
            });

            app.MapGet("/v1/qr/premio", (HttpContext ctx, string codigo) =>
            {
                if (server.Usuario(ctx) == null)
                    return Results.Unauthorized();
                var j = e.jugadas.FirstOrDefault(x => x.codigo != null && x.codigo == codigo && x.juego_id != 9);
                return j == null ? ApiServer.Json(new { error = "Código no reconocido" }, 404) : ApiServer.Json(Escaner(e, j));
            });
        }

        internal static string Base(HttpContext ctx) => ctx.Request.Scheme + "://" + ctx.Request.Host + "/";

        // The scanner's answer, in each game's shape; "juego_id" first, since the client picks the game by text search.
        static Dictionary<string, object> Escaner(Estado e, Jugada j)
        {
            var c = Comprobacion.De(j);
            var s = c.sorteo;
            bool loteria = Sorteo.EsLoteria(j.juego_id);
            int estado = !s.Celebrado ? 1 : c.Bruto > 0 ? 2 : 3;
            var r = new Dictionary<string, object>
            {
                ["juego_id"] = j.juego_id, ["premio"] = loteria ? (int)Math.Round(c.Neto) : Precios.Texto(c.Neto), ["estado"] = estado,
                ["mensaje"] = estado == 1 ? "El sorteo aún no se ha celebrado" : estado == 2 ? "¡Enhorabuena! Tu jugada tiene premio" : "Tu jugada no tiene premio"
            };
            var juego = new
            {
                id = j.juego_id, selae = 1, visible = 1, nombre = RutasPagos.Nombre(j.juego_id), slug = "juego-" + j.juego_id, s.hora_sorteo, s.hora_limite_sorteo,
                tiene_bote = s.bote > 0 && !loteria ? 1 : 0, tipo_juego = loteria ? 2 : 1, precio = ((int)(s.precio * 100)).ToString(), imagen = "juego-" + j.juego_id + ".png"
            };
            var fecha = s.Dia;
            var miniaturas = loteria ? new[] { new { id = s.id, titulo = "Décimo", path = "emails/", nombre = "decimo-" + s.id + ".png" } } : new object[0];
            var premios = s.premios.Select((p, i) => new
            {
                premio = new { id = s.id * 100 + i + 1, nombre = p.Nombre, p.categoria, p.aciertos },
                reintegro = p.reintegro ? 1 : 0, importe = p.importe
            }).ToList();
            if (loteria)
            {
                var numero = j.apuestas[0][0];
                r["jugada"] = new
                {
                    sorteos = !s.Celebrado ? null : new
                    {
                        s.id, s.juego_id, fecha, numero = (string)s.valores["premio-1"], s.hora_sorteo, s.hora_limite_sorteo,
                        valores_auxiliares = s.valores, premios_loteria_nacional = s.premiosLoteria, miniaturas
                    },
                    apuestas = new { numeros = int.Parse(numero), fraccion = int.Parse(j.fraccion), serie = int.Parse(j.serie) }
                };
                r["boleto"] = new
                {
                    juego, fecha, numero_sorteos = 1, apuestas = new[] { new { numeros = numero.Select(ch => ch - '0') } },
                    valores_auxiliares = new { fraccion = int.Parse(j.fraccion), serie = int.Parse(j.serie) }, precio = (int)j.precio, miniaturas
                };
                return r;
            }
            if (j.juego_id == 3)
            {
                var millon = e.jugadas.FirstOrDefault(x => x.jugada_relacionada_id == j.id);
                var datosMillon = new { numeros = millon?.apuestas[0][0] ?? "", id = millon?.id ?? 0, fecha };
                var apuestas = j.apuestas.Select((a, i) => new { numeros = a, estrellas = j.estrellas[i] }).ToList();
                r["jugada"] = new
                {
                    sorteos = !s.Celebrado ? new object[0] : new object[] { new
                    {
                        s.id, s.juego_id, fecha, s.numeros, valores_auxiliares = new Dictionary<string, object> { ["estrella-1"] = s.valores["estrella-1"], ["estrella-2"] = s.valores["estrella-2"] },
                        premios = premios.Select(p => new { p.premio, reintegro = "0", importe = Precios.Texto(p.importe) })
                    } },
                    juego, apuestas, millon = datosMillon, precio = j.precio
                };
                r["boleto"] = new { juego, fecha, numero_sorteos = "1", apuestas, valores_auxiliares = new { millon = datosMillon }, precio = j.precio, miniaturas };
                return r;
            }
            r["jugada"] = new
            {
                sorteos = !s.Celebrado ? new object[0] : new object[] { new
                {
                    s.id, s.juego_id, fecha, numeros = j.juego_id == 11 ? s.numeros.Take(14).ToList() : s.numeros, valores_auxiliares = s.valores, premios
                } },
                juego, j.pleno_15, j.joker, j.reintegro, j.clave, apuestas = j.apuestas.Select(a => new { numeros = a, valores_auxiliares = new { } }), precio = j.precio
            };
            r["boleto"] = new
            {
                juego, fecha, numero_sorteos = "1", apuestas = j.apuestas.Select(a => new { numeros = a }),
                valores_auxiliares = new { j.reintegro, j.joker }, precio = j.precio
            };
            return r;
        }

        // A one-page PDF with the given lines of text.
        static byte[] Pdf(string[] lineas)
        {
            string Escapar(string t) => t.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            var texto = "BT /F1 12 Tf 50 780 Td 18 TL " + string.Join(" ", lineas.Select(l => "(" + Escapar(l) + ") '")) + " ET";
            var objetos = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                "<< /Length " + System.Text.Encoding.Latin1.GetByteCount(texto) + " >>\nstream\n" + texto + "\nendstream"
            };
            var pdf = new System.Text.StringBuilder("%PDF-1.4\n");
            var posiciones = new List<int>();
            for (int i = 0; i < objetos.Length; i++)
            {
                posiciones.Add(System.Text.Encoding.Latin1.GetByteCount(pdf.ToString()));
                pdf.Append((i + 1) + " 0 obj\n" + objetos[i] + "\nendobj\n");
            }
            int xref = System.Text.Encoding.Latin1.GetByteCount(pdf.ToString());
            pdf.Append("xref\n0 " + (objetos.Length + 1) + "\n0000000000 65535 f \n");
            foreach (var p in posiciones)
                pdf.Append(p.ToString("0000000000") + " 00000 n \n");
            pdf.Append("trailer\n<< /Size " + (objetos.Length + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            return System.Text.Encoding.Latin1.GetBytes(pdf.ToString());
        }

        // The owner sees a ticket, and so does a friend invited to it (in the list only once accepted).
        static bool Ve(Estado e, Jugada j, Cuenta c, bool lista) =>
            j.cliente_id == c.id || e.invitaciones.Any(i => i.jugada_id == j.id && i.invitado_id == c.id && i.borrada == null && (!lista || i.aceptada == 1));

        public static Dictionary<string, object> JsonJugada(Estado e, Jugada j, bool avanzado, string baseUrl)
        {
            var s = j.SorteoJugado();
            var p = e.pedidos.First(x => x.id == j.pedido_id);
            var invitaciones = e.invitaciones.Where(i => i.jugada_id == j.id && i.borrada == null).ToList();
            var abono = e.abonos.LastOrDefault(a => a.id == j.abono_id || a.jugada_id == j.id);
            // A tenth's picture, on the ticket and on its draw.
            var miniaturas = Sorteo.EsLoteria(j.juego_id)
                ? new object[] { new { id = s.id, titulo = "Décimo", path = "emails/", nombre = "decimo-" + s.id + ".png", mime = "image/png" } } : new object[0];
            var r = new Dictionary<string, object>
            {
                ["id"] = j.id, ["pedido_id"] = j.pedido_id, ["cliente_id"] = j.cliente_id, ["validada"] = 1, ["juego_id"] = j.juego_id,
                ["fecha_sorteo"] = s.Dia, ["precio"] = j.precio, ["creado_el"] = j.creado_el.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                ["apuestas"] = j.apuestas.Select((a, i) => new
                {
                    id = j.id * 100 + i + 1, jugada_id = j.id, numeros = a, num_numeros = a.Count, escrutada = s.Celebrado ? 1 : 0,
                    valores_auxiliares = new { estrellas = j.estrellas?.ElementAtOrDefault(i) }
                }),
                ["numero_apuestas"] = j.apuestas.Count,
                ["jugada_relacionada_id"] = j.jugada_relacionada_id?.ToString(),
                ["compartida"] = invitaciones.Count > 0 ? "1" : null,
                ["publica"] = j.publica,
                ["link"] = baseUrl + "compartida/" + j.codigo,
                ["valores_jugada"] = new
                {
                    j.reintegro, j.joker, j.clave, j.serie, j.fraccion,
                    pleno_15 = j.pleno_15 == null ? null : new Dictionary<string, List<string>> { ["1"] = new List<string> { j.pleno_15[0] }, ["2"] = new List<string> { j.pleno_15[1] } }
                },
                ["invitaciones"] = Invitaciones(e, j),
                ["count_invitaciones_aceptadas"] = invitaciones.Count(i => i.aceptada == 1) + (invitaciones.Count > 0 ? 1 : 0),
                ["sorteo"] = new { s.id, s.juego_id, fecha = s.Dia, s.hora_sorteo, s.hora_limite_sorteo, s.precio, num_jornada = s.juego_id == 11 ? s.jornada.ToString() : null, miniaturas },
                ["abono"] = abono == null ? null : new
                {
                    abono.id, abono.cliente_id, abono.jugada_id, desde = abono.desde.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), hasta = (string)null,
                    numero_semanas = e.jugadas.Count(x => x.abono_id == abono.id) + 1, cobrado = 0,
                    cancelado_el = abono.cancelado_el?.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), abono.cancelado_por
                },
                ["importe_donacion"] = j.importe_donacion,
                ["pedido"] = new { p.id, p.gastos_envio, p.sede, p.forma_envio }
            };
            if (Sorteo.EsLoteria(j.juego_id))
                r["miniaturas"] = miniaturas;
            if (!s.Celebrado)
                return r;
            var c = Comprobacion.De(j);
            r["simulacion"] = new { sorteo_id = s.id, jugada_id = j.id, premio = c.Bruto, reintegro_premio = c.reintegro, joker_premio = c.joker, premio_impuestos = c.Neto };
            if (avanzado)
                r["comprobador_jugada"] = JsonComprobador(e, j, c);
            return r;
        }

        static object JsonComprobador(Estado e, Jugada j, Comprobacion c)
        {
            object Aciertos(List<(int, string)> lista) => lista.Select(x => new { posicion = x.Item1, acertado = x.Item2 });
            var auxiliares = new List<object>();
            if (c.reintegro > 0)
                auxiliares.Add(new { tipo = "reintegro", importe_premio = Precios.Texto(c.reintegro), acertados = new[] { new { posicion = 0, acertado = j.reintegro } } });
            if (j.joker != null)
                auxiliares.Add(new { tipo = "joker", importe_premio = Precios.Texto(c.joker), acertados = Aciertos(c.jokerAcertados) });
            var pleno = c.pleno?.Select((x, i) => new { posicion = i, acertado = x });
            return new
            {
                jugada_premiada = c.Bruto > 0, j.juego_id,
                categorias = c.categorias.Select(k => new { categoria = k.Key, total = k.Value }),
                apuestas = c.apuestas.Select(a => new
                {
                    importe_premio = Precios.Texto(a.importe), categoria = a.categoria < 0 ? null : a.categoria.ToString(),
                    acertados = Aciertos(a.acertados), valores_auxiliares = new { estrellas = Aciertos(a.estrellas), pleno_15 = pleno }
                }),
                premios_auxiliares = auxiliares,
                jugadas_relacionadas = e.jugadas.Where(x => x.jugada_relacionada_id == j.id).SelectMany(x => Comprobacion.De(x).apuestas
                    .Select((a, i) => (a, i)).Where(t => t.a.importe > 0)
                    .Select(t => new { juego_id = x.juego_id, categoria = 1, acertado = x.apuestas[t.i][0], importe_premio = Precios.Texto(t.a.importe) })),
                valores_auxiliares = new { pleno_15 = pleno }
            };
        }

        // A shared ticket lists its owner first, as an accepted invitation (id 0) holding the owner's part of the prize
        // (Estado.Actualizar pays it).
        static List<object> Invitaciones(Estado e, Jugada j)
        {
            var amigos = e.invitaciones.Where(i => i.jugada_id == j.id && i.borrada == null).ToList();
            var r = amigos.Select(i => JsonInvitacion(e, i)).ToList();
            if (amigos.Count > 0)
                r.Insert(0, JsonInvitacion(e, new Invitacion { jugada_id = j.id, invitado_id = j.cliente_id, aceptada = 1,
                    premio = j.premio - amigos.Where(i => i.aceptada == 1).Sum(i => i.premio) }));
            return r;
        }

        public static object JsonInvitacion(Estado e, Invitacion i)
        {
            var c = e.Cuenta(i.invitado_id);
            return new
            {
                i.id, i.jugada_id, i.invitado_id, i.aceptada, premio = Precios.Texto(i.premio),
                nombre_invitado = c == null ? "" : (c.nombre + " " + c.apellido_1).Trim()
            };
        }

        public static object JsonGrupo(Estado e, Grupo g)
        {
            var s = Sorteo.PorId(g.sorteo_id);
            int vendidas = e.Vendidas(g);
            return new
            {
                g.id, producto_id = g.id, g.num_grupo, g.num_participaciones, num_participaciones_vendidas = vendidas,
                vendido = vendidas >= g.num_participaciones ? 1 : 0, grupo_cerrado = vendidas >= g.num_participaciones || DateTime.Now >= s.Cierre ? 1 : 0,
                fecha_hora_sorteo = s.Momento.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                fecha_hora_limite_sorteo = s.Cierre.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                precio_participacion = Precios.Texto(g.precio_participacion), premio = Precios.Texto(g.premio),
                producto = new
                {
                    id = g.id, visible = 1, g.nombre, g.slug, g.app_prenombre, g.app_postnombre, g.app_descripcion, g.app_detalle_jugada,
                    ficheros = new[] { new { id = g.id, titulo = "icono", nombre = g.icono, path = "grupos/" } }
                }
            };
        }
    }
}
