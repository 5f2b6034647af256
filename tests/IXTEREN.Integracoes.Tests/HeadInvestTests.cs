/*
 * Drives the HeadInvest client, built directly from an HttpClient and IOptions configuration,
 * which logs in with the configured credentials and posts proposal batches to the ApiStubs server.
 * This client returns the raw HttpResponseMessage, so the tests read the status code themselves
 * and parse the JSON body with System.Text.Json nodes. The cases cover an accepted batch of two, a
 * refused login whose response is handed back as is, and a batch where one proposal is rejected by
 * its index.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using IXTEREN.Integracoes.Clients.ApiHeadInvest;
using IXTEREN.Integracoes.Models.ApiHeadInvest;
using Microsoft.Extensions.Options;
using Xunit;

namespace IXTEREN.Integracoes.Tests;

[Collection(ApiStubsCollection.Name)]
public class HeadInvestTests
{
    private readonly ApiStubsFixture _stubs;

    public HeadInvestTests(ApiStubsFixture stubs) => _stubs = stubs;

    /// <summary>
    /// Options.Create wraps a fixed configuration; a null password falls back to
    /// HeadInvest:Password.
    /// </summary>
    private IClientApiHeadInvest Client(string? password = null) =>
        new ClientApiHeadInvest(new HttpClient(), Options.Create(new ClientApiHeadInvestConfiguration
        {
            UrlApi = _stubs.BaseUrl,
            Username = _stubs.Settings["HeadInvest:Username"]!,
            Password = password ?? _stubs.Settings["HeadInvest:Password"]!
        }));

    /// <summary>
    /// Only the CPF and installment value vary between proposals; every other field is fixed, and
    /// the bank id is a fresh Guid per proposal.
    /// </summary>
    private static PropostaLayout Proposta(string cpf, double parcela) => new()
    {
        Documento_sacado = cpf,
        Documento_empresa = "11222333000181",
        Dt_inicio_vinculo = new DateTimeOffset(2020, 3, 1, 23, 30, 0, TimeSpan.FromHours(-3)),
        Dt_nascimento_sacado = new DateTimeOffset(1990, 5, 17, 0, 0, 0, TimeSpan.Zero),
        Dt_nascimento_empresa = new DateTimeOffset(2005, 3, 10, 0, 0, 0, TimeSpan.Zero),
        Sexo = PropostaLayout.PropostaLayoutSexo.F,
        Qtd_parcela = 24,
        N_emprestimos = 1,
        Margem_disponivel = 500,
        Vl_parcela = parcela,
        Vl_cessao = 5000,
        Tx_solicitada = 1.8,
        Salario_liquido = 3000,
        Id_bancarizador = Guid.NewGuid()
    };

    [Fact]
    public async Task Envio_de_duas_propostas_devolve_201_com_uma_entrada_cada()
    {
        var propostas = new PropostaData { Data = { Proposta("52998224725", 300), Proposta("11144477735", 450) } };
        IClientApiHeadInvest client = Client();

        HttpResponseMessage response = await client.FidcOperacaoPropostaPostAsync(propostas);

        string body = await response.Content.ReadAsStringAsync();
        // The body is the assertion message, so an unexpected status shows what the server
        // answered.
        Assert.True(response.StatusCode == HttpStatusCode.Created, body);
        JsonArray recebidas = JsonNode.Parse(body)!["data"]!.AsArray();
        Assert.Equal(2, recebidas.Count);
        Assert.Equal("52998224725", (string?)recebidas[0]!["documento_sacado"]);
        Assert.Equal("recebida", (string?)recebidas[1]!["status"]);
        // Each received entry is expected to get its own id.
        Assert.NotEqual((string?)recebidas[0]!["id"], (string?)recebidas[1]!["id"]);

        // Sending the same batch again on the same client still gets 201, so repeated documents
        // are not refused.
        HttpResponseMessage segunda = await client.FidcOperacaoPropostaPostAsync(propostas);
        Assert.Equal(HttpStatusCode.Created, segunda.StatusCode);
    }

    [Fact]
    public async Task Login_recusado_devolve_a_resposta_do_login()
    {
        var propostas = new PropostaData { Data = { Proposta("52998224725", 300) } };

        // With a wrong password the login's 401 and its message come back as the client's
        // response, not as an exception.
        HttpResponseMessage response = await Client("senha-errada").FidcOperacaoPropostaPostAsync(propostas);

        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        Assert.Contains("Usuário ou senha inválidos.", await response.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task Proposta_com_falha_devolve_422_com_o_indice()
    {
        // The second proposal's installment of 900 is the one expected to be refused; the detail
        // array reports it by its zero-based index 1 with a reason that names vl_parcela.
        var propostas = new PropostaData { Data = { Proposta("52998224725", 300), Proposta("11144477735", 900) } };

        HttpResponseMessage response = await Client().FidcOperacaoPropostaPostAsync(propostas);

        Assert.Equal(HttpStatusCode.UnprocessableEntity, response.StatusCode);
        JsonArray falhas = JsonNode.Parse(await response.Content.ReadAsStringAsync())!["detail"]!.AsArray();
        JsonNode falha = Assert.Single(falhas)!;
        Assert.Equal(1, (int)falha["index"]!);
        Assert.Contains("vl_parcela", (string?)falha["reason"]);
    }
}
