// Substitui a API Brarenix (cadastro de empresas): GET /consulta/{cnpj} e GET /consulta/raiz/{cnpj},
// com o X-API-Key da seção Brarenix de appsettings.json e as respostas montadas de Data/brarenix.json.
using System.Text.Json.Nodes;

namespace ApiStubs;

public static class BrarenixRoutes
{
    // Campos de CnpjCompletoResponse: os da empresa e os do estabelecimento (os do CNPJ são calculados).
    private static readonly string[] CamposEmpresa = { "razao_social", "natureza_juridica", "qualificacao_responsavel", "capital_social", "porte_empresa" };
    private static readonly string[] CamposEstabelecimento =
    {
        "identificador_matriz_filial", "nome_fantasia", "situacao_cadastral", "data_situacao_cadastral", "motivo_situacao_cadastral",
        "data_inicio_atividade", "cnae_fiscal_principal", "cnae_fiscal_secundaria", "tipo_logradouro", "logradouro", "numero",
        "complemento", "bairro", "cep", "uf", "municipio", "ddd_1", "telefone_1", "correio_eletronico"
    };

    public static void Map(WebApplication app)
    {
        IConfigurationSection settings = app.Configuration.GetSection("Brarenix");
        JsonArray empresas = JsonNode.Parse(File.ReadAllText(Path.Combine(app.Environment.ContentRootPath, settings["DataFile"]!)))!.AsArray();

        RouteGroupBuilder consulta = app.MapGroup("/consulta").AddEndpointFilter(async (context, next) =>
            context.HttpContext.Request.Headers["X-API-Key"] == settings["ApiKey"]
                ? await next(context)
                : ApiStubsServer.Detail(StatusCodes.Status401Unauthorized, "X-API-Key ausente ou inválida."));

        consulta.MapGet("/{cnpj}", (string cnpj) =>
        {
            if (!ApiStubsServer.DocumentoValido(cnpj, 14))
                return ApiStubsServer.Detail(StatusCodes.Status400BadRequest, $"CNPJ inválido: {cnpj}. Informe 14 dígitos com dígitos verificadores corretos.");

            JsonObject? empresa = BuscarEmpresa(empresas, cnpj[..8]);
            JsonObject? estabelecimento = empresa?["estabelecimentos"]!.AsArray()
                .Select(e => e!.AsObject())
                .FirstOrDefault(e => (string?)e["cnpj_ordem"] == cnpj[8..12]);
            if (estabelecimento is null)
                return ApiStubsServer.Detail(StatusCodes.Status404NotFound, $"CNPJ {cnpj} não encontrado.");

            JsonObject registro = new()
            {
                ["cnpj_completo"] = cnpj,
                ["cnpj_basico"] = cnpj[..8],
                ["cnpj_ordem"] = cnpj[8..12],
                ["cnpj_dv"] = cnpj[12..]
            };
            foreach (string campo in CamposEstabelecimento)
                registro[campo] = estabelecimento[campo]?.DeepClone();
            foreach (string campo in CamposEmpresa)
                registro[campo] = empresa![campo]?.DeepClone();

            return Results.Json(registro);
        });

        consulta.MapGet("/raiz/{cnpj}", (string cnpj) =>
        {
            if (!ApiStubsServer.IsDigits(cnpj, 8, 8))
                return ApiStubsServer.Detail(StatusCodes.Status400BadRequest, $"CNPJ raiz inválido: {cnpj}. Informe os 8 primeiros dígitos.");

            JsonObject? empresa = BuscarEmpresa(empresas, cnpj);
            if (empresa is null)
                return ApiStubsServer.Detail(StatusCodes.Status404NotFound, $"CNPJ raiz {cnpj} não encontrado.");

            JsonArray estabelecimentos = new();
            foreach (JsonNode? dados in empresa["estabelecimentos"]!.AsArray())
            {
                // Cada estabelecimento leva também os dados da empresa; a lista de CNAEs vira um texto.
                JsonObject estabelecimento = new();
                foreach (var (campo, valor) in empresa)
                    if (campo is not ("estabelecimentos" or "socios"))
                        estabelecimento[campo] = valor?.DeepClone();
                foreach (var (campo, valor) in dados!.AsObject())
                    estabelecimento[campo] = valor?.DeepClone();

                string ordem = (string)dados["cnpj_ordem"]!;
                string dv = ApiStubsServer.DigitosVerificadores(cnpj + ordem);
                estabelecimento["cnpj_dv"] = dv;
                estabelecimento["cnpj_completo"] = cnpj + ordem + dv;
                estabelecimento["cnae_fiscal_secundaria"] = string.Join(",", dados["cnae_fiscal_secundaria"]!.AsArray().Select(c => (string?)c));
                estabelecimentos.Add(estabelecimento);
            }

            JsonArray socios = empresa["socios"]!.DeepClone().AsArray();
            return Results.Json(new JsonObject
            {
                ["cnpj_raiz"] = cnpj,
                ["razao_social"] = empresa["razao_social"]!.DeepClone(),
                ["quantidade_estabelecimentos"] = estabelecimentos.Count,
                ["estabelecimentos"] = estabelecimentos,
                ["quantidade_socios"] = socios.Count,
                ["socios"] = socios
            });
        });
    }

    private static JsonObject? BuscarEmpresa(JsonArray empresas, string cnpjBasico) =>
        empresas.Select(e => e!.AsObject()).FirstOrDefault(e => (string?)e["cnpj_basico"] == cnpjBasico);
}
