using IXTEREN.Integracoes.Models.ApiNovaVidaSMS;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using OneOf;
using Refit;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IXTEREN.Integracoes.Clients.ApiNovaVidaSMS;

/// <summary>
/// Cliente para API NovaVida SMS.
/// </summary>
public class NovaVidaSmsClient : INovaVidaSmsClient
{
    private readonly IEndpointsApiNovaVidaSms _endpoints;
    private readonly ILogger _logger;

    public NovaVidaSmsClient(IEndpointsApiNovaVidaSms endpoints, ILogger logger)
    {
        _endpoints = endpoints ?? throw new ArgumentNullException(nameof(endpoints));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    /// <summary>
    /// Gera o token para API NovaVida SMS.
    /// </summary>
    /// <param name="usuario">Usuário para autenticação.</param>
    /// <param name="senha">Senha para autenticação.</param>
    /// <param name="cliente">Cliente para autenticação.</param>
    /// <returns>OneOf com dados do token (sucesso) ou mensagem de erro (falha).</returns>
    public async Task<OneOf<TokenResponse, string>> GerarTokenAsync(
        string usuario,
        string senha,
        string cliente)
    {
        // Invalid arguments throw. Service failures are returned in the string branch instead.
        if (string.IsNullOrWhiteSpace(usuario))
            throw new ArgumentException("usuario não pode ser nulo ou vazio.", nameof(usuario));

        if (string.IsNullOrWhiteSpace(senha))
            throw new ArgumentException("senha não pode ser nula ou vazia.", nameof(senha));

        if (string.IsNullOrWhiteSpace(cliente))
            throw new ArgumentException("cliente não pode ser nulo ou vazio.", nameof(cliente));

        GerarTokenRequest request = new()
        {
            Usuario = usuario,
            Senha = senha,
            Cliente = cliente
        };

        var response = await _endpoints.GerarTokenAsync(request);

        if (response.IsSuccessStatusCode && response.IsSuccessful)
        {
            _logger.LogDebug("Token gerado com sucesso para usuario {Usuario}.", usuario);
            return response.Content!;
        }

        // StatusCode is null when no HTTP response arrived, and is then reported as 0.
        string friendlyError = ExtractErrorMessage(response.Error as ApiException, response.StatusCode ?? 0, "gerar token");
        _logger.LogWarning("Falha ao gerar token NovaVidaSMS: {ErrorMessage}", friendlyError);

        return friendlyError;
    }

    /// <summary>
    /// Envia SMS unitário para API NovaVida SMS.
    /// </summary>
    /// <param name="token">Token de autenticação JWT.</param>
    /// <param name="telefone">Telefone do destinatário.</param>
    /// <param name="mensagem">Mensagem 160 caracteres Texto SMS.</param>
    /// <param name="idCategoria">Categoria (Id numérico).</param>
    /// <returns>OneOf com dados do envio (sucesso) ou mensagem de erro (falha).</returns>
    public async Task<OneOf<EnvioSmsUnitarioResponse, string>> EnviarSmsUnitarioAsync(
        string token,
        string telefone,
        string mensagem,
        int idCategoria)
    {
        if (string.IsNullOrWhiteSpace(token))
            throw new ArgumentException("Não foi possivel enviar o SMS, pois a autenticação falhou, verifique os dados do Token informado.", nameof(token));

        if (string.IsNullOrWhiteSpace(telefone))
            throw new ArgumentException("Telefone do destinatário deve ser informado.", nameof(telefone));

        if (string.IsNullOrWhiteSpace(mensagem))
            throw new ArgumentException("Mensagem deve ser informada.", nameof(mensagem));

        // Category ids must be positive; 0 and negative values throw.
        if (idCategoria <= 0)
            throw new ArgumentException("Categoria deve ser informada.", nameof(idCategoria));

        EnvioSmsUnitarioRequest request = new()
        {
            Telefone = telefone,
            Mensagem = mensagem,
            IdCategoria = idCategoria
        };

        // The token is passed without a scheme, and the "Bearer " prefix is added here.
        var response = await _endpoints.EnviarSmsUnitarioAsync("Bearer " + token, request);

        if (response.IsSuccessStatusCode && response.IsSuccessful)
        {
            _logger.LogDebug("SMS enviado com sucesso para {Telefone}.", telefone);
            return response.Content!;
        }

        string friendlyError = ExtractErrorMessage(response.Error as ApiException, response.StatusCode ?? 0, "enviar SMS");
        _logger.LogWarning("Falha no envio do SMS NovaVidaSMS: {ErrorMessage}", friendlyError);

        return friendlyError;
    }

    /// <summary>
    /// Picks the most specific text: JSON "detail", then "message", then the raw body. With no body
    /// it uses the exception message. Without an ApiException it gives only the operation and
    /// status, e.g. "Erro desconhecido ao enviar SMS. Status Code: 0."
    /// </summary>
    private static string ExtractErrorMessage(ApiException? apiException, HttpStatusCode statusCode, string operation)
    {
        if (apiException == null)
            return $"Erro desconhecido ao {operation}. Status Code: {(int)statusCode}.";

        if (!string.IsNullOrWhiteSpace(apiException.Content))
        {
            // A body that is not a JSON object (plain text, HTML, an array) throws a JsonException
            // subclass. That exception is swallowed, so the raw body is returned below.
            try
            {
                var error = JsonConvert.DeserializeObject<JObject>(apiException.Content);
                string? detail = error?["detail"]?.ToString();
                if (!string.IsNullOrWhiteSpace(detail))
                    return detail;

                string? msg = error?["message"]?.ToString();
                if (!string.IsNullOrWhiteSpace(msg))
                    return msg;
            }
            catch (JsonException)
            {
            }

            return apiException.Content;
        }

        return apiException.Message ?? $"Erro desconhecido ao {operation}. Status Code: {(int)statusCode}.";
    }
}

/// <summary>
/// Fábrica para criar clientes da API NovaVida SMS.
/// </summary>
public static class NovaVidaSmsClientFactory
{
    /// <summary>
    /// Cria uma instância do cliente NovaVida SMS.
    /// </summary>
    /// <param name="baseUrl">URL base da API NovaVida SMS.</param>
    /// <returns>Instância do cliente.</returns>
    /// <exception cref="ArgumentNullException">Lançada se baseUrl for nula ou vazia.</exception>
    public static INovaVidaSmsClient Create(string baseUrl)
    {
        // Logs are discarded unless a logger is passed.
        return Create(baseUrl, NullLoggerFactory.Instance.CreateLogger("NovaVidaSmsClientFactory"));
    }

    /// <summary>
    /// Cria uma instância do cliente NovaVida SMS.
    /// </summary>
    /// <param name="baseUrl">URL base da API NovaVida SMS.</param>
    /// <param name="logger">Logger opcional.</param>
    /// <returns>Instância do cliente.</returns>
    /// <exception cref="ArgumentNullException">Lançada se baseUrl for nula ou vazia.</exception>
    public static INovaVidaSmsClient Create(string baseUrl, ILogger? logger)
    {
        // Whitespace counts as missing and throws ArgumentNullException, as documented.
        if (string.IsNullOrWhiteSpace(baseUrl))
            throw new ArgumentNullException(nameof(baseUrl), "A URL base da API NovaVida SMS não pode ser nula ou vazia.");

        logger ??= NullLogger.Instance;

        // Each call builds its own HttpClient with a 180-second timeout.
        var httpClient = new HttpClient
        {
            BaseAddress = new Uri(baseUrl),
            Timeout = TimeSpan.FromSeconds(180)
        };

        var endpoints = RestService.For<IEndpointsApiNovaVidaSms>(httpClient);

        logger.LogInformation("ApiNovaVidaSMS client criado para {BaseUrl}", baseUrl);

        return new NovaVidaSmsClient(endpoints, logger);
    }
}
