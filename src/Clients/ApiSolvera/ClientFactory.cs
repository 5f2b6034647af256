using IXTEREN.Logs.Http;
using IXTEREN.Logs.Models;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using NLog.Extensions.Logging;
using Refit;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace IXTEREN.Integracoes.Clients.ApiSolvera;

/// <summary>
/// Fábrica para criar clientes da API Solvera.
/// </summary>
public static class ClientFactory
{
    /// <summary>
    /// Shared for the whole process. Overloads called without a logger, and every ClientApiSolvera
    /// built here, log through NLog.
    /// </summary>
    private static readonly ILoggerFactory LoggerFactory = new NLogLoggerFactory();

    public sealed class Options
    {
        /// <summary>
        /// Ignora erros de validação do certificado TLS do servidor. Utilize somente para testes contra ambientes controlados.
        /// </summary>
        public bool IgnoreServerCertificateErrors { get; set; } = false;
        public bool Sandbox { get; set; } = false;

        /// <summary>
        /// Escopo do IXTEREN.Logs usado para configurar a captura deste client.
        /// </summary>
        public string? LogApiScope { get; set; }
    }

    /// <summary>
    /// Cria uma instância da interface IEndpointsApiSolvera.
    /// </summary>
    public static IEndpointsApiSolvera Create(string baseUrl, string apiKey)
    {
        return Create(baseUrl, apiKey, LoggerFactory.CreateLogger("ClientFactory"), new Options());
    }

    /// <summary>
    /// Cria uma instância da interface IEndpointsApiSolvera a partir de um HttpClient existente.
    /// </summary>
    /// <param name="httpClient">O HttpClient a ser usado.</param>
    /// <returns>Uma instância da interface IEndpointsApiSolvera.</returns>
    /// <exception cref="ArgumentNullException">Lançada se o HttpClient for nulo.</exception>
    public static IEndpointsApiSolvera Create(HttpClient httpClient)
    {
        return Create(httpClient, LoggerFactory.CreateLogger("ClientFactory"));
    }

    /// <summary>
    /// Cria uma instância da interface IEndpointsApiSolvera a partir de um HttpClient existente.
    /// </summary>
    /// <param name="httpClient">O HttpClient a ser usado.</param>
    /// <param name="logger">Logger opcional para registrar informações.</param>
    /// <returns>Uma instância da interface IEndpointsApiSolvera.</returns>
    /// <exception cref="ArgumentNullException">Lançada se o HttpClient for nulo.</exception>
    public static IEndpointsApiSolvera Create(HttpClient httpClient, ILogger? logger)
    {
        if (httpClient == null) throw new ArgumentNullException(nameof(httpClient));

        logger ??= LoggerFactory.CreateLogger("ClientFactory");
        logger.LogInformation("ApiSolvera client criado para {BaseUrl}", httpClient.BaseAddress);

        return RestService.For<IEndpointsApiSolvera>(httpClient, CriarRefitSettings());
    }

    /// <summary>
    /// Cria uma instância da interface IEndpointsApiSolvera.
    /// </summary>
    public static IEndpointsApiSolvera Create(string baseUrl, string apiKey, ILogger? logger, Options options)
    {
        if (string.IsNullOrWhiteSpace(baseUrl))
            throw new ArgumentNullException(nameof(baseUrl), "A URL base Solvera nao pode ser nula ou vazia.");

        logger ??= LoggerFactory.CreateLogger("ClientFactory");
        options ??= new Options();

        // Throws UriFormatException when baseUrl is relative or malformed.
        Uri baseAddress = new(baseUrl);
        HttpClientHandler httpClientHandler = new();

        if (options.IgnoreServerCertificateErrors)
        {
            httpClientHandler.ServerCertificateCustomValidationCallback = (HttpRequestMessage sender, X509Certificate2? cert, X509Chain? chain, SslPolicyErrors sslPolicyErrors) => true;
            logger.LogWarning("ApiSolvera: validacao de certificado TLS desabilitada para {BaseUrl}. Uso permitido apenas em DEV.", baseAddress);
        }

        // AuthHeaderHandler wraps HttpClientHandler. A delegating handler needs its InnerHandler
        // before the first send, so it is assigned before the HttpClient is built.
        AuthHeaderHandler authHeaderHandler = new(apiKey, LoggerFactory.CreateLogger<AuthHeaderHandler>());
        authHeaderHandler.InnerHandler = httpClientHandler;

        HttpClient httpClient = new(authHeaderHandler)
        {
            BaseAddress = baseAddress,
            Timeout = TimeSpan.FromSeconds(180)
        };

        // Added to the default headers, so every request from this client carries this User-Agent.
        httpClient.DefaultRequestHeaders.UserAgent.ParseAdd("LanlaLor/1.0");

        logger.LogInformation("ApiSolvera client criado para {BaseUrl} | Timeout: {TimeoutSeconds}s", baseAddress, (int)httpClient.Timeout.TotalSeconds);

        return RestService.For<IEndpointsApiSolvera>(httpClient, CriarRefitSettings());
    }

    public static IClientApiSolvera CreateClient(string baseUrl, string apiKey)
    {
        return CreateClient(baseUrl, apiKey, LoggerFactory.CreateLogger("ClientFactory"), new Options());
    }

