// Stands in for the backend's ticket endpoints: a customer's tickets and group participations, one ticket, its prize
// check against the draw's result, sharing with friends and invitations, subscriptions, the receipt picture, the
// certificate and the scanner's answer for the barcode of a ticket sold here.
using System.Globalization;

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
                    .Take(limit ?? 100).Select(j => JsonJugada(e, j, false)));
            });

            app.MapGet("/v1/jugadas/{id:int}", (HttpContext ctx, int id) => Jugada(ctx, id, false));
            app.MapGet("/v1/jugadas/{id:int}/avanzado", (HttpContext ctx, int id) => Jugada(ctx, id, true));

            IResult Jugada(HttpContext ctx, int id, bool avanzado)
            {
                var c = server.Usuario(ctx);
                if (c == null)
                    return Results.Unauthorized();
                var j = e.jugadas.FirstOrDefault(x => x.id == id);
                return j == null || !Ve(e, j, c, false) ? Results.NotFound() : ApiServer.Json(JsonJugada(e, j, avanzado));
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
                    grupo = JsonGrupo(e, e.grupos.First(g => g.id == p.grupo_id))
                }));
            });
        }

        // The owner sees a ticket, and so does a friend invited to it (in the list only once accepted).
        static bool Ve(Estado e, Jugada j, Cuenta c, bool lista) =>
            j.cliente_id == c.id || e.invitaciones.Any(i => i.jugada_id == j.id && i.invitado_id == c.id && i.borrada == null && (!lista || i.aceptada == 1));

        public static Dictionary<string, object> JsonJugada(Estado e, Jugada j, bool avanzado)
        {
            var s = j.SorteoJugado();
            var p = e.pedidos.First(x => x.id == j.pedido_id);
            var invitaciones = e.invitaciones.Where(i => i.jugada_id == j.id && i.borrada == null).ToList();
            var abono = e.abonos.FirstOrDefault(a => a.id == j.abono_id || a.jugada_id == j.id);
            var r = new Dictionary<string, object>
            {
                ["id"] = j.id, ["pedido_id"] = j.pedido_id, ["cliente_id"] = j.cliente_id, ["validada"] = 1, ["juego_id"] = j.juego_id,
                ["fecha_sorteo"] = s.Fecha, ["precio"] = j.precio, ["creado_el"] = j.creado_el.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                ["apuestas"] = j.apuestas.Select((a, i) => new
                {
                    id = j.id * 100 + i + 1, jugada_id = j.id, numeros = a, num_numeros = a.Count, escrutada = s.Celebrado ? 1 : 0,
                    valores_auxiliares = new { estrellas = j.estrellas?.ElementAtOrDefault(i) }
                }),
                ["numero_apuestas"] = j.apuestas.Count,
                ["jugada_relacionada_id"] = j.jugada_relacionada_id?.ToString(),
                ["compartida"] = invitaciones.Count > 0 ? "1" : null,
                ["publica"] = j.publica,
                ["valores_jugada"] = new
                {
                    j.reintegro, j.joker, j.clave, j.serie, j.fraccion,
                    pleno_15 = j.pleno_15 == null ? null : new Dictionary<string, List<string>> { ["1"] = new List<string> { j.pleno_15[0] }, ["2"] = new List<string> { j.pleno_15[1] } }
                },
                ["invitaciones"] = invitaciones.Select(i => JsonInvitacion(e, i)),
                ["count_invitaciones_aceptadas"] = invitaciones.Count(i => i.aceptada == 1),
                ["sorteo"] = new { s.id, s.juego_id, fecha = s.Fecha, s.hora_sorteo, s.hora_limite_sorteo, s.precio, num_jornada = s.juego_id == 11 ? s.jornada.ToString() : null },
                ["abono"] = abono == null ? null : new
                {
                    abono.id, abono.cliente_id, abono.jugada_id, desde = abono.desde.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), hasta = (string)null,
                    numero_semanas = e.jugadas.Count(x => x.abono_id == abono.id) + 1, cobrado = 0,
                    cancelado_el = abono.cancelado_el?.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), abono.cancelado_por
                },
                ["importe_donacion"] = j.importe_donacion,
                ["pedido"] = new { p.id, p.gastos_envio, p.sede, p.forma_envio }
            };
            if (j.juego_id >= 6 && j.juego_id <= 8)
                r["miniaturas"] = new[] { new { id = s.id, titulo = "Décimo", path = "emails/", nombre = "decimo-" + s.id + ".png", mime = "image/png" } };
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
            int vendidas = e.participaciones.Where(p => p.grupo_id == g.id).Sum(p => p.num_participaciones);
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
