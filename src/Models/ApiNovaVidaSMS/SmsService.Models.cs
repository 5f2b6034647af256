/*
 * Defines the request and response bodies for sending a single SMS and for obtaining a token, each
 * property named for both Newtonsoft and System.Text.Json.
 */
using Newtonsoft.Json;

namespace IXTEREN.Integracoes.Models.ApiNovaVidaSMS;

public class EnvioSmsUnitarioRequest
{
    [JsonProperty("telefone")]
    [System.Text.Json.Serialization.JsonPropertyName("telefone")]
    public string Telefone { get; set; }

    [JsonProperty("mensagem")]
    [System.Text.Json.Serialization.JsonPropertyName("mensagem")]
    public string Mensagem { get; set; }

    /// <summary>
    /// A plain int, so it is sent as 0 when not set.
    /// </summary>
    [JsonProperty("idCategoria")]
    [System.Text.Json.Serialization.JsonPropertyName("idCategoria")]
    public int IdCategoria { get; set; }
}

public class EnvioSmsUnitarioResponse
{
    [JsonProperty("status")]
    [System.Text.Json.Serialization.JsonPropertyName("status")]
    public string Status { get; set; }

    [JsonProperty("codigo")]
    [System.Text.Json.Serialization.JsonPropertyName("codigo")]
    public string Codigo { get; set; }

    [JsonProperty("mensagem")]
    [System.Text.Json.Serialization.JsonPropertyName("mensagem")]
    public string Mensagem { get; set; }
}

public class GerarTokenRequest
{
    [JsonProperty("usuario")]
    [System.Text.Json.Serialization.JsonPropertyName("usuario")]
    public string Usuario { get; set; }

    [JsonProperty("senha")]
    [System.Text.Json.Serialization.JsonPropertyName("senha")]
    public string Senha { get; set; }

    [JsonProperty("cliente")]
    [System.Text.Json.Serialization.JsonPropertyName("cliente")]
    public string Cliente { get; set; }
}

/// <summary>
/// Accepts a token under either of two JSON names, and EffectiveToken saves callers from choosing
/// between them.
/// </summary>
public class TokenResponse
{
    [JsonProperty("token")]
    [System.Text.Json.Serialization.JsonPropertyName("token")]
    public string? Token { get; set; }

    [JsonProperty("access_token")]
    [System.Text.Json.Serialization.JsonPropertyName("access_token")]
    public string? AccessToken { get; set; }

    /// <summary>
    /// Not nullable, so a response without expires_in reads as 0.
    /// </summary>
    [JsonProperty("expires_in")]
    [System.Text.Json.Serialization.JsonPropertyName("expires_in")]
    public int ExpiresIn { get; set; }

    /// <summary>
    /// Prefers token and falls back to access_token: with only access_token present it returns that
    /// value, with both present it returns token, and with neither it is null.
    /// </summary>
    public string? EffectiveToken => Token ?? AccessToken;
}