    public static IClientApiSolvera CreateClient(HttpClient httpClient)
    {
        return CreateClient(httpClient, new Options(), LoggerFactory.CreateLogger("ClientFactory"));
    }

    /// <summary>
    /// The logger argument only reaches Create. ClientApiSolvera always gets a logger from the
    /// static factory.
    /// </summary>
    public static IClientApiSolvera CreateClient(
        HttpClient httpClient,
        Options? options,
        ILogger? logger)
    {
        return new ClientApiSolvera(
            Create(httpClient, logger),
            options ?? new Options(),
            LoggerFactory.CreateLogger<ClientApiSolvera>());
    }

    public static IClientApiSolvera CreateClient(
        string baseUrl,
        string apiKey,
        ILogger? logger,
        Options options)
    {
        return new ClientApiSolvera(
            Create(baseUrl, apiKey, logger, options),
            options,
            LoggerFactory.CreateLogger<ClientApiSolvera>());
    }

    /// <summary>
    /// Null properties are left out of request bodies rather than written as null. Every Create
    /// overload uses these settings.
    /// </summary>
    private static RefitSettings CriarRefitSettings()
    {
        JsonSerializerOptions jsonOptions = new()
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
        };

        return new RefitSettings
        {
            ContentSerializer = new SystemTextJsonContentSerializer(jsonOptions)
        };
    }
}

/// <summary>
/// Extensões Solvera para registrar automaticamente o handler de captura do IXTEREN.Logs.
/// </summary>
public static class SolveraLogApiHttpClientBuilderExtensions
{
    /// <summary>
    /// Registra captura de log no client Solvera, preservando contexto manual quando ele existir.
    /// </summary>
    public static IHttpClientBuilder AddSolveraLogApiCapture(
        this IHttpClientBuilder builder,
        string scope)
    {
        if (builder == null) throw new ArgumentNullException(nameof(builder));

        // Normalized once at registration, not per request.
        string normalizedScope = LogApiConfigurationScopes.Normalize(scope);

        // A handler is built for each HttpClient pipeline from the service provider. Both services
        // must be registered, or GetRequiredService throws.
        return builder.AddHttpMessageHandler(serviceProvider =>
            new IXTEREN.Logs.Services.LogApiOutgoingCaptureHandler(
                serviceProvider.GetRequiredService<IXTEREN.Logs.Interfaces.ILogApiRuleStateProvider>(),
                serviceProvider.GetRequiredService<IXTEREN.Logs.Interfaces.ILogApiEventQueue>(),
                request => ResolveContext(request, normalizedScope)));
    }

    /// <summary>
    /// A context attached to the request by the caller wins. Otherwise the path picks a rule, and a
    /// request matching no rule gets no context.
    /// </summary>
    private static LogApiOutgoingRequestContext? ResolveContext(HttpRequestMessage request, string scope)
    {
        LogApiOutgoingRequestContext? context = LogApiHttpRequestOptions.ResolveContext(request);
        if (context is not null)
            return context;

        if (!SolveraLogApiRules.TryResolve(request, out string ruleKey))
            return null;

        return new LogApiOutgoingRequestContext(
            SolveraLogApiRules.ApplicationId,
            scope,
            ruleKey);
    }
}

/// <summary>
/// Regras de log API aceitas pelo LanlaLor para o client da Solvera.
/// </summary>
public static class SolveraLogApiRules
{
    public const string ApplicationId = "IXTEREN.Integracoes";
    public const string DecidirAutocontratacao = "ApiSolvera.DecidirAutocontratacaoAsync";
    public const string ValidarPagamento = "ApiSolvera.ValidarPagamentoAsync";

    /// <summary>
    /// Only POST requests with a URI can match. When false is returned, ruleKey is null despite its
    /// non-nullable type.
    /// </summary>
    public static bool TryResolve(HttpRequestMessage request, out string ruleKey)
    {
        ruleKey = null!;

        if (request == null || request.RequestUri == null || request.Method != HttpMethod.Post)
            return false;

        string path = GetPath(request.RequestUri).TrimEnd('/');

        // Sandbox and non-sandbox paths map to the same rule key. A relative path without a
        // leading slash never matches.
        switch (path)
        {
            case "/run/api/v1/flows/clt-brarenix/decide":
            case "/run/api/v1/flows/clt-brarenix/sandbox/decide":
                ruleKey = DecidirAutocontratacao;
                return true;

            case "/run/api/v1/flows/valid-pagamento-brarenix/decide":
            case "/run/api/v1/flows/consignado-clt-pagamento/sandbox/decide":
                ruleKey = ValidarPagamento;
                return true;

            default:
                return false;
        }
    }

    /// <summary>
    /// A relative Uri throws on AbsolutePath, so its original string is cut at the first '?'
    /// instead.
    /// </summary>
    private static string GetPath(Uri requestUri)
    {
        if (requestUri.IsAbsoluteUri)
            return requestUri.AbsolutePath;

        string value = requestUri.OriginalString;
        int queryIndex = value.IndexOf('?');

        return queryIndex < 0 ? value : value.Substring(0, queryIndex);
    }
}
