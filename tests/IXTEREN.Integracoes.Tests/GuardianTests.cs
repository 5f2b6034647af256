/*
 * Checks the Guardian client's ruleset run against the ApiStubs server, which first obtains a
 * token with client credentials and then posts a payload. Two construction paths are covered: the
 * factory with explicit Options and a logger, and the factory given only an HttpClient whose
 * default Basic authorization header carries the credentials. A wrong secret comes back as a token
 * failure text in T1, not as an exception.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using IXTEREN.Integracoes.Clients.ApiGuardian;
using IXTEREN.Integracoes.Models.ApiGuardian;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace IXTEREN.Integracoes.Tests;

[Collection(ApiStubsCollection.Name)]
public class GuardianTests
{
    private readonly ApiStubsFixture _stubs;

    public GuardianTests(ApiStubsFixture stubs) => _stubs = stubs;

    /// <summary>
    /// A null clientSecret takes the configured Guardian:ClientSecret; each call builds a new
    /// HttpClient pointed at the fixture's base address.
    /// </summary>
    private IClientApiGuardian Client(string? clientSecret = null) =>
        ClientFactory.CreateClient(
            new HttpClient { BaseAddress = new Uri(_stubs.BaseUrl) },
            new ClientFactory.Options
            {
                ClientId = _stubs.Settings["Guardian:ClientId"]!,
                ClientSecret = clientSecret ?? _stubs.Settings["Guardian:ClientSecret"]!,
                Scope = "eligibility"
            },
            NullLogger.Instance);

    /// <summary>
    /// One payload for every test: a borrower, a contract of 24 installments of 300, and one
    /// collateral of each of the three types.
    /// </summary>
    private static GuardianPayload Payload() => new()
    {
        Borrower = new GuardianBorrower { DocumentNumber = "52998224725", Name = "Maria", Birthdate = "1990-01-01" },
        Contract = new GuardianContract { InstallmentValue = 300m, InstallmentsCount = 24 },
        Collaterals =
        {
            new GuardianCollateral { CollateralType = "employee", Employee = new GuardianEmployeeCollateral { AvailableMargin = 250m } },
            new GuardianCollateral { CollateralType = "employer", Employer = new GuardianEmployerCollateral { HasBankruptcy = false } },
            new GuardianCollateral { CollateralType = "bureau", Bureau = new GuardianBureauCollateral { Score = 720 } }
        }
    };

    [Fact]
    public async Task Ruleset_avalia_cada_regra_pelo_payload()
    {
        var result = await Client().ExecutarRulesetAsync("clt-elegibilidade", Payload());

        Assert.True(result.IsT0, result.IsT1 ? result.AsT1 : null);
        RunResponse run = result.AsT0;
        Assert.False(run.Passed);
        // Four results are expected in this order; with the one failure at index 1 the run as a
        // whole is expected not to pass, and that failed result reports the available margin of
        // 250 as evidence.
        Assert.Equal(
            new[] { "passed", "failed", "passed", "passed" },
            run.Results!.Select(r => r.Outcome));
        Assert.Equal("250", run.Results![1].Evidence!["available_margin"]!.ToString());
        Assert.True(run.FinishedAt >= run.StartedAt);
    }

    [Fact]
    public async Task Client_so_com_HttpClient_usa_a_autorizacao_do_HttpClient_no_token()
    {
        var httpClient = new HttpClient { BaseAddress = new Uri(_stubs.BaseUrl) };
        // Basic scheme over the base64 of the UTF-8 text ClientId:ClientSecret; the overload that
        // takes only the HttpClient is expected to succeed using just this header.
        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(
            Encoding.UTF8.GetBytes($"{_stubs.Settings["Guardian:ClientId"]}:{_stubs.Settings["Guardian:ClientSecret"]}")));

        var result = await ClientFactory.CreateClient(httpClient).ExecutarRulesetAsync("clt-elegibilidade", Payload());

        Assert.True(result.IsT0, result.IsT1 ? result.AsT1 : null);
    }

    [Fact]
    public async Task Segredo_errado_devolve_falha_ao_obter_token()
    {
        var result = await Client("segredo-errado").ExecutarRulesetAsync("clt-elegibilidade", Payload());

        // The error text starts with the token failure prefix and carries the server's message
        // about invalid client credentials.
        Assert.StartsWith("Falha ao obter token Guardian: ", result.AsT1);
        Assert.Contains("Credenciais do cliente inválidas", result.AsT1);
    }
}
