// Substitui a API NovaVida WhatsApp: envio de mensagem, com imagem JPEG opcional,
// com o token da seção NovaVidaWhatsapp de appsettings.json.
using System.Text.Json.Nodes;

namespace ApiStubs;

public static class NovaVidaWhatsappRoutes
{
    public static void Map(WebApplication app)
    {
        IConfigurationSection settings = app.Configuration.GetSection("NovaVidaWhatsapp");

        app.MapPost("/api/v1/whatsapp/send", (HttpRequest request, JsonObject body) =>
        {
            if (request.Headers.Authorization != settings["Token"])
                return Results.Json(new { message = "Token de autorização inválido." }, statusCode: StatusCodes.Status401Unauthorized);

            string? numero = ApiStubsServer.Texto(body["numero"]);
            if (!ApiStubsServer.IsDigits(numero, 10, 13))
                return ApiStubsServer.Detail(StatusCodes.Status400BadRequest, "numero deve ter de 10 a 13 dígitos.");
            string? base64 = ApiStubsServer.Texto(body["base64"]);
            if (!string.IsNullOrEmpty(base64) && (ApiStubsServer.Texto(body["mimetype"]) != "image/jpeg" || !ApiStubsServer.Base64ComecaCom(base64, [0xFF, 0xD8, 0xFF])))
                return ApiStubsServer.Detail(StatusCodes.Status400BadRequest, "O arquivo deve ser uma imagem JPEG em base64 com mimetype image/jpeg.");

            return Results.Json(new { status = "enviado", codigo = Guid.NewGuid().ToString("N"), mensagem = $"WhatsApp enviado para {numero}." });
        });
    }
}
