// Substitui a API Solvera (decisão de crédito consignado CLT e validação de pagamento), em produção e sandbox,
// com a chave, a taxa mensal, os prazos e os demais valores da seção Solvera de appsettings.json.
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ApiStubs;

public static class SolveraRoutes
{
    private sealed record Decisao(string Key, string Ambiente, bool Aprovado);

    private static readonly ConcurrentDictionary<string, Decisao> Decisoes = new();

    public static void Map(WebApplication app)
    {
        IConfigurationSection settings = app.Configuration.GetSection("Solvera");

        // Como um gateway, a recusa da chave vem em texto puro.
        RouteGroupBuilder flows = app.MapGroup("/run/api/v1/flows").AddEndpointFilter(async (context, next) =>
            context.HttpContext.Request.Headers["X-Api-Key"] == settings["ApiKey"]
                ? await next(context)
                : Results.Text("Unauthorized: X-Api-Key ausente ou inválida.", "text/plain", statusCode: StatusCodes.Status401Unauthorized));

        flows.MapPost("/clt-brarenix/decide", (HttpRequest request, JsonObject body) => Decidir(settings, request, body, "production"));
        flows.MapPost("/clt-brarenix/sandbox/decide", (HttpRequest request, JsonObject body) => Decidir(settings, request, body, "sandbox"));
        flows.MapPost("/valid-pagamento-brarenix/decide", (HttpRequest request, JsonObject body) =>
            Validar(settings, request, body, "production", "valid-pagamento-brarenix"));
        flows.MapPost("/consignado-clt-pagamento/sandbox/decide", (HttpRequest request, JsonObject body) =>
            Validar(settings, request, body, "sandbox", "consignado-clt-pagamento"));
    }

    private static IResult Decidir(IConfigurationSection settings, HttpRequest request, JsonObject body, string ambiente)
    {
        JsonNode? data = body["data"];
        JsonNode? trabalhador = data?["worker_data"];
        string? key = ApiStubsServer.Texto(data?["key"]);
        if (string.IsNullOrWhiteSpace(key) || string.IsNullOrWhiteSpace(ApiStubsServer.Texto(trabalhador?["document_number"])))
            return ApiStubsServer.Detail(StatusCodes.Status422UnprocessableEntity, "data.key e data.worker_data.document_number são obrigatórios.");

        double prazo = ApiStubsServer.Numero(data!["proposal_data"]?["number_of_installments"]) ?? 0;
        if (prazo < 1)
            return ApiStubsServer.Detail(StatusCodes.Status422UnprocessableEntity, "data.proposal_data.number_of_installments deve ser maior que 0.");

        double margem = ApiStubsServer.Numero(trabalhador!["available_margin_amount"]) ?? 0;
        bool aprovado = trabalhador["eligible"]?.GetValueKind() == JsonValueKind.True
            && ApiStubsServer.Texto(trabalhador["block_type"]) == "no_block"
            && string.IsNullOrEmpty(ApiStubsServer.Texto(trabalhador["termination_date"]))
            && margem > 0;

        JsonObject resultado = new() { ["key"] = key, ["aprovado"] = aprovado };
        if (aprovado)
        {
            // Tabela Price: a parcela mínima paga o valor pedido no prazo pedido; os valores liberados são o valor
            // presente das parcelas. Os prazos oferecidos são os da configuração abaixo do pedido, e o pedido.
            int prazoMax = (int)prazo;
            double taxa = settings.GetValue<double>("TaxaMensal");
            int[] prazos = settings.GetSection("Prazos").Get<int[]>()!.Where(p => p < prazoMax).Append(prazoMax).Order().ToArray();
            double valorPedido = ApiStubsServer.Numero(data["proposal_data"]!["disbursed_issue_amount"]) ?? 0;
            double parcelaMin = valorPedido / ValorPresente(1, prazoMax, taxa);

            resultado["cnpj_comprador"] = settings["CnpjComprador"];
            resultado["dias_para_expiracao"] = settings.GetValue<int>("DiasParaExpiracao");
            resultado["parcela_min"] = Math.Round(parcelaMin, 2);
            resultado["parcela_max"] = Math.Round(margem, 2);
            resultado["prazo_min"] = prazos[0];
            resultado["prazo_max"] = prazoMax;
            resultado["valor_liberado_min"] = Math.Round(ValorPresente(parcelaMin, prazos[0], taxa), 2);
            resultado["valor_liberado_max"] = Math.Round(ValorPresente(margem, prazoMax, taxa), 2);
            // Ágio de cada prazo: quanto o total das parcelas passa do valor liberado, em percentual.
            resultado["agio_por_prazo"] = new JsonObject(prazos.Select(p =>
                KeyValuePair.Create(p.ToString(), (JsonNode?)Math.Round((p / ValorPresente(1, p, taxa) - 1) * 100, 2))));
        }

        string decisionId = Guid.NewGuid().ToString();
        Decisoes[decisionId] = new Decisao(key, ambiente, aprovado);
        return Envelope(settings, request, resultado, ambiente, decisionId, "clt-brarenix");
    }

    private static IResult Validar(IConfigurationSection settings, HttpRequest request, JsonObject body, string ambiente, string flowSlug)
    {
        JsonNode? data = body["data"];
        string? key = ApiStubsServer.Texto(data?["key"]);
        string? decisionId = ApiStubsServer.Texto(data?["decision_id"]);
        string? ccb = ApiStubsServer.Texto(data?["ccb_base64"]);
        if (string.IsNullOrWhiteSpace(key) || string.IsNullOrWhiteSpace(decisionId) || string.IsNullOrWhiteSpace(ccb))
            return ApiStubsServer.Detail(StatusCodes.Status422UnprocessableEntity, "data.key, data.decision_id e data.ccb_base64 são obrigatórios.");

        string? falha =
            !Decisoes.TryGetValue(decisionId, out Decisao? decisao) ? $"decision_id {decisionId} não foi emitido por este servidor."
            : decisao.Ambiente != ambiente ? $"decision_id {decisionId} é do ambiente {decisao.Ambiente}."
            : decisao.Key != key ? $"decision_id {decisionId} não pertence à key {key}."
            : !decisao.Aprovado ? $"decision_id {decisionId} não foi aprovado."
            : !ApiStubsServer.Base64ComecaCom(ccb, "%PDF-"u8) ? "ccb_base64 não é um PDF."
            : null;

        JsonObject resultado = new()
        {
            ["key"] = key,
            ["validado"] = falha is null,
            ["descricao_validacao"] = falha ?? "Pagamento validado."
        };
        return Envelope(settings, request, resultado, ambiente, Guid.NewGuid().ToString(), flowSlug);
    }

    private static IResult Envelope(IConfigurationSection settings, HttpRequest request, JsonObject resultado, string ambiente, string decisionId, string flowSlug) =>
        Results.Json(new JsonObject
        {
            ["data"] = resultado,
            ["status"] = "success",
            ["metadata"] = new JsonObject
            {
                ["environment"] = ambiente,
                ["version"] = settings["Versao"],
                ["timestamp"] = DateTimeOffset.UtcNow,
                ["decision_id"] = decisionId,
                ["decision_url"] = $"{request.Scheme}://{request.Host}/run/api/v1/decisions/{decisionId}",
                ["flow_slug"] = flowSlug
            }
        });

    /// <summary>
    /// Valor presente de <paramref name="prazo"/> parcelas iguais à taxa mensal dada.
    /// </summary>
    private static double ValorPresente(double parcela, int prazo, double taxa) =>
        parcela * (1 - Math.Pow(1 + taxa, -prazo)) / taxa;
}
