// Stands in for the bank's card-payment gateway (a billing service) that the top-up page's form posts to. It answers
// unpaid unless the test that started the server called ApiServer.AprobarPagosConTarjeta; then it credits the card
// balance with its movement, and keeps a new card's last digits.
namespace Api
{
    public static class Pasarela
    {
        public static void Mapear(WebApplication app, ApiServer server)
        {
            var e = server.estado;
            app.MapPost("/tpv/pago", async (HttpContext ctx) =>
            {
                var f = await ApiServer.Cuerpo(ctx);
                if (!e.pendientes.Remove(f.GetValueOrDefault("operacion") ?? "", out var p) || p.cantidad <= 0 || !server.pagosAprobados)
                    return Results.Redirect("calnonex://ingreso-no-seguro-ko");
                var c = e.Cuenta(p.cliente_id);
                if (c == null)
                    return Results.Redirect("calnonex://ingreso-no-seguro-ko");
                var tarjeta = new string((f.GetValueOrDefault("numero_tarjeta") ?? "").Where(char.IsDigit).ToArray());
                if (p.seguro == 1 && tarjeta.Length >= 4)
                    c.credit_card = "**** **** **** " + tarjeta.Substring(tarjeta.Length - 4);
                e.Mover(c, p.cantidad, 0, 0, 51, "Ingreso con tarjeta", null);
                return Results.Redirect("calnonex://ingreso-no-seguro-ok");
            });
        }
    }
}
