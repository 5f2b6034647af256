/*
 * Sends a WhatsApp message, optionally with a JPEG attachment, through the NovaVida Refit
 * endpoints. The factory builds a new HttpClient with the base URL and a 180-second timeout, wraps
 * it in the endpoints and gives the client a fixed token that is used on every send.
 * EnviarWhatsappAsync throws ArgumentException for invalid input. Failures from the service come
 * back instead as a Portuguese message string in the OneOf result, built by ExtractErrorMessage
 * from the response body or the status code.
 */
using IXTEREN.Integracoes.Models.ApiNovaVidaWhatsapp;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using OneOf;
using Refit;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace IXTEREN.Integracoes.Clients.ApiNovaVidaWhatsapp;

/// <summary>
/// Cliente para API NovaVida Whatsapp.
/// </summary>
public class NovaVidaWhatsappClient : INovaVidaWhatsappClient
{
    private readonly IEndpointsApiNovaVidaWhatsapp _endpoints;
    /// <summary>
    /// Passed unchanged as the authorization argument on each send; the constructor rejects only
    /// null, while the factory also rejects blank values.
    /// </summary>
    private readonly string _token;
    private readonly ILogger _logger;

    public NovaVidaWhatsappClient(IEndpointsApiNovaVidaWhatsapp endpoints, string token, ILogger logger)
    {
        _endpoints = endpoints ?? throw new ArgumentNullException(nameof(endpoints));
        _token = token ?? throw new ArgumentNullException(nameof(token));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public async Task<OneOf<WhatsappSendResponse, string>> EnviarWhatsappAsync(string telefone, string mensagem, string idCustom, string base64, string originalname, string mimetype, string centrocusto)
    {
        if (string.IsNullOrWhiteSpace(telefone))
        {
            throw new ArgumentException("O telefone é obrigatório para enviar o WhatsApp.", nameof(telefone));
        }

        if (string.IsNullOrWhiteSpace(mensagem))
        {
            throw new ArgumentException("A mensagem é obrigatória para o envio.", nameof(mensagem));
        }

        if (string.IsNullOrWhiteSpace(idCustom))
        {
            throw new ArgumentException("O identificador personalizado é obrigatório.", nameof(idCustom));
        }

        // An attachment is assumed as soon as either base64 or originalname is non-blank. A
        // mimetype alone does not count, so with both blank the attachment checks are skipped and
        // mimetype is sent as given.
        bool temAnexo = !string.IsNullOrWhiteSpace(base64) || !string.IsNullOrWhiteSpace(originalname);

        // Once an attachment is assumed, both the content and the file name are required.
        if (temAnexo && string.IsNullOrWhiteSpace(base64))
        {
            throw new ArgumentException("O arquivo em Base64 é obrigatório para envio.", nameof(base64));
        }

        if (temAnexo && string.IsNullOrWhiteSpace(originalname))
        {
            throw new ArgumentException("O nome do arquivo é obrigatório.", nameof(originalname));
        }

        // The type is inferred only when it is blank; for example, "foto.JPG" lowercases to ".jpg"
        // and gives image/jpeg. A type that was given is never replaced.
        if (temAnexo && string.IsNullOrWhiteSpace(mimetype))
        {
            mimetype = InferMimetypeFromFileName(originalname);

            if (string.IsNullOrWhiteSpace(mimetype))
            {
                throw new ArgumentException("O tipo de arquivo não foi informado e não foi possível inferi-lo pelo nome do arquivo. Use um arquivo com extensão .jpg ou .jpeg.", nameof(mimetype));
            }
        }

        // The comparison ignores case, so "IMAGE/JPEG" passes and is sent with its original
        // casing.
        if (temAnexo && !IsAllowedMimetype(mimetype))
        {
            throw new ArgumentException("Tipo de arquivo inválido. O serviço aceita apenas image/jpeg.", nameof(mimetype));
        }

        // A blank centrocusto becomes null, while the attachment fields are sent as received, even
        // when blank.
        WhatsappSendRequest request = new()
        {
            Telefone = telefone,
            Mensagem = mensagem,
            IdCustom = idCustom,
            Base64 = base64,
            Originalname = originalname,
            Mimetype = mimetype,
            Centrocusto = string.IsNullOrWhiteSpace(centrocusto) ? null : centrocusto
        };

        ApiResponse<WhatsappSendResponse> response = await _endpoints.EnviarWhatsappAsync(_token, request);

        if (response.IsSuccessStatusCode && response.IsSuccessful)
        {
            _logger.LogDebug("WhatsApp enviado com sucesso para {Telefone}.", telefone);
            return response.Content!;
        }

        // A missing status code becomes 0, which falls to the default arm of the status mapping.
        string friendlyError = ExtractErrorMessage(response.Error as ApiException, response.StatusCode ?? 0, "enviar WhatsApp");
        _logger.LogWarning("Falha no envio WhatsApp NovaVida: {ErrorMessage}", friendlyError);

        return friendlyError;
    }

    /// <summary>
    /// Turns a failed response into a user-facing message. Without an ApiException, the status code
    /// picks a fixed text. With one, the JSON body's detail is used, then its message, and the
    /// exception Message is the last resort.
    /// </summary>
    private static string ExtractErrorMessage(ApiException? apiException, HttpStatusCode statusCode, string operation)
    {
        if (apiException == null)
        {
            return statusCode switch
            {
                HttpStatusCode.BadRequest => "Não foi possível enviar o WhatsApp. Verifique os dados e tente novamente.",
                HttpStatusCode.Unauthorized => "Autenticação falhou. Atualize o token e tente novamente.",
                HttpStatusCode.Forbidden => "A ação não está autorizada. Verifique suas permissões.",
                HttpStatusCode.NotFound => "Não foi possível encontrar o serviço de envio. Verifique a configuração.",
                HttpStatusCode.InternalServerError => "O serviço NovaVida encontrou um erro. Tente novamente mais tarde.",
                _ => "Não foi possível enviar o WhatsApp. Tente novamente em alguns instantes."
            };
        }

        if (!string.IsNullOrWhiteSpace(apiException.Content))
        {
            try
            {
                // A body that is not a JSON object throws a JsonException, which is caught and
                // leads to the fixed text below.
                var error = JsonConvert.DeserializeObject<JObject>(apiException.Content);
                string? detail = error?["detail"]?.ToString();

                if (!string.IsNullOrWhiteSpace(detail))
                {
                    return detail;
                }

                // detail is preferred over message; for example, {"detail":"","message":"Número
                // inválido"} skips the blank detail and returns "Número inválido".
                string? msg = error?["message"]?.ToString();
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    return msg;
                }
            }
            catch (JsonException)
            {
            }

            // A body without a usable detail or message is never shown raw; this fixed text takes
            // its place.
            return "Não foi possível enviar o WhatsApp. O serviço retornou uma mensagem inesperada.";
        }

        return apiException.Message ?? "Não foi possível enviar o WhatsApp. Tente novamente em alguns instantes.";
    }

