/*
 * Credit-data results for an employee and an employer. The employer side maps only a protocol
 * number. Both use the dual attribute pairs.
 */
using System.Text.Json.Serialization;
using Newtonsoft.Json;

namespace IXTEREN.Integracoes.Models.ApiGuardian
{
    public class GuardianScrEmployeeCollateral
    {
        /// <summary>
        /// Non-nullable doubles: absence reads as 0, and a JSON null throws.
        /// </summary>
        [JsonPropertyName("short_term_commitment")]
        [JsonProperty("short_term_commitment")]
        public double ShortTermCommitment { get; set; }
        [JsonPropertyName("overdue_portfolio")]
        [JsonProperty("overdue_portfolio")]
        public double OverduePortfolio { get; set; }
        [JsonPropertyName("protocol_number")]
        [JsonProperty("protocol_number")]
        public string ProtocolNumber { get; set; } = string.Empty;
    }

    public class GuardianScrEmployerCollateral
    {
        [JsonPropertyName("protocol_number")]
        [JsonProperty("protocol_number")]
        public string ProtocolNumber { get; set; } = string.Empty;
    }
}
