// Stands in for the Intercom REST API (the support chat's contacts), the one endpoint the app calls: POST contacts,
// which the ambassador invitation sends for each contact the client picks. It keeps each lead, prints the ambassador's
// code it "sends" to that phone and e-mail, and answers the new contact's id; a request without a token is refused.
using System.Text.Json;

namespace Api
{
    public class Lead
    {
        public string id, phone, email, name;
        public Dictionary<string, string> custom_attributes;
    }

    public static class Intercom
    {
        public static void Mapear(WebApplication app, ApiServer server)
        {
            var e = server.estado;
            app.MapPost("/intercom/contacts", async (HttpContext ctx) =>
            {
                if (string.IsNullOrEmpty(ctx.Request.Headers.Authorization))
                    return Results.Unauthorized();
                Lead lead;
                try
                {
                    lead = await JsonSerializer.DeserializeAsync<Lead>(ctx.Request.Body, Estado.Json);
                }
                catch (JsonException)
                {
                    lead = null;
                }
                if (lead == null)
                    return ApiServer.Json("Cuerpo no válido", 400);
                lead.id = e.NuevoId().ToString();
                e.leads.Add(lead);
                var atributos = lead.custom_attributes ?? new Dictionary<string, string>();
                Console.WriteLine("[Intercom a " + string.Join(" / ", new[] { lead.phone, lead.email }.Where(x => !string.IsNullOrEmpty(x))) + "] "
                    + atributos.GetValueOrDefault("embajador_nombre") + " te invita: canjea el código " + atributos.GetValueOrDefault("embajador_cod")
                    + " en promociones.");
                return ApiServer.Json(new { type = "contact", lead.id });
            });
        }
    }
}
