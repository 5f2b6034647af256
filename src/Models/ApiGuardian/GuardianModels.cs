/*
 * Defines the JSON body for a request built from one borrower, one contract and a list of
 * collaterals. Every property carries both a Newtonsoft JsonProperty and a System.Text.Json
 * JsonPropertyName with the same snake_case name, so the wire shape is the same whichever
 * serializer writes it. Nested objects and the list start non-null, so a freshly constructed
 * payload serializes to a complete skeleton rather than to nulls.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXTEREN.Integracoes.Models.ApiGuardian;

/// <summary>
/// Root object; borrower and contract are created empty, so callers fill in fields instead of
/// assigning new instances.
/// </summary>
public class GuardianPayload
{
    [JsonProperty("borrower")]
    [System.Text.Json.Serialization.JsonPropertyName("borrower")]
    public GuardianBorrower Borrower { get; set; } = new();
    [JsonProperty("contract")]
    [System.Text.Json.Serialization.JsonPropertyName("contract")]
    public GuardianContract Contract { get; set; } = new();
    /// <summary>
    /// Starts as an empty list, which serializes as [] rather than null when no collateral is
    /// added.
    /// </summary>
    [JsonProperty("collaterals")]
    [System.Text.Json.Serialization.JsonPropertyName("collaterals")]
    public List<GuardianCollateral> Collaterals { get; set; } = new();
}

/// <summary>
/// String fields default to empty, so an unset field is sent as "" and not as null.
/// </summary>
public class GuardianBorrower
{
    [JsonProperty("document_number")]
    [System.Text.Json.Serialization.JsonPropertyName("document_number")]
    public string DocumentNumber { get; set; } = string.Empty;
    [JsonProperty("name")]
    [System.Text.Json.Serialization.JsonPropertyName("name")]
    public string Name { get; set; } = string.Empty;
    /// <summary>
    /// Held as a plain string; no date format is applied or checked here, so the caller's text is
    /// sent unchanged.
    /// </summary>
    [JsonProperty("birthdate")]
    [System.Text.Json.Serialization.JsonPropertyName("birthdate")]
    public string Birthdate { get; set; } = string.Empty;
}

/// <summary>
/// All four values are nullable and have no null-ignore setting, so with default serializer options
/// an unset one is written as an explicit null.
/// </summary>
public class GuardianContract
{
    [JsonProperty("origination_rate")]
    [System.Text.Json.Serialization.JsonPropertyName("origination_rate")]
    public decimal? OriginationRate { get; set; }
    [JsonProperty("installments_count")]
    [System.Text.Json.Serialization.JsonPropertyName("installments_count")]
    public int? InstallmentsCount { get; set; }
    [JsonProperty("disbursement_value")]
    [System.Text.Json.Serialization.JsonPropertyName("disbursement_value")]
    public decimal? DisbursementValue { get; set; }
    [JsonProperty("installment_value")]
    [System.Text.Json.Serialization.JsonPropertyName("installment_value")]
    public decimal? InstallmentValue { get; set; }
}

/// <summary>
/// collateral_type is always written, while each of the five optional sections is dropped from the
/// output when null under both serializers; an entry that sets only Employee serializes as
/// collateral_type plus employee.
/// </summary>
public class GuardianCollateral
{
    [JsonProperty("collateral_type")]
    [System.Text.Json.Serialization.JsonPropertyName("collateral_type")]
    public string CollateralType { get; set; } = string.Empty;
    [JsonProperty("risk_policy", NullValueHandling = NullValueHandling.Ignore)]
    [System.Text.Json.Serialization.JsonPropertyName("risk_policy")]
    [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull)]
    public GuardianRiskPolicyCollateral? RiskPolicy { get; set; }
    [JsonProperty("employee", NullValueHandling = NullValueHandling.Ignore)]
    [System.Text.Json.Serialization.JsonPropertyName("employee")]
    [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull)]
    public GuardianEmployeeCollateral? Employee { get; set; }
    [JsonProperty("employer", NullValueHandling = NullValueHandling.Ignore)]
    [System.Text.Json.Serialization.JsonPropertyName("employer")]
    [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull)]
    public GuardianEmployerCollateral? Employer { get; set; }
    [JsonProperty("scr_op_employee", NullValueHandling = NullValueHandling.Ignore)]
    [System.Text.Json.Serialization.JsonPropertyName("scr_op_employee")]
    [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull)]
    public GuardianScrEmployeeCollateral? ScrOpEmployee { get; set; }
    [JsonProperty("bureau", NullValueHandling = NullValueHandling.Ignore)]
    [System.Text.Json.Serialization.JsonPropertyName("bureau")]
    [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull)]
    public GuardianBureauCollateral? Bureau { get; set; }
}

public class GuardianRiskPolicyCollateral
{
    /// <summary>
    /// Defaults to "lowest", so a risk_policy section created without setting Tier still sends that
    /// value.
    /// </summary>
    [JsonProperty("tier")]
    [System.Text.Json.Serialization.JsonPropertyName("tier")]
    public string Tier { get; set; } = "lowest";
}
