// Substitui a API HeadInvest (hub de propostas): login e recebimento de propostas,
// com usuário e senha da seção HeadInvest de appsettings.json.
using System.Globalization;
using System.Text.Json.Nodes;

namespace ApiStubs;

public static class HeadInvestRoutes
{
    private static readonly IssuedTokens Tokens = new();
    private static readonly string[] CamposData = { "dt_inicio_vinculo", "dt_nascimento_sacado", "dt_nascimento_empresa" };

    public static void Map(WebApplication app)
    {
        IConfigurationSection settings = app.Configuration.GetSection("HeadInvest");

        app.MapPost("/auth/login", (JsonObject body) =>
            ApiStubsServer.Texto(body["username"]) == settings["Username"] && ApiStubsServer.Texto(body["password"]) == settings["Password"]
                ? Results.Json(new { access_token = Tokens.Issue() })
                : ApiStubsServer.Detail(StatusCodes.Status401Unauthorized, "Usuário ou senha inválidos."));

        app.MapPost("/fidc/operacao/proposta", (HttpRequest request, JsonObject body) =>
        {
            if (!Tokens.IsBearer(request.Headers.Authorization))
                return ApiStubsServer.Detail(StatusCodes.Status401Unauthorized, "Token Bearer ausente ou não emitido por este servidor.");
            if (body["data"] is not JsonArray propostas)
                return ApiStubsServer.Detail(StatusCodes.Status422UnprocessableEntity, "O campo data deve trazer a lista de propostas.");

            JsonArray falhas = new();
            for (int indice = 0; indice < propostas.Count; indice++)
            {
                List<string> motivos = Verificar(propostas[indice] as JsonObject ?? new JsonObject());
                if (motivos.Count > 0)
                    falhas.Add(new JsonObject { ["index"] = indice, ["reason"] = string.Join("; ", motivos) });
            }
            if (falhas.Count > 0)
                return ApiStubsServer.Detail(StatusCodes.Status422UnprocessableEntity, falhas);

            var recebidas = propostas.Select(p => new
            {
                documento_sacado = ApiStubsServer.Texto(p!["documento_sacado"]),
                id = Guid.NewGuid().ToString(),
                status = "recebida"
            });
            return Results.Json(new { data = recebidas }, statusCode: StatusCodes.Status201Created);
        });
    }

    private static List<string> Verificar(JsonObject proposta)
    {
        List<string> motivos = new();
        if (!ApiStubsServer.IsDigits(ApiStubsServer.Texto(proposta["documento_sacado"]), 11, 11))
            motivos.Add("documento_sacado deve ter 11 dígitos");
        if (!ApiStubsServer.IsDigits(ApiStubsServer.Texto(proposta["documento_empresa"]), 14, 14))
            motivos.Add("documento_empresa deve ter 14 dígitos");
        foreach (string campo in CamposData)
            if (!DateOnly.TryParseExact(ApiStubsServer.Texto(proposta[campo]), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
                motivos.Add($"{campo} deve estar no formato yyyy-MM-dd");
        if (ApiStubsServer.Texto(proposta["sexo"]) is not ("F" or "M"))
            motivos.Add("sexo deve ser F ou M");
        if (!(ApiStubsServer.Numero(proposta["qtd_parcela"]) > 0))
            motivos.Add("qtd_parcela deve ser maior que 0");
        if (!(ApiStubsServer.Numero(proposta["vl_parcela"]) <= ApiStubsServer.Numero(proposta["margem_disponivel"])))
            motivos.Add("vl_parcela não pode passar de margem_disponivel");
        return motivos;
    }
}
