/*
 * Token reply mapped by Newtonsoft names only. Strings default to empty, and expires_in is 0 when
 * absent.
 */
using Newtonsoft.Json;

namespace IXTEREN.Integracoes.Models.ApiGuardian;

public sealed class TokenResponse
{
    [JsonProperty("access_token")]
    public string AccessToken { get; set; } = string.Empty;

    [JsonProperty("expires_in")]
    public int ExpiresIn { get; set; }

    [JsonProperty("token_type")]
    public string TokenType { get; set; } = string.Empty;

    [JsonProperty("refresh_token")]
    public string RefreshToken { get; set; } = string.Empty;
}
