/*
 * Employer data plus a nested activity code, mapped for both JSON libraries. Nullable properties
 * separate "not sent" from a real value, but the bool flags do not. A missing flag and false both
 * end up false. Dates stay unparsed strings.
 */
using System.Text.Json.Serialization;
using Newtonsoft.Json;

namespace IXTEREN.Integracoes.Models.ApiGuardian
{
    public class GuardianEmployerCollateral
    {
        [JsonPropertyName("activity_start_date")]
        [JsonProperty("activity_start_date")]
        public string? ActivityStartDate { get; set; }
        [JsonPropertyName("company_revenue")]
        [JsonProperty("company_revenue")]
        public decimal? CompanyRevenue { get; set; }
        /// <summary>
        /// Nullable, so an absent count is null rather than 0. A value beyond int range fails
        /// deserialization.
        /// </summary>
        [JsonPropertyName("amount_of_employees")]
        [JsonProperty("amount_of_employees")]
        public int? AmountOfEmployees { get; set; }
        /// <summary>
        /// This and the following flags are plain bools, so any key left out of the payload reads
        /// as false.
        /// </summary>
        [JsonPropertyName("is_opting_for_mei")]
        [JsonProperty("is_opting_for_mei")]
        public bool IsOptingForMei { get; set; }
        [JsonPropertyName("has_bankruptcy")]
        [JsonProperty("has_bankruptcy")]
        public bool HasBankruptcy { get; set; }
        [JsonPropertyName("has_judicial_recovery")]
        [JsonProperty("has_judicial_recovery")]
        public bool HasJudicialRecovery { get; set; }
        [JsonPropertyName("has_regular_tax_authority_situation")]
        [JsonProperty("has_regular_tax_authority_situation")]
        public bool HasRegularTaxAuthoritySituation { get; set; }
        [JsonPropertyName("has_regular_fgts_situation")]
        [JsonProperty("has_regular_fgts_situation")]
        public bool HasRegularFgtsSituation { get; set; }
        [JsonPropertyName("has_tax_authority_negative_certification")]
        [JsonProperty("has_tax_authority_negative_certification")]
        public bool HasTaxAuthorityNegativeCertification { get; set; }
        [JsonPropertyName("legal_nature")]
        [JsonProperty("legal_nature")]
        public string? LegalNature { get; set; }
        [JsonPropertyName("company_size")]
        [JsonProperty("company_size")]
        public string? CompanySize { get; set; }
        [JsonPropertyName("tax_regime")]
        [JsonProperty("tax_regime")]
        public string? TaxRegime { get; set; }
        /// <summary>
        /// Null when the key is absent or null; callers must check it before reading Code.
        /// </summary>
        [JsonPropertyName("cnae")]
        [JsonProperty("cnae")]
        public GuardianCnae? Cnae { get; set; }
        [JsonPropertyName("protocol_number")]
        [JsonProperty("protocol_number")]
        public string ProtocolNumber { get; set; } = string.Empty;
    }

    /// <summary>
    /// Wraps the nested cnae object, of which only its code key is mapped.
    /// </summary>
    public class GuardianCnae
    {
        [JsonPropertyName("code")]
        [JsonProperty("code")]
        public string? Code { get; set; }
    }
}
