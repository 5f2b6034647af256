/*
 * Checks that SolveraLogApiRules.TryResolve maps a request to a log rule key from its method and
 * path alone, with no server involved.
 */
using System;
using System.Net.Http;
using IXTEREN.Integracoes.Clients.ApiSolvera;
using Xunit;

namespace IXTEREN.Integracoes.Tests;

public class SolveraLogApiRulesTests
{
    [Fact]
    public void TryResolve_mapeia_as_quatro_rotas_e_recusa_o_resto()
    {
        (string Uri, string RuleKey)[] rotas =
        {
            ("/run/api/v1/flows/clt-brarenix/decide", SolveraLogApiRules.DecidirAutocontratacao),
            ("http://solvera.local/run/api/v1/flows/clt-brarenix/sandbox/decide/", SolveraLogApiRules.DecidirAutocontratacao),
            ("http://solvera.local/run/api/v1/flows/valid-pagamento-brarenix/decide?x=1", SolveraLogApiRules.ValidarPagamento),
            ("/run/api/v1/flows/consignado-clt-pagamento/sandbox/decide?x=1", SolveraLogApiRules.ValidarPagamento),
        };
        foreach (var (uri, esperado) in rotas)
        {
            // The URI is the assertion message, so a failing route is named.
            Assert.True(SolveraLogApiRules.TryResolve(new HttpRequestMessage(HttpMethod.Post, new Uri(uri, UriKind.RelativeOrAbsolute)), out string ruleKey), uri);
            Assert.Equal(esperado, ruleKey);
        }

        // A GET on a known route, an unknown flow slug and a request with no URI are all refused.
        Assert.False(SolveraLogApiRules.TryResolve(new HttpRequestMessage(HttpMethod.Get, "/run/api/v1/flows/clt-brarenix/decide"), out _));
        Assert.False(SolveraLogApiRules.TryResolve(new HttpRequestMessage(HttpMethod.Post, "/run/api/v1/flows/outro/decide"), out _));
        Assert.False(SolveraLogApiRules.TryResolve(new HttpRequestMessage { Method = HttpMethod.Post }, out _));
    }
}
