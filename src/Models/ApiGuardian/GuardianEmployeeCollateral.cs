/*
 * Employee data mapped for both JSON libraries through matching attribute pairs, with no logic of
 * its own.
 */
using System.Text.Json.Serialization;
using Newtonsoft.Json;

namespace IXTEREN.Integracoes.Models.ApiGuardian
{
    public class GuardianEmployeeCollateral
    {
        /// <summary>
        /// Nullable decimals, so null means the key was absent or null, which is different from a
        /// margin of zero.
        /// </summary>
        [JsonPropertyName("base_margin")]
        [JsonProperty("base_margin")]
        public decimal? BaseMargin { get; set; }
        [JsonPropertyName("available_margin")]
        [JsonProperty("available_margin")]
        public decimal? AvailableMargin { get; set; }
        /// <summary>
        /// Plain bools default to false, so a missing flag reads exactly like an explicit false.
        /// </summary>
        [JsonPropertyName("is_politically_exposed")]
        [JsonProperty("is_politically_exposed")]
        public bool IsPoliticallyExposed { get; set; }
        [JsonPropertyName("has_regular_tax_authority_situation")]
        [JsonProperty("has_regular_tax_authority_situation")]
        public bool HasRegularTaxAuthoritySituation { get; set; }
        /// <summary>
        /// Kept as raw text and never parsed, so its format is whatever the payload sent.
        /// </summary>
        [JsonPropertyName("admission_date")]
        [JsonProperty("admission_date")]
        public string AdmissionDate { get; set; } = string.Empty;
        [JsonPropertyName("protocol_number")]
        [JsonProperty("protocol_number")]
        public string ProtocolNumber { get; set; } = string.Empty;
    }
}
