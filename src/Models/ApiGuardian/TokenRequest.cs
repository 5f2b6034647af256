/*
 * Token request body with a default grant type, mapped by Newtonsoft only.
 */
using Newtonsoft.Json;

namespace IXTEREN.Integracoes.Models.ApiGuardian;

public sealed class TokenRequest
{
    [JsonProperty("grant_type")]
    public string GrantType { get; set; } = "client_credentials";
}