    private static bool IsAllowedMimetype(string mimetype)
    {
        return string.Equals(mimetype, "image/jpeg", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Path.GetExtension gives the last extension including the dot, or an empty string when there
    /// is none, which maps to null; only .jpg and .jpeg are recognized.
    /// </summary>
    private static string? InferMimetypeFromFileName(string originalname)
    {
        string? extension = Path.GetExtension(originalname)?.ToLowerInvariant();

        return extension switch
        {
            ".jpg" => "image/jpeg",
            ".jpeg" => "image/jpeg",
            _ => null
        };
    }
}

/// <summary>
/// Fábrica para criar clientes da API NovaVida Whatsapp.
/// </summary>
public static class NovaVidaWhatsappClientFactory
{
    /// <summary>
    /// Cria uma instância do cliente NovaVida Whatsapp.
    /// </summary>
    /// <param name="baseUrl">URL base da API NovaVida Whatsapp.</param>
    /// <param name="token">Token de autorização do usuario logado.</param>
    /// <returns>Instância do cliente.</returns>
    /// <exception cref="ArgumentNullException">Lançada se baseUrl ou token forem nulos ou vazios.</exception>
    public static INovaVidaWhatsappClient Create(string baseUrl, string token)
    {
        // Delegates with a no-op logger from NullLoggerFactory.
        return Create(baseUrl, token, NullLoggerFactory.Instance.CreateLogger("NovaVidaWhatsappClientFactory"));
    }

    /// <summary>
    /// Cria uma instância do cliente NovaVida Whatsapp.
    /// </summary>
    /// <param name="baseUrl">URL base da API NovaVida Whatsapp.</param>
    /// <param name="token">Token de autorização do usuario logado.</param>
    /// <param name="logger">Logger opcional.</param>
    /// <returns>Instância do cliente.</returns>
    /// <exception cref="ArgumentNullException">Lançada se baseUrl ou token forem nulos ou vazios.</exception>
    public static INovaVidaWhatsappClient Create(string baseUrl, string token, ILogger? logger)
    {
        // Blank values throw ArgumentNullException just as null values do, for both baseUrl and
        // token.
        if (string.IsNullOrWhiteSpace(baseUrl))
            throw new ArgumentNullException(nameof(baseUrl), "A URL base da API NovaVida Whatsapp não pode ser nula ou vazia.");

        if (string.IsNullOrWhiteSpace(token))
            throw new ArgumentNullException(nameof(token), "O token de autorização não pode ser nulo ou vazio.");

        logger ??= NullLogger.Instance;

        // Each Create call builds its own HttpClient with no custom handler; an invalid baseUrl
        // throws UriFormatException from the Uri constructor.
        var httpClient = new HttpClient
        {
            BaseAddress = new Uri(baseUrl),
            Timeout = TimeSpan.FromSeconds(180)
        };

        // Refit is used here with its default settings.
        var endpoints = RestService.For<IEndpointsApiNovaVidaWhatsapp>(httpClient);

        logger.LogInformation("ApiNovaVidaWhatsapp client criado para {BaseUrl}.", baseUrl);

        return new NovaVidaWhatsappClient(endpoints, token, logger);
    }
}
