// Substitui a API NovaVida SMS: geração de token e envio de SMS unitário,
// com usuário, senha, cliente e categorias da seção NovaVidaSms de appsettings.json.
using System.Text.Json.Nodes;

namespace ApiStubs;

public static class NovaVidaSmsRoutes
{
    private static readonly IssuedTokens Tokens = new();

    public static void Map(WebApplication app)
    {
        IConfigurationSection settings = app.Configuration.GetSection("NovaVidaSms");

        app.MapPost("/api/sms/v2/GerarToken", (JsonObject body) =>
            ApiStubsServer.Texto(body["usuario"]) == settings["Usuario"]
            && ApiStubsServer.Texto(body["senha"]) == settings["Senha"]
            && ApiStubsServer.Texto(body["cliente"]) == settings["Cliente"]
                ? Results.Json(new { token = Tokens.Issue(), expires_in = settings.GetValue<int>("TokenExpiresIn") })
                : Results.Json(new { message = "Usuário, senha ou cliente inválidos." }, statusCode: StatusCodes.Status401Unauthorized));

        app.MapPost("/api/sms/v2/EnvioSmsUnitario", (HttpRequest request, JsonObject body) =>
        {
            if (!Tokens.IsBearer(request.Headers.Authorization))
                return Results.Json(new { message = "Token inválido ou expirado." }, statusCode: StatusCodes.Status401Unauthorized);

            string? telefone = ApiStubsServer.Texto(body["telefone"]);
            string? mensagem = ApiStubsServer.Texto(body["mensagem"]);
            double? categoria = ApiStubsServer.Numero(body["idCategoria"]);
            if (!ApiStubsServer.IsDigits(telefone, 10, 13))
                return ApiStubsServer.Detail(StatusCodes.Status400BadRequest, "telefone deve ter de 10 a 13 dígitos.");
            if (string.IsNullOrEmpty(mensagem) || mensagem.Length > 160)
                return ApiStubsServer.Detail(StatusCodes.Status400BadRequest, "mensagem deve ter de 1 a 160 caracteres.");
            if (!settings.GetSection("Categorias").GetChildren().Any(c => c.Value == categoria?.ToString()))
                return ApiStubsServer.Detail(StatusCodes.Status400BadRequest, $"idCategoria {categoria} não cadastrada.");

            return Results.Json(new { status = "enviado", codigo = Guid.NewGuid().ToString("N"), mensagem = $"SMS enviado para {telefone}." });
        });
    }
}
