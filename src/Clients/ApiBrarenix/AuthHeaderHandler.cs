using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace IXTEREN.Integracoes.Clients.ApiBrarenix;

/// <summary>
/// Handler de autenticação para API Brarenix.
/// Adiciona automaticamente o header de autenticação X-API-Key em todas as requisições.
/// </summary>
public class AuthHeaderHandler : DelegatingHandler
{
    private readonly string _apiKey;
    private readonly ILogger<AuthHeaderHandler> _logger;

    /// <summary>
    /// Inicializa uma nova instância do AuthHeaderHandler com logger nulo.
    /// </summary>
    /// <param name="apiKey">Chave de API para autenticação na API Brarenix</param>
    /// <exception cref="ArgumentNullException">Quando apiKey é nulo ou vazio</exception>
    public AuthHeaderHandler(string apiKey) : this(apiKey, NullLogger<AuthHeaderHandler>.Instance)
    {
    }

    /// <summary>
    /// Inicializa uma nova instância do AuthHeaderHandler.
    /// </summary>
    /// <param name="apiKey">Chave de API para autenticação na API Brarenix</param>
    /// <param name="logger">Logger para logs de debug</param>
    /// <exception cref="ArgumentNullException">Quando apiKey é nulo ou vazio</exception>
    public AuthHeaderHandler(string apiKey, ILogger<AuthHeaderHandler> logger)
    {
        // Whitespace-only keys are rejected too, though the exception type reports a null
        // argument.
        if (string.IsNullOrWhiteSpace(apiKey))
        {
            throw new ArgumentNullException(nameof(apiKey), "A API Key não pode ser nula ou vazia.");
        }
        _apiKey = apiKey;
        _logger = logger ?? NullLogger<AuthHeaderHandler>.Instance;
    }

    /// <summary>
    /// Envia a requisição HTTP com o header de autenticação.
    /// </summary>
    /// <param name="request">Requisição HTTP</param>
    /// <param name="cancellationToken">Token de cancelamento</param>
    /// <returns>Resposta HTTP</returns>
    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        if (request == null) throw new ArgumentNullException(nameof(request));
        // Headers.Add throws if the request already carries X-API-Key, so a request object cannot
        // be resent through this handler.
        request.Headers.Add("X-API-Key", _apiKey);

        // Only whether a key is present is logged, never the key value itself.
        _logger.LogDebug(
            "ApiBrarenix request: {Method} {Uri} | X-API-Key: {HasApiKey}",
            request.Method?.Method,
            request.RequestUri?.ToString(),
            !string.IsNullOrWhiteSpace(_apiKey));

        try
        {
            // Non-success status codes return normally here and are logged as responses; only
            // transport failures and cancellation reach the catch.
            var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);

            _logger.LogDebug(
                "ApiBrarenix response: {StatusCode} {ReasonPhrase} | {Method} {Uri}",
                (int)response.StatusCode,
                response.ReasonPhrase,
                request.Method?.Method,
                request.RequestUri?.ToString());

            return response;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Erro ao realizar requisição {Uri}", request.RequestUri);
            // The exception is rethrown unchanged after logging, so callers still see the original
            // failure.
            throw;
        }
    }
}
