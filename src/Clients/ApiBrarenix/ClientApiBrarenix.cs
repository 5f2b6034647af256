/*
 * Turns the Refit endpoint calls for a full CNPJ/CPF lookup and a root CNPJ lookup into OneOf
 * results: the parsed response body on success, or a single error string otherwise. Both methods
 * follow the same path. They await the endpoint and return the content when the response reports
 * success. Otherwise they build a message from the error body, the exception message or a fixed
 * fallback. A 400 reply with a body is first parsed as JSON for its "detail" field, while other
 * failures get the inner exception message or the status code and reason phrase appended.
 */
using IXTEREN.Integracoes.Models.ApiBrarenix;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OneOf;
using Refit;
using System;
using System.Net;
using System.Threading.Tasks;

namespace IXTEREN.Integracoes.Clients.ApiBrarenix;

/// <summary>
/// Cliente para integração com a API Brarenix.
/// </summary>
public class ClientApiBrarenix : IClientApiBrarenix
{
    /// <summary>
    /// Refit proxy that performs the HTTP calls; this class only interprets the ApiResponse results
    /// it returns.
    /// </summary>
    private readonly IEndpointsApiBrarenix _apiEndpoints;
    private readonly ILogger<ClientApiBrarenix> _logger;

    /// <summary>
    /// Inicializa uma nova instância do ClientApiBrarenix
    /// </summary>
    /// <param name="apiEndpoints">Endpoints da API Brarenix</param>
    /// <param name="logger">Logger para logs de debug e erro</param>
    public ClientApiBrarenix(IEndpointsApiBrarenix apiEndpoints, ILogger<ClientApiBrarenix> logger)
    {
        // Both dependencies are required, so a null fails at construction instead of at the first
        // lookup.
        _apiEndpoints = apiEndpoints ?? throw new ArgumentNullException(nameof(apiEndpoints));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    /// <summary>
    /// Consulta os dados completos de um CNPJ ou CPF na API Brarenix.
    /// </summary>
    /// <param name="cnpj">CNPJ ou CPF a ser consultado</param>
    /// <returns>Dados completos do CNPJ, ou mensagem de erro</returns>
    public async Task<OneOf<CnpjCompletoResponse, string>> ConsultarCnpjCompletoAsync(string cnpj)
    {
        // No try surrounds this call, so anything the proxy throws reaches the caller instead of
        // becoming an error string.
        var response = await _apiEndpoints.ConsultarCnpjCompletoAsync(cnpj);
        
        // If either flag is false the error path below runs.
        if (response.IsSuccessStatusCode && response.IsSuccessful)
        {
            _logger.LogDebug("Consulta de CNPJ {Cnpj} realizada com sucesso.", cnpj);
            // The body is converted implicitly to the first case of the OneOf.
            return response.Content;
        }
        
        // Fallback order is the raw error body of an ApiException, then the exception message,
        // then fixed text, so the message is never null.
        string errorMessage = (response.Error as ApiException)?.Content ?? response.Error?.Message ?? "Erro desconhecido ao consultar CNPJ.";

        // Only a 400 with a non-blank body tries JSON parsing, and it skips the else branch that
        // adds context, so a 400 without a usable detail returns the raw body unchanged.
        if (response.StatusCode == HttpStatusCode.BadRequest && !string.IsNullOrWhiteSpace((response.Error as ApiException)?.Content))
        {
            _logger.LogDebug("Resposta de erro 400 recebida para CNPJ {Cnpj}. Tentando extrair detalhes do erro.", cnpj);
            try
            {
                var errorObj = JsonConvert.DeserializeObject<JObject>((response.Error as ApiException)?.Content);
                // Example: a body of {"detail":"CNPJ inválido"} makes the method return just CNPJ
                // inválido; a missing or blank detail keeps the raw body as the message.
                var detail = errorObj?["detail"]?.ToString();
                
                if (!string.IsNullOrWhiteSpace(detail))
                {
                    _logger.LogDebug("Detalhe do erro extraído com sucesso para CNPJ {Cnpj}: {Detail}", cnpj, detail);
                    return detail;
                }
            }
            catch (JsonException jsonEx)
            {
                // Malformed JSON is only logged, leaving the raw body as the message.
                _logger.LogDebug(jsonEx, "Falha ao desserializar o detalhe do erro para CNPJ {Cnpj}. Usando conteúdo bruto.", cnpj);
            }
        }
        else
        {
            // Example: a 404 whose body is Not found and that has no inner exception returns Not
            // found Status Code: 404 - Reason: followed by the reason phrase.
            if (response.Error?.InnerException != null)
            {
                errorMessage += Environment.NewLine + response.Error.InnerException.Message;
            }
            else
            {
                errorMessage += $" Status Code: {(int)response.StatusCode} - Reason: {response.ReasonPhrase}";
            }
        }

        _logger.LogDebug("Erro ao consultar CNPJ {Cnpj}: {ErrorMessage}", cnpj, errorMessage);
        return errorMessage;
    }

    /// <summary>
    /// Consulta os dados de um CNPJ raiz na API Brarenix.
    /// </summary>
    /// <param name="cnpj">CNPJ raiz a ser consultado</param>
    /// <returns>Dados do CNPJ raiz, ou mensagem de erro</returns>
    public async Task<OneOf<CnpjRaizResponse, string>> ConsultarCnpjRaizAsync(string cnpj)
    {
        // Same flow as the full lookup, differing only in endpoint, result type, log texts and
        // fallback message.
        var response = await _apiEndpoints.ConsultarCnpjRaizAsync(cnpj);

        if (response.IsSuccessStatusCode && response.IsSuccessful)
        {
            _logger.LogDebug("Consulta de CNPJ raiz {Cnpj} realizada com sucesso.", cnpj);
            return response.Content;
        }

        string errorMessage = (response.Error as ApiException)?.Content ?? response.Error?.Message ?? "Erro desconhecido ao consultar CNPJ raiz.";

        if (response.StatusCode == HttpStatusCode.BadRequest && !string.IsNullOrWhiteSpace((response.Error as ApiException)?.Content))
        {
            _logger.LogDebug("Resposta de erro 400 recebida para CNPJ raiz {Cnpj}. Tentando extrair detalhes do erro.", cnpj);
            try
            {
                var errorObj = JsonConvert.DeserializeObject<JObject>((response.Error as ApiException)?.Content);
                var detail = errorObj?["detail"]?.ToString();

                if (!string.IsNullOrWhiteSpace(detail))
                {
                    _logger.LogDebug("Detalhe do erro extraído com sucesso para CNPJ raiz {Cnpj}: {Detail}", cnpj, detail);
                    return detail;
                }
            }
            catch (JsonException jsonEx)
            {
                _logger.LogDebug(jsonEx, "Falha ao desserializar o detalhe do erro para CNPJ raiz {Cnpj}. Usando conteúdo bruto.", cnpj);
            }
        }
        else
        {
            if (response.Error?.InnerException != null)
            {
                errorMessage += Environment.NewLine + response.Error.InnerException.Message;
            }
            else
            {
                errorMessage += $" Status Code: {(int)response.StatusCode} - Reason: {response.ReasonPhrase}";
            }
        }

        _logger.LogDebug("Erro ao consultar CNPJ raiz {Cnpj}: {ErrorMessage}", cnpj, errorMessage);
        return errorMessage;
    }
}
