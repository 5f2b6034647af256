/*
 * Bureau result whose score stays null when missing. The protocol number defaults to empty, but an
 * explicit JSON null replaces that default.
 */
using System.Text.Json.Serialization;
using Newtonsoft.Json;

namespace IXTEREN.Integracoes.Models.ApiGuardian
{
    public class GuardianBureauCollateral
    {
        [JsonPropertyName("score")]
        [JsonProperty("score")]
        public double? Score { get; set; }
        [JsonPropertyName("protocol_number")]
        [JsonProperty("protocol_number")]
        public string ProtocolNumber { get; set; } = string.Empty;
    }
}
