using System.Linq;
using System.Threading.Tasks;
using ApiStubs;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Xunit;

namespace IXTEREN.Integracoes.Tests;

/// <summary>
/// Sobe stubs/ApiStubs no próprio processo, em 127.0.0.1 numa porta livre, uma vez para todos os testes da coleção.
/// </summary>
public sealed class ApiStubsFixture : IAsyncLifetime
{
    private WebApplication _app = null!;

    public string BaseUrl { get; private set; } = string.Empty;

    public IConfiguration Settings => _app.Configuration;

    public async Task InitializeAsync()
    {
        _app = ApiStubsServer.Build(new[] { "--urls", "http://127.0.0.1:0" });
        await _app.StartAsync();
        BaseUrl = _app.Urls.First();
    }

    public async Task DisposeAsync() => await _app.DisposeAsync();
}

[CollectionDefinition(Name)]
public sealed class ApiStubsCollection : ICollectionFixture<ApiStubsFixture>
{
    public const string Name = "ApiStubs";
}
