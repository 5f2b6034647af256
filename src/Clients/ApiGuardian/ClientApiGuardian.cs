/*
 * Runs a Guardian ruleset in two HTTP steps through the Refit endpoints. ExecutarRulesetAsync
 * first calls ObterTokenAsync to request a client-credentials token, then sends the payload with
 * the resulting authorization value. No token is cached, so every run requests a new one. Both
 * steps report failure as a string in the OneOf result instead of throwing; only a null payload
 * throws.
 */
using Microsoft.Extensions.Options;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json.Serialization;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using OneOf;
using Refit;
using IXTEREN.Integracoes.Models.ApiGuardian;
using System.Net;

namespace IXTEREN.Integracoes.Clients.ApiGuardian;


public sealed class TokenResponse
{
    [JsonPropertyName("access_token")]
    public string AccessToken { get; set; } = string.Empty;

    [JsonPropertyName("refresh_token")]
    public string RefreshToken { get; set; } = string.Empty;

    [JsonPropertyName("token_type")]
    public string TokenType { get; set; } = string.Empty;

    [JsonPropertyName("expires_in")]
    public int ExpiresIn { get; set; }
}

/// <summary>
/// Request body for the token call; GrantType defaults to client_credentials unless a caller
/// overrides it.
/// </summary>
public sealed class TokenRequest
{
    [JsonPropertyName("grant_type")]
    public string GrantType { get; set; } = "client_credentials";

    [JsonPropertyName("scope")]
    public string? Scope { get; set; }
}
public class ClientApiGuardian : IClientApiGuardian
{
    private readonly IEndpointsApiGuardian _apiEndpoints;
    private readonly ClientFactory.Options _options;
    private readonly ILogger<ClientApiGuardian> _logger;
    public ClientApiGuardian(
        IEndpointsApiGuardian apiEndpoints,
        ClientFactory.Options options,
        ILogger<ClientApiGuardian> logger)
    {
        _apiEndpoints = apiEndpoints ?? throw new ArgumentNullException(nameof(apiEndpoints));
        _options = options ?? throw new ArgumentNullException(nameof(options));
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public async Task<OneOf<RunResponse, string>> ExecutarRulesetAsync(
        string? rulesetId,
        GuardianPayload payload)
    {
        if (payload == null)
            throw new ArgumentNullException(nameof(payload));

        // A token failure is recognized by a non-blank message; on success ObterTokenAsync returns
        // string.Empty there, so the ruleset call is skipped only on failure.
        var (authorization, authorizationError) = await ObterTokenAsync().ConfigureAwait(false);
        if (!string.IsNullOrWhiteSpace(authorizationError))
            return authorizationError;

        var response = await _apiEndpoints
            .ExecutarRulesetAsync(authorization!, rulesetId, payload)
            .ConfigureAwait(false);

        if (response.IsSuccessStatusCode && response.IsSuccessful)
        {
            _logger.LogDebug("Execucao do ruleset {RulesetId} realizada com sucesso.", rulesetId);
            return response.Content!;
        }

        // The message comes from the first of these that exists: the raw response body of an
        // ApiException, then the error's Message, then a fixed text when there is no error at all.
        var errorMessage = (response.Error as ApiException)?.Content ?? response.Error?.Message ?? "Erro desconhecido ao executar ruleset.";
        // An inner exception message is appended on a new line. Otherwise the status is appended;
        // for example, a 400 with reason Bad Request adds " Status Code: 400 - Reason: Bad
        // Request".
        if (response.Error?.InnerException is not null)
        {
            errorMessage += Environment.NewLine + response.Error.InnerException.Message;
        }
        else
        {
            errorMessage += $" Status Code: {(int)response.StatusCode} - Reason: {response.ReasonPhrase}";
        }

        _logger.LogDebug("Erro ao executar ruleset {RulesetId}: {ErrorMessage}", rulesetId, errorMessage);
        return errorMessage;
    }

    private async Task<(string Authorization, string? ErrorMessage)> ObterTokenAsync()
    {
        // The credentials are the UTF-8 bytes of "ClientId:ClientSecret" in Base64; they are built
        // even when the header is later left out.
        string basicCredentials = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{_options.ClientId}:{_options.ClientSecret}"));
        var tokenRequest = new TokenRequest
        {
            Scope = string.IsNullOrWhiteSpace(_options.Scope) ? null : _options.Scope
        };

        // Sem ClientId e ClientSecret o header fica de fora e vale o Authorization do HttpClient do chamador.
        string? basicAuthorization = string.IsNullOrEmpty(_options.ClientId) && string.IsNullOrEmpty(_options.ClientSecret) ? null : $"Basic {basicCredentials}";
        ApiResponse<TokenResponse> tokenResponse = await _apiEndpoints.GetTokenAsync(tokenRequest, basicAuthorization);
        // A missing body also counts as failure, which is why Content can be used without a null
        // check below.
        if (!tokenResponse.IsSuccessStatusCode || !tokenResponse.IsSuccessful || tokenResponse.Content is null)
        {
            var errorMessage = (tokenResponse.Error as ApiException)?.Content ?? tokenResponse.Error?.Message ?? "Falha ao autenticar no Guardian.";
            return (string.Empty, $"Falha ao obter token Guardian: {errorMessage}");
        }

        // The authorization value is the token type and the access token joined by a space; for
        // example, token_type "Bearer" and access_token "abc" give "Bearer abc".
        return ($"{tokenResponse.Content.TokenType} {tokenResponse.Content.AccessToken}", string.Empty);
    }
}
