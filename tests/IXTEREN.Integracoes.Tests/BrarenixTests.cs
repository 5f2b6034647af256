/*
 * Exercises the Brarenix client against the ApiStubs server shared through the collection fixture:
 * a full CNPJ lookup, a root lookup, and how error responses become the error side of the result.
 * Every client is built from the fixture's base URL, so these tests rely on InitializeAsync having
 * started the server first.
 */
using System.Threading.Tasks;
using IXTEREN.Integracoes.Clients.ApiBrarenix;
using Xunit;

namespace IXTEREN.Integracoes.Tests;

[Collection(ApiStubsCollection.Name)]
public class BrarenixTests
{
    private readonly ApiStubsFixture _stubs;

    public BrarenixTests(ApiStubsFixture stubs) => _stubs = stubs;

    /// <summary>
    /// A null apiKey falls back to the Brarenix:ApiKey setting; passing a value lets a test send a
    /// key the server rejects.
    /// </summary>
    private IClientApiBrarenix Client(string? apiKey = null) =>
        ClientFactory.CreateClient(_stubs.BaseUrl, apiKey ?? _stubs.Settings["Brarenix:ApiKey"]!);

    [Fact]
    public async Task Consulta_completa_devolve_o_registro_do_cnpj()
    {
        var result = await Client().ConsultarCnpjCompletoAsync("11222333000181");

        // On failure the T1 error text becomes the assertion message, so a broken call shows its
        // reason.
        Assert.True(result.IsT0, result.IsT1 ? result.AsT1 : null);
        Assert.Equal("11222333000181", result.AsT0.CnpjCompleto);
        Assert.Equal("81", result.AsT0.CnpjDv);
        Assert.Equal("ALFA SERVICOS DE TECNOLOGIA LTDA", result.AsT0.RazaoSocial);
        // In the full lookup the secondary CNAE codes come as an array, while the root lookup
        // below gives them per establishment as one comma-joined string.
        Assert.Equal(new[] { "6204000", "6311900" }, result.AsT0.CnaeFiscalSecundaria);
        Assert.Equal(250000.50, result.AsT0.CapitalSocial);
    }

    [Fact]
    public async Task Consulta_raiz_traz_todos_os_estabelecimentos_e_socios()
    {
        var result = await Client().ConsultarCnpjRaizAsync("11222333");

        Assert.True(result.IsT0, result.IsT1 ? result.AsT1 : null);
        Assert.Equal(2, result.AsT0.QuantidadeEstabelecimentos);
        Assert.Equal(new[] { "11222333000181", "11222333000262" }, result.AsT0.Estabelecimentos.ConvertAll(e => e.CnpjCompleto));
        Assert.Equal("6204000,6311900", result.AsT0.Estabelecimentos[0].CnaeFiscalSecundaria);
        Assert.Equal(2, result.AsT0.QuantidadeSocios);
        Assert.Equal("MARIA DA SILVA", result.AsT0.Socios[0].NomeSocio);
    }

    [Fact]
    public async Task Erro_400_devolve_o_detail_e_outros_erros_o_corpo_com_status()
    {
        var invalido = await Client().ConsultarCnpjCompletoAsync("11222333000182");
        Assert.StartsWith("CNPJ inválido: 11222333000182", invalido.AsT1);

        var raizInvalida = await Client().ConsultarCnpjRaizAsync("1122");
        Assert.StartsWith("CNPJ raiz inválido: 1122", raizInvalida.AsT1);

        // A wrong key still yields a T1 text, expected to end with the status line and to mention
        // the X-API-Key header.
        var semChave = await Client("chave-errada").ConsultarCnpjCompletoAsync("11222333000181");
        Assert.EndsWith(" Status Code: 401 - Reason: Unauthorized", semChave.AsT1);
        Assert.Contains("X-API-Key", semChave.AsT1);
    }
}
