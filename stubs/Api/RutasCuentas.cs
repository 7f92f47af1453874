// Stands in for the backend's account endpoints: sign-in (password, Facebook, Google, Apple and Google's own token
// endpoint), registration, password recovery, the profile with the status codes the app maps, balance movements,
// prize collection, e-mail and phone (SMS PIN) validation, promo codes, friends and the call log.
using System.Globalization;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Api
{
    public static class RutasCuentas
    {
        static readonly Regex EmailValido = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public static void Mapear(WebApplication app, ApiServer server)
        {
            var e = server.estado;

            IResult Sesion(Cuenta c) => ApiServer.Json(new { token = e.AbrirSesion(c), cliente_id = c.id.ToString(), email = c.email });

            // A social token seen for the first time opens its own account.
            IResult Social(string red, string token)
            {
                if (string.IsNullOrEmpty(token))
                    return ApiServer.Json(new { error = "Falta el token" }, 401);
                var clave = red + ":" + token;
                var c = e.cuentas.FirstOrDefault(x => x.social == clave);
                if (c == null)
                {
                    c = new Cuenta { id = e.NuevoId(), social = clave, nombre = "Usuario de " + red, email_validado = 1 };
                    c.embajador = "SOC" + c.id;
                    e.cuentas.Add(c);
                }
                return Sesion(c);
            }

            app.MapPost("/v1/login", async (HttpContext ctx) =>
            {
                var f = await ApiServer.Cuerpo(ctx);
                var login = f.GetValueOrDefault("login") ?? "";
                var c = e.cuentas.FirstOrDefault(x => x.password != null && x.password == f.GetValueOrDefault("password")
                    && (string.Equals(x.email, login, StringComparison.OrdinalIgnoreCase) || string.Equals(x.identificacion, login, StringComparison.OrdinalIgnoreCase)));
                return c == null ? ApiServer.Json(new { error = "Usuario o contraseña incorrectos" }, 401) : Sesion(c);
            });

            app.MapPost("/v1/registro", async (HttpContext ctx) =>
            {
                var f = await ApiServer.Cuerpo(ctx);
                string nombre = f.GetValueOrDefault("nombre") ?? "", email = (f.GetValueOrDefault("email") ?? "").Trim(), password = f.GetValueOrDefault("password") ?? "";
                int error = email == "" ? 498 : password == "" ? 495 : nombre.Trim() == "" ? 499 : !EmailValido.IsMatch(email) ? 497
                    : e.cuentas.Any(x => string.Equals(x.email, email, StringComparison.OrdinalIgnoreCase)) ? 496 : 0;
                if (error != 0)
                    return Results.StatusCode(error);
                var c = new Cuenta { id = e.NuevoId(), nombre = nombre.Trim(), email = email, password = password };
                c.embajador = new string(c.nombre.ToUpperInvariant().Where(char.IsLetter).Take(3).ToArray()) + c.id;
                e.cuentas.Add(c);
                return Sesion(c);
            });

            app.MapPost("/v1/recuperar-password", async (HttpContext ctx) =>
            {
                var email = (await ApiServer.Cuerpo(ctx)).GetValueOrDefault("email");
                var c = e.cuentas.FirstOrDefault(x => x.password != null && string.Equals(x.email, email, StringComparison.OrdinalIgnoreCase));
                if (c == null)
                    return Results.NotFound();
                c.password = Convert.ToHexString(RandomNumberGenerator.GetBytes(4)).ToLowerInvariant();
                Console.WriteLine("[correo a " + c.email + "] Tu nueva contraseña provisional es: " + c.password);
                return ApiServer.Json("Te hemos enviado un correo");
            });

            app.MapPost("/v1/logout", (HttpContext ctx) =>
            {
                var token = ctx.Request.Headers["token"].FirstOrDefault();
                return token != null && e.sesiones.Remove(token) ? ApiServer.Json("ok") : Results.Unauthorized();
            });

            app.MapPost("/v1/facebook", async Task<IResult> (HttpContext ctx) => Social("Facebook", (await ApiServer.Cuerpo(ctx)).GetValueOrDefault("access_token")));
            app.MapPost("/v1/google", async Task<IResult> (HttpContext ctx) => Social("Google", (await ApiServer.Cuerpo(ctx)).GetValueOrDefault("access_token")));
            app.MapPost("/v1/apple", async Task<IResult> (HttpContext ctx) => Social("Apple", (await ApiServer.Cuerpo(ctx)).GetValueOrDefault("access_token")));

            // Google's token endpoint: an authorization code always trades for the same access token.
            app.MapPost("/oauth2/token", async (HttpContext ctx) =>
            {
                var f = await ApiServer.Cuerpo(ctx);
                var code = f.GetValueOrDefault("code");
                // Only the code and grant_type are checked in this stub; Google's token endpoint
                // also requires the client's id and redirect URI, and answers invalid_grant to a
                // code that has already been exchanged.
                if (string.IsNullOrEmpty(code) || f.GetValueOrDefault("grant_type") != "authorization_code")
                    return ApiServer.Json(new { error = "invalid_grant" }, 400);
                var hash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(code))).ToLowerInvariant();
                return ApiServer.Json(new { access_token = "ya29." + hash.Substring(0, 40), expires_in = 3599, token_type = "Bearer", scope = "email profile" });
            });

            app.MapGet("/v1/personas/{id:int}", (HttpContext ctx, int id) =>
            {
                var c = server.Propia(ctx, id);
                return c == null ? Results.Unauthorized() : ApiServer.Json(Cliente(c));
            });

            app.MapPut("/v1/personas/{id:int}", async (HttpContext ctx, int id) =>
            {
                var c = server.Propia(ctx, id);
                if (c == null)
                    return Results.Unauthorized();
                var f = await ApiServer.Cuerpo(ctx);
                string Campo(string k) => (f.GetValueOrDefault(k) ?? "").Trim();
                string email = Campo("email"), dni = Campo("identificacion").ToUpperInvariant(), fecha = Campo("fecha_nacimiento");
                string iban = Campo("numero_cuenta_bancaria").Replace(" ", "").ToUpperInvariant();
                bool fechaValida = DateTime.TryParseExact(fecha, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var nacimiento);
                int error = iban != "" && !IbanValido(iban) ? 489
                    : dni != "" && e.cuentas.Any(x => x != c && x.identificacion == dni) ? 490
                    : fecha != "" && !fechaValida ? 492
                    : fecha != "" && nacimiento.AddYears(18) > DateTime.Today ? 491
                    : email != "" && !EmailValido.IsMatch(email) ? 497
                    : email != "" && e.cuentas.Any(x => x != c && string.Equals(x.email, email, StringComparison.OrdinalIgnoreCase)) ? 496 : 0;
                if (error != 0)
                    return Results.StatusCode(error);
                if (email != "" && email != c.email) { c.email = email; c.email_validado = 0; }
                if (Campo("telefono") != "" && Campo("telefono") != c.telefono) { c.telefono = Campo("telefono"); c.telefono_validado = false; }
                if (dni != "") c.identificacion = dni;
                if (fecha != "") c.fecha_nacimiento = fecha;
                if (iban != "") c.numero_cuenta_bancaria = iban;
                if (f.GetValueOrDefault("password", "") != "") c.password = f["password"];
                if (Campo("nombre") != "") c.nombre = Campo("nombre");
                if (Campo("apellido_1") != "") c.apellido_1 = Campo("apellido_1");
                if (Campo("apellido_2") != "") c.apellido_2 = Campo("apellido_2");
                if (Campo("direccion") != "") c.direccion = Campo("direccion");
                if (Campo("codigo_postal") != "") c.codigo_postal = Campo("codigo_postal");
                if (Campo("ciudad") != "") c.ciudad = Campo("ciudad");
                if (Campo("provincia") != "") c.provincia = Campo("provincia");
                return ApiServer.Json(Cliente(c));
            });

            // An account with money left can't be closed.
            app.MapDelete("/v1/personas/{id:int}", (HttpContext ctx, int id) =>
            {
                var c = server.Propia(ctx, id);
                if (c == null)
                    return Results.Unauthorized();
                if (c.Total > 0)
                    return ApiServer.Json("No puedes eliminar tu cuenta mientras tengas saldo. Cobra o gasta tu saldo antes.", 409);
                e.cuentas.Remove(c);
                e.amistades.RemoveAll(p => p.Contains(c.id));
                foreach (var token in e.sesiones.Where(s => s.Value == c.id).Select(s => s.Key).ToList())
                    e.sesiones.Remove(token);
                return ApiServer.Json("Cuenta eliminada");
            });

            app.MapGet("/v1/personas/{id:int}/movimientos", (HttpContext ctx, int id, int? limit) =>
            {
                var c = server.Propia(ctx, id);
                if (c == null)
                    return Results.Unauthorized();
                return ApiServer.Json(e.movimientos.Where(m => m.cliente_id == c.id).OrderByDescending(m => m.fecha).ThenByDescending(m => m.id)
                    .Take(limit ?? 40).Select(m =>
                    {
                        var p = e.pedidos.FirstOrDefault(x => x.id == m.pedido_id);
                        return new
                        {
                            m.id, fecha = m.fecha.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), m.concepto_api,
                            importe = Precios.Texto(m.importe), m.tipo_movimiento, saldo_total = Precios.Texto(m.saldo_total),
                            datos = new
                            {
                                pedido = p == null ? null : new { p.id, p.gastos_envio, p.sede, p.forma_envio },
                                importe = Precios.Texto(m.importe), resta_de_saldo_tarjeta = Precios.Texto(m.resta_tarjeta),
                                resta_de_saldo_premios = Precios.Texto(m.resta_premios)
                            }
                        };
                    }));
            });
            MapearSaldo(app, server);
        }

        static void MapearSaldo(WebApplication app, ApiServer server)
        {
            var e = server.estado;

            // Prize balance goes out in amounts of at least 5 € to a valid IBAN.
            app.MapPost("/v1/personas/{id:int}/cobro", async (HttpContext ctx, int id) =>
            {
                var c = server.Propia(ctx, id);
                if (c == null)
                    return Results.Unauthorized();
                var f = await ApiServer.Cuerpo(ctx);
                var iban = (f.GetValueOrDefault("numero_cuenta_bancaria") ?? "").Replace(" ", "").ToUpperInvariant();
                if (!decimal.TryParse(f.GetValueOrDefault("importe"), NumberStyles.Number, CultureInfo.InvariantCulture, out var importe) || importe < 5)
                    return ApiServer.Json("El importe mínimo para cobrar es de 5 €", 400);
                if (importe > c.saldo_premios)
                    return ApiServer.Json("No tienes tanto saldo de premios", 400);
                if (!IbanValido(iban))
                    return Results.StatusCode(489);
                c.numero_cuenta_bancaria ??= iban;
                e.Mover(c, 0, -importe, 0, 50, "Transferencia a la cuenta " + iban.Substring(0, 4) + " **** " + iban.Substring(iban.Length - 4), null);
                return ApiServer.Json("ok");
            });

            // Sends the confirmation e-mail: its link validates the address.
            app.MapPost("/v1/personas/{id:int}/validacion", (HttpContext ctx, int id) =>
            {
                var c = server.Propia(ctx, id);
                if (c == null)
                    return Results.Unauthorized();
                var codigo = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
                e.validaciones[codigo] = c.id;
                Console.WriteLine("[correo a " + c.email + "] Confirma tu email: " + RutasJugadas.Base(ctx) + "v1/validacion/" + codigo);
                return ApiServer.Json("Te hemos enviado un correo");
            });

            app.MapGet("/v1/validacion/{codigo}", (string codigo) =>
            {
                if (!e.validaciones.Remove(codigo, out int id) || e.Cuenta(id) == null)
                    return RutasPagos.Pagina("Enlace no válido", "<p>El enlace ya se ha usado o no es correcto.</p>", "calnonex://volver", 404);
                e.Cuenta(id).email_validado = 1;
                return RutasPagos.Pagina("Email confirmado", "<p>Ya puedes usar todas las funciones de la app.</p>", "calnonex://volver", 200);
            });

            // The SMS stand-in: the PIN it sends is printed on the console.
            app.MapPost("/v1/personas/{id:int}/pin", async (HttpContext ctx, int id) =>
            {
                var c = server.Propia(ctx, id);
                if (c == null)
                    return Results.Unauthorized();
                var telefono = ((await ApiServer.Cuerpo(ctx)).GetValueOrDefault("telefono") ?? "").Replace(" ", "").Replace("+34", "");
                if (!Regex.IsMatch(telefono, "^[67][0-9]{8}$"))
                    return ApiServer.Json("Teléfono no válido", 400);
                var pin = RandomNumberGenerator.GetInt32(0, 10000).ToString("0000");
                e.pines[c.id] = (telefono, pin);
                Console.WriteLine("[SMS a " + telefono + "] Tu código de verificación es " + pin);
                return ApiServer.Json("Código enviado");
            });

            app.MapGet("/v1/personas/{id:int}/pin-valido", (HttpContext ctx, int id, string pin) =>
            {
                var c = server.Propia(ctx, id);
                if (c == null)
                    return Results.Unauthorized();
                if (!e.pines.TryGetValue(c.id, out var enviado) || enviado.pin != pin)
                    return ApiServer.Json("Código incorrecto", 400);
                e.pines.Remove(c.id);
                c.telefono = enviado.telefono;
                c.telefono_validado = true;
                return ApiServer.Json("Teléfono validado");
            });

            // A promo code credits promotional balance once per account, to validated customers only.
            app.MapPost("/v1/personas/{id:int}/descuento", async (HttpContext ctx, int id) =>
            {
                var c = server.Propia(ctx, id);
                if (c == null)
                    return Results.Unauthorized();
                var texto = ((await ApiServer.Cuerpo(ctx)).GetValueOrDefault("codigo") ?? "").Trim().ToUpperInvariant();
                var codigo = e.codigos.FirstOrDefault(x => x.codigo == texto);
                if (codigo == null)
                    return ApiServer.Json("Código no válido", 404);
                if (DateTime.Parse(codigo.valido_hasta, CultureInfo.InvariantCulture) < DateTime.Today)
                    return ApiServer.Json("Código caducado", 410);
                if (c.codigos_usados.Contains(texto))
                    return ApiServer.Json("Ya has usado este código", 409);
                if (c.email_validado != 1 || !c.telefono_validado)
                    return ApiServer.Json("Valida tu email y tu teléfono para usar códigos", 403);
                c.codigos_usados.Add(texto);
                e.Mover(c, 0, 0, codigo.importe, 51, "Ingreso promocional del código " + texto, null);
                return ApiServer.Json("OK");
            });

            app.MapPost("/v1/personas/{id:int}/registrarLlamada", async (HttpContext ctx, int id) =>
            {
                var c = server.Propia(ctx, id);
                if (c == null)
                    return Results.Unauthorized();
                e.llamadas.Add((c.id, (await ApiServer.Cuerpo(ctx)).GetValueOrDefault("telefono"), DateTime.Now));
                return ApiServer.Json("ok");
            });

            app.MapGet("/v1/personas/{id:int}/amigos", (HttpContext ctx, int id, int? limit) =>
            {
                var c = server.Propia(ctx, id);
                if (c == null)
                    return Results.Unauthorized();
                return ApiServer.Json(e.cuentas.Where(x => e.Amigos(c.id, x.id)).Take(limit ?? 50)
                    .Select(x => new { cliente_id = x.id, x.nombre, x.apellido_1, x.apellido_2, x.email, x.telefono }));
            });
        }

        public static object Cliente(Cuenta c) => new
        {
            id = c.id, c.nombre, c.apellido_1, c.apellido_2, c.identificacion, c.embajador, c.email,
            fecha_nacimiento = string.IsNullOrEmpty(c.fecha_nacimiento) ? null : c.fecha_nacimiento,
            c.telefono, c.direccion, c.ciudad, c.codigo_postal, c.provincia, c.numero_cuenta_bancaria, c.credit_card,
            c.email_validado, c.telefono_validado,
            cliente = new { c.saldo_tarjeta, c.saldo_premios, c.saldo_no_disponible }
        };

        // IBAN check digits: the number with its first four characters moved to the end, letters as 10-35, mod 97 is 1.
        public static bool IbanValido(string iban)
        {
            if (iban.Length < 15 || !iban.All(char.IsLetterOrDigit))
                return false;
            var digitos = string.Concat((iban.Substring(4) + iban.Substring(0, 4)).Select(ch => char.IsLetter(ch) ? (ch - 'A' + 10).ToString() : ch.ToString()));
            return BigInteger.Parse(digitos) % 97 == 1;
        }
    }
}
