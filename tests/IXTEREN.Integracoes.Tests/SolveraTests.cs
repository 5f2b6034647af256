/*
 * Covers the Solvera client against the ApiStubs server: the self-contracting decision, payment
 * validation, production and sandbox routing, error mapping, and capture of outgoing calls through
 * the IXTEREN.Logs handler. Validation of an id no decision issued is expected to fail, so tests
 * call DecidirAutocontratacaoAsync first and pass its Metadata.DecisionId on. The capture tests
 * build the HttpClient through IHttpClientFactory with the capture registered for a scope, enable
 * rules in the in-memory state provider, then read the in-memory queue to see which calls were
 * recorded and with what context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using IXTEREN.Integracoes.Clients.ApiSolvera;
using IXTEREN.Integracoes.Models;
using IXTEREN.Integracoes.Models.ApiSolvera;
using IXTEREN.Logs.Interfaces;
using IXTEREN.Logs.Models;
using IXTEREN.Logs.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace IXTEREN.Integracoes.Tests;

[Collection(ApiStubsCollection.Name)]
public class SolveraTests
{
    private static readonly string Pdf = Convert.ToBase64String(Encoding.ASCII.GetBytes("%PDF-1.7\n%CCB\n"));

    private readonly ApiStubsFixture _stubs;

    public SolveraTests(ApiStubsFixture stubs) => _stubs = stubs;

    private string ApiKey => _stubs.Settings["Solvera:ApiKey"]!;

    /// <summary>
    /// Sandbox selects the sandbox flow, which the server reports as the sandbox environment; a
    /// null apiKey uses Solvera:ApiKey.
    /// </summary>
    private IClientApiSolvera Client(bool sandbox = false, string? apiKey = null) =>
        ClientFactory.CreateClient(_stubs.BaseUrl, apiKey ?? ApiKey, NullLogger.Instance, new ClientFactory.Options { Sandbox = sandbox });

    /// <summary>
    /// Fixed amounts, 5000 over 24 installments with a margin of 400 out of a base of 1000, give
    /// the exact figures asserted in the production test; eligible false is expected to come back
    /// as a decision that is not approved, not as an error.
    /// </summary>
    private static AutocontratacaoRequest Pedido(string key, bool eligible = true) => new()
    {
        Data = new AutocontratacaoData
        {
            Key = key,
            EventDatetime = DateTimeOffset.Now,
            ProposalData = new SolveraProposalData { DisbursedIssueAmount = 5000, NumberOfInstallments = 24 },
            WorkerData = new SolveraWorkerData
            {
                document_number = "52998224725",
                name = "Maria",
                eligible = eligible,
                available_margin_amount = 400,
                base_margin_amount = 1000
            }
        }
    };

    /// <summary>
    /// The ! only suppresses the nullable warning; a null decisionId is passed through as it is.
    /// </summary>
    private static ValidacaoPagamentoRequest Validacao(string key, string? decisionId) => new()
    {
        Data = new ValidacaoPagamentoData { Key = key, DecisionId = decisionId!, CcbBase64 = Pdf }
    };

    [Fact]
    public async Task Decisao_em_producao_aprova_com_os_valores_calculados()
    {
        var result = await Client().DecidirAutocontratacaoAsync(Pedido("1234"));

        Assert.True(result.IsT0, result.IsT1 ? result.AsT1 : null);
        AutocontratacaoResponse data = result.AsT0.Data!;
        Assert.True(data.Approved);
        Assert.Equal("1234", data.Key);
        // ValorParcelaMax is expected to equal the available margin of 400; the other figures are
        // exact for this request, so changing the amounts in Pedido changes them.
        Assert.Equal(400, data.ValorParcelaMax);
        Assert.Equal(264.06, data.ValorParcelaMin);
        Assert.Equal((6, 24), (data.PrazoMin, data.PrazoMax));
        Assert.Equal(1479.59, data.ValorLiberadoMin);
        Assert.Equal(7574.15, data.ValorLiberadoMax);
        Assert.Equal(new Dictionary<string, double> { ["6"] = 7.08, ["12"] = 13.4, ["18"] = 19.96, ["24"] = 26.75 }, data.AgioPorPrazo);
        // The purchaser document must match the value the server is configured with, read here
        // through the fixture's Settings.
        Assert.Equal(_stubs.Settings["Solvera:CnpjComprador"], data.PurchaserDocumentNumber);
        Assert.Equal("production", result.AsT0.Metadata!.Environment);
        Assert.Equal("clt-brarenix", result.AsT0.Metadata.FlowSlug);
    }

    [Fact]
    public async Task Decisao_e_validacao_em_sandbox()
    {
        var decisao = await Client(sandbox: true).DecidirAutocontratacaoAsync(Pedido("sandbox-1"));
        Assert.True(decisao.IsT0, decisao.IsT1 ? decisao.AsT1 : null);
        Assert.Equal("sandbox", decisao.AsT0.Metadata!.Environment);

        // The sandbox decision id is validated through another sandbox client, on the
        // consignado-clt-pagamento flow.
        var validacao = await Client(sandbox: true).ValidarPagamentoAsync(Validacao("sandbox-1", decisao.AsT0.Metadata.DecisionId));

        Assert.True(validacao.IsT0, validacao.IsT1 ? validacao.AsT1 : null);
        Assert.True(validacao.AsT0.Data.Validado, validacao.AsT0.Data.DescricaoValidacao);
        Assert.Equal("consignado-clt-pagamento", validacao.AsT0.Metadata.FlowSlug);
    }

    [Fact]
    public async Task Validacao_com_o_decision_id_da_decisao_e_com_um_desconhecido()
    {
        var decisao = await Client().DecidirAutocontratacaoAsync(Pedido("5678"));

        var validada = await Client().ValidarPagamentoAsync(Validacao("5678", decisao.AsT0.Metadata!.DecisionId));
        Assert.True(validada.AsT0.Data.Validado, validada.AsT0.Data.DescricaoValidacao);
        Assert.Equal("production", validada.AsT0.Metadata.Environment);

        // A random Guid was never issued by a decision, so the call itself succeeds but reports
        // Validado false with a reason.
        var desconhecida = await Client().ValidarPagamentoAsync(Validacao("5678", Guid.NewGuid().ToString()));
        Assert.False(desconhecida.AsT0.Data.Validado);
        Assert.Contains("não foi emitido", desconhecida.AsT0.Data.DescricaoValidacao);
    }

    [Fact]
    public async Task Recusa_422_e_chave_errada()
    {
        // A refusal on the merits is still T0, with Approved false.
        var recusa = await Client().DecidirAutocontratacaoAsync(Pedido("9999", eligible: false));
        Assert.False(recusa.AsT0.Data!.Approved);

        var semDocumento = Pedido("9999");
        // A missing worker document makes the server answer 422, whose message becomes the T1 text
        // exactly.
        semDocumento.Data.WorkerData.document_number = null;
        var erro422 = await Client().DecidirAutocontratacaoAsync(semDocumento);
        Assert.Equal("data.key e data.worker_data.document_number são obrigatórios.", erro422.AsT1);

        var chaveErrada = await Client(apiKey: "chave-errada").ValidarPagamentoAsync(Validacao("9999", "x"));
        Assert.Equal("Unauthorized: X-Api-Key ausente ou inválida.", chaveErrada.AsT1);
    }

    [Fact]
    public async Task Ignorar_certificado_vale_so_para_o_client_criado()
    {
        // IgnoreServerCertificateErrors must stay local to this client: after a call, the
        // process-wide ServicePointManager callback and protocol are checked to be still at their
        // defaults.
        var client = ClientFactory.CreateClient(_stubs.BaseUrl, ApiKey, NullLogger.Instance, new ClientFactory.Options { IgnoreServerCertificateErrors = true });

        Assert.True((await client.DecidirAutocontratacaoAsync(Pedido("2468"))).IsT0);
#pragma warning disable SYSLIB0014
        Assert.Null(ServicePointManager.ServerCertificateValidationCallback);
        Assert.Equal(SecurityProtocolType.SystemDefault, ServicePointManager.SecurityProtocol);
#pragma warning restore SYSLIB0014
    }

    /// <summary>
    /// scope goes to the capture registration and logApiScope to the client Options, where it may
    /// be null. The two in-memory stores are returned so a test can enable rules and read the
    /// captured events.
    /// </summary>
    private (IClientApiSolvera Client, InMemoryLogApiRuleStateProvider Regras, InMemoryLogApiEventQueue Fila) ClientComCaptura(string scope, string? logApiScope)
    {
        var regras = new InMemoryLogApiRuleStateProvider();
        var fila = new InMemoryLogApiEventQueue();
        var services = new ServiceCollection();
        services.AddSingleton<ILogApiRuleStateProvider>(regras);
        services.AddSingleton<ILogApiEventQueue>(fila);
        // A named client whose pipeline adds the API key header and the Solvera capture for the
        // given scope; the client comes from this provider's IHttpClientFactory.
        services.AddHttpClient("solvera", c => c.BaseAddress = new Uri(_stubs.BaseUrl))
            .AddHttpMessageHandler(() => new AuthHeaderHandler(ApiKey))
            .AddSolveraLogApiCapture(scope);

        HttpClient httpClient = services.BuildServiceProvider().GetRequiredService<IHttpClientFactory>().CreateClient("solvera");
        var client = ClientFactory.CreateClient(httpClient, new ClientFactory.Options { LogApiScope = logApiScope }, NullLogger.Instance);
        return (client, regras, fila);
    }

    [Fact]
    public async Task Captura_leva_o_contexto_do_client_com_a_key_como_proposta_ou_correlation_id()
    {
        var (client, regras, fila) = ClientComCaptura("integracoes", "integracoes");
        // Rules are switched on per scope and key; a rule left off in the handler's scope produces
        // no event.
        regras.Enable("integracoes", SolveraLogApiRules.DecidirAutocontratacao);
        regras.Enable("integracoes", SolveraLogApiRules.ValidarPagamento);
        Guid correlationId = Guid.NewGuid();

        // Key 4321 is numeric and is expected as ProposalNumber with no CorrelationId; the
        // validation below uses a Guid key, which is expected as CorrelationId with no
        // ProposalNumber.
        var decisao = await client.DecidirAutocontratacaoAsync(Pedido("4321"), new LogApiCallContext { UserName = "ana" });
        await client.ValidarPagamentoAsync(Validacao(correlationId.ToString(), decisao.AsT0.Metadata!.DecisionId));

        // Both calls are captured, in the order they were sent, since the queue keeps arrival
        // order.
        Assert.Equal(2, fila.Events.Count);
        LogApiOutgoingEvent evento = fila.Events.First();
        Assert.Equal(SolveraLogApiRules.DecidirAutocontratacao, evento.Context.RuleKey);
        Assert.Equal(4321, evento.Context.ProposalNumber);
        Assert.Null(evento.Context.CorrelationId);
        Assert.Equal("ana", evento.Context.UserName);
        Assert.Equal(("POST", 200), (evento.Method, evento.StatusCode));
        Assert.EndsWith("/run/api/v1/flows/clt-brarenix/decide", evento.Uri);
        // Bodies are captured as text: the request holds the key as a JSON string and the response
        // holds the decision id.
        Assert.Contains("\"4321\"", evento.RequestBody);
        Assert.Contains(decisao.AsT0.Metadata.DecisionId!, evento.ResponseBody);

        LogApiOutgoingEvent validacao = fila.Events.Last();
        Assert.Equal(SolveraLogApiRules.ValidarPagamento, validacao.Context.RuleKey);
        Assert.Equal(correlationId, validacao.Context.CorrelationId);
        Assert.Null(validacao.Context.ProposalNumber);
    }

    [Fact]
    public async Task Captura_sem_escopo_no_client_infere_a_regra_pela_rota_e_regra_desligada_nao_gera_evento()
    {
        // The capture scope has spaces at both ends, yet the event scope is expected to be the
        // trimmed integracoes, so enabling the rule under the trimmed name matches.
        var (client, regras, fila) = ClientComCaptura(" integracoes ", null);
        regras.Enable("integracoes", SolveraLogApiRules.DecidirAutocontratacao);

        var decisao = await client.DecidirAutocontratacaoAsync(Pedido("1111"));
        // ValidarPagamento is not enabled, so only the decision yields an event; with no client
        // scope the rule is expected to come from the route, and ProposalNumber stays null even
        // though key 1111 is numeric.
        await client.ValidarPagamentoAsync(Validacao("1111", decisao.AsT0.Metadata!.DecisionId));

        LogApiOutgoingEvent evento = Assert.Single(fila.Events);
        Assert.Equal(SolveraLogApiRules.ApplicationId, evento.Context.ApplicationId);
        Assert.Equal("integracoes", evento.Context.Scope);
        Assert.Equal(SolveraLogApiRules.DecidirAutocontratacao, evento.Context.RuleKey);
        Assert.Null(evento.Context.ProposalNumber);
    }
}
