// Substitui a API Guardian (regras de elegibilidade): token por client credentials e execução de ruleset,
// com as credenciais, os rulesets e o score mínimo da seção Guardian de appsettings.json.
using System.Diagnostics;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Mvc;

namespace ApiStubs;

public static class GuardianRoutes
{
    private static readonly IssuedTokens Tokens = new();

    public static void Map(WebApplication app)
    {
        IConfigurationSection settings = app.Configuration.GetSection("Guardian");

        app.MapPost("/auth/api/v1/login/access-token/", (HttpRequest request, JsonObject? body) =>
        {
            string basic = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes($"{settings["ClientId"]}:{settings["ClientSecret"]}"));
            if (request.Headers.Authorization != basic || (string?)body?["grant_type"] != "client_credentials")
                return ApiStubsServer.Detail(StatusCodes.Status401Unauthorized, "Credenciais do cliente inválidas ou grant_type diferente de client_credentials.");

            return Results.Json(new
            {
                access_token = Tokens.Issue(),
                token_type = "Bearer",
                expires_in = settings.GetValue<int>("TokenExpiresIn"),
                refresh_token = Guid.NewGuid().ToString("N")
            });
        });

        app.MapPost("/eligibility/api/v1/rulesets/{ruleset_id}/run", (HttpRequest request, [FromRoute(Name = "ruleset_id")] string rulesetId, JsonObject payload) =>
        {
            if (!Tokens.IsBearer(request.Headers.Authorization))
                return ApiStubsServer.Detail(StatusCodes.Status401Unauthorized, "Token Bearer ausente ou não emitido por este servidor.");
            if (!settings.GetSection("Rulesets").GetChildren().Any(r => r.Value == rulesetId))
                return ApiStubsServer.Detail(StatusCodes.Status404NotFound, $"Ruleset {rulesetId} não encontrado.");

            DateTime inicio = DateTime.UtcNow;
            JsonArray colaterais = payload["collaterals"] as JsonArray ?? new JsonArray();
            double? parcela = ApiStubsServer.Numero(payload["contract"]?["installment_value"]);
            double scoreMinimo = settings.GetValue<double>("ScoreMinimo");

            JsonObject[] resultados =
            {
                Avaliar("borrower_document_is_valid_cpf", null, colaterais, _ =>
                {
                    string? documento = ApiStubsServer.Texto(payload["borrower"]?["document_number"]);
                    return (ApiStubsServer.DocumentoValido(documento, 11), new JsonObject { ["document_number"] = documento });
                }),
                Avaliar("employee_margin_covers_installment", "employee", colaterais, empregado =>
                {
                    double? margem = ApiStubsServer.Numero(empregado["available_margin"]);
                    return (margem >= parcela, new JsonObject { ["available_margin"] = margem, ["installment_value"] = parcela });
                }),
                Avaliar("employer_without_bankruptcy_or_recovery", "employer", colaterais, empregador =>
                {
                    bool falencia = empregador["has_bankruptcy"]?.GetValueKind() == JsonValueKind.True;
                    bool recuperacao = empregador["has_judicial_recovery"]?.GetValueKind() == JsonValueKind.True;
                    return (!falencia && !recuperacao, new JsonObject { ["has_bankruptcy"] = falencia, ["has_judicial_recovery"] = recuperacao });
                }),
                Avaliar("bureau_score_at_least_minimum", "bureau", colaterais, bureau =>
                {
                    double? score = ApiStubsServer.Numero(bureau["score"]);
                    return (score >= scoreMinimo, new JsonObject { ["score"] = score, ["minimum_score"] = scoreMinimo });
                })
            };

            DateTime fim = DateTime.UtcNow;
            return Results.Json(new JsonObject
            {
                ["id"] = Guid.NewGuid().ToString(),
                ["created_at"] = inicio,
                ["updated_at"] = fim,
                ["is_active"] = true,
                ["passed"] = resultados.All(r => (string?)r["outcome"] == "passed"),
                ["started_at"] = inicio,
                ["finished_at"] = fim,
                ["results"] = new JsonArray(resultados)
            });
        });
    }

    /// <summary>
    /// Avalia uma regra. Com uma seção de colateral pedida e nenhum colateral que a traga, o resultado é "missing".
    /// </summary>
    private static JsonObject Avaliar(string regra, string? secao, JsonArray colaterais, Func<JsonObject, (bool Passou, JsonObject Evidencia)> avaliar)
    {
        long inicio = Stopwatch.GetTimestamp();
        JsonObject? colateral = secao is null ? new JsonObject() : colaterais.Select(c => c?[secao] as JsonObject).FirstOrDefault(c => c is not null);

        string outcome = "missing";
        JsonObject evidencia = new();
        JsonArray faltantes = new();
        if (colateral is null)
        {
            faltantes.Add(new JsonObject { ["collateral_type"] = secao, ["reason"] = $"Nenhum colateral com a seção {secao}." });
        }
        else
        {
            (bool passou, evidencia) = avaliar(colateral);
            outcome = passou ? "passed" : "failed";
        }

        DateTime agora = DateTime.UtcNow;
        return new JsonObject
        {
            ["id"] = Guid.NewGuid().ToString(),
            ["created_at"] = agora,
            ["updated_at"] = agora,
            ["is_active"] = true,
            ["outcome"] = outcome,
            ["severity"] = outcome == "passed" ? "info" : "error",
            ["message"] = $"Regra {regra}: {outcome}.",
            ["evidence"] = evidencia,
            ["missing"] = faltantes,
            ["duration_ns"] = Stopwatch.GetElapsedTime(inicio).Ticks * 100,
            ["rule"] = regra
        };
    }
}
