using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Refit;
using System;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace IXTEREN.Integracoes.Clients.ApiBrarenix;

public static class ClientFactory
{
    public sealed class Options
    {
        /// <summary>
        /// Quando true, ignora a cadeia/validação do certificado TLS (uso DEV).
        /// </summary>
        public bool IgnoreServerCertificateErrors { get; set; } = false;
    }

    /// <summary>
    /// Factory simplificada: recebe apenas (baseUrl, apiKey) e usa logger nulo e opções padrão.
    /// </summary>
    public static IEndpointsApiBrarenix Create(string baseUrl, string apiKey)
    {
        // Defaults create a new HttpClient and handler chain per call, so each call yields an
        // independent client.
        return Create(baseUrl, apiKey, NullLoggerFactory.Instance.CreateLogger(nameof(ClientFactory)), new Options());
    }

    /// <summary>
    /// Factory principal: cria o RestService do Refit com HttpClient próprio,
    /// usando AuthHeaderHandler que adiciona X-API-Key em todas as requisições.
    /// </summary>
    public static IEndpointsApiBrarenix Create(string baseUrl, string apiKey, ILogger logger, Options options)
    {
        // The base URL must also be an absolute URI, or the Uri constructor below throws.
        if (string.IsNullOrWhiteSpace(baseUrl))
            throw new ArgumentNullException(nameof(baseUrl), "A URL base não pode ser nula ou vazia.");

        if (logger == null)
            logger = NullLogger.Instance;

        if (options == null)
            options = new Options();

        var uri = new Uri(baseUrl);

        // Handler base: TLS (opcionalmente ignorando validação em DEV).
        // Mantemos o handler próprio (criado aqui) — nenhum handler vem de fora.
        var platformHandler = new HttpClientHandler();

        // Accepting every certificate disables server identity checks for all requests from this
        // client; a warning is logged each time it is enabled.
        if (options.IgnoreServerCertificateErrors)
        {
            platformHandler.ServerCertificateCustomValidationCallback =
                (HttpRequestMessage sender,
                 X509Certificate2? cert,
                 X509Chain? chain,
                 SslPolicyErrors sslPolicyErrors) => true;

            logger.LogWarning(
                "ApiBrarenix: validação de certificado TLS desabilitada para {BaseUrl}. Uso permitido apenas em DEV.",
                uri);
        }

        // AuthHeaderHandler encadeado: injeta X-API-Key em cada request
        var authHandler = new AuthHeaderHandler(apiKey, NullLoggerFactory.Instance.CreateLogger<AuthHeaderHandler>())
        {
            InnerHandler = platformHandler
        };

        // HttpClient próprio, exclusivo deste cliente — sem reuso de nada externo.
        var httpClient = new HttpClient(authHandler)
        {
            BaseAddress = uri,
            Timeout = TimeSpan.FromSeconds(180)
        };
        
        // Configura User-Agent
        httpClient.DefaultRequestHeaders.UserAgent.ParseAdd("LanlaLor/1.0");

        logger.LogInformation(
            "ApiBrarenix client criado para {BaseUrl} | Timeout: {TimeoutSeconds}s",
            uri,
            (int)httpClient.Timeout.TotalSeconds);

        // RestService do Refit: cria proxy para IEndpointsApiBrarenix.
        // ClientApiBrarenix converte as respostas deste client em OneOf.
        return RestService.For<IEndpointsApiBrarenix>(httpClient);
    }

    /// <summary>
    /// Cria o IClientApiBrarenix (respostas em OneOf) a partir de (baseUrl, apiKey),
    /// com IEndpointsApiBrarenix (Refit) como base interna.
    /// </summary>
    public static IClientApiBrarenix CreateClient(string baseUrl, string apiKey)
    {
        return CreateClient(
            baseUrl,
            apiKey,
            NullLoggerFactory.Instance.CreateLogger(nameof(ClientFactory)),
            new Options());
    }

    /// <summary>
    /// Overload do CreateClient que também expõe logger/Options do Brarenix.
    /// </summary>
    public static IClientApiBrarenix CreateClient(
        string baseUrl,
        string apiKey,
        ILogger logger,
        Options options)
    {
        var apiEndpoints = Create(baseUrl, apiKey, logger, options);
        // The logger passed in covers only creation; the returned client always logs to a null
        // logger.
        return new ClientApiBrarenix(apiEndpoints, NullLogger<ClientApiBrarenix>.Instance);
    }
}
