/*
 * Maps the response envelope. The data part carries the approval outcome and the ranges of
 * installment value, term and released amount. It comes with a status string and with metadata
 * describing the decision. Several Portuguese wire names map to English property names, so match
 * payloads by JSON name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IXTEREN.Integracoes.Models.ApiSolvera;

/// <summary>
/// Every envelope part is nullable, so a body missing data or metadata still deserializes.
/// </summary>
public class AutocontratacaoEnvelopeResponse
{
    [JsonProperty("data")]
    [System.Text.Json.Serialization.JsonPropertyName("data")]
    public AutocontratacaoResponse? Data { get; set; }
    [JsonProperty("status")]
    [System.Text.Json.Serialization.JsonPropertyName("status")]
    public string? Status { get; set; }
    [JsonProperty("metadata")]
    [System.Text.Json.Serialization.JsonPropertyName("metadata")]
    public AutocontratacaoMetadataResponse? Metadata { get; set; }
}

public class AutocontratacaoResponse
{
    [JsonProperty("key")]
    [System.Text.Json.Serialization.JsonPropertyName("key")]
    public string? Key { get; set; }
    /// <summary>
    /// Non-nullable bool: an absent aprovado reads as false, the same as an explicit false.
    /// </summary>
    [JsonProperty("aprovado")]
    [System.Text.Json.Serialization.JsonPropertyName("aprovado")]
    public bool Approved { get; set; }
    [JsonProperty("cnpj_comprador")]
    [System.Text.Json.Serialization.JsonPropertyName("cnpj_comprador")]
    public string? PurchaserDocumentNumber { get; set; }
    /// <summary>
    /// Numeric fields here are not nullable, so any missing key reads as 0 and cannot be told apart
    /// from a zero that was sent.
    /// </summary>
    [JsonProperty("dias_para_expiracao")]
    [System.Text.Json.Serialization.JsonPropertyName("dias_para_expiracao")]
    public int DaysToExpiration { get; set; }
    /// <summary>
    /// Each Min/Max pair is read as given; nothing here checks that the min is at most the max.
    /// </summary>
    [JsonProperty("parcela_min")]
    [System.Text.Json.Serialization.JsonPropertyName("parcela_min")]
    public double ValorParcelaMin { get; set; }
    [JsonProperty("parcela_max")]
    [System.Text.Json.Serialization.JsonPropertyName("parcela_max")]
    public double ValorParcelaMax { get; set; }
    [JsonProperty("prazo_min")]
    [System.Text.Json.Serialization.JsonPropertyName("prazo_min")]
    public int PrazoMin { get; set; }
    [JsonProperty("prazo_max")]
    [System.Text.Json.Serialization.JsonPropertyName("prazo_max")]
    public int PrazoMax { get; set; }
    [JsonProperty("valor_liberado_min")]
    [System.Text.Json.Serialization.JsonPropertyName("valor_liberado_min")]
    public double ValorLiberadoMin { get; set; }
    [JsonProperty("valor_liberado_max")]
    [System.Text.Json.Serialization.JsonPropertyName("valor_liberado_max")]
    public double ValorLiberadoMax { get; set; }
    /// <summary>
    /// Keys stay strings as received; nothing here parses them into numbers.
    /// </summary>
    [JsonProperty("agio_por_prazo")]
    [System.Text.Json.Serialization.JsonPropertyName("agio_por_prazo")]
    public Dictionary<string, double>? AgioPorPrazo { get; set; }
}

/// <summary>
/// Also used as the metadata of ValidacaoPagamentoResponse.
/// </summary>
public class AutocontratacaoMetadataResponse
{
    [JsonProperty("environment")]
    [System.Text.Json.Serialization.JsonPropertyName("environment")]
    public string? Environment { get; set; }
    [JsonProperty("version")]
    [System.Text.Json.Serialization.JsonPropertyName("version")]
    public string? Version { get; set; }
    [JsonProperty("timestamp")]
    [System.Text.Json.Serialization.JsonPropertyName("timestamp")]
    public System.DateTimeOffset? Timestamp { get; set; }
    /// <summary>
    /// Carries the same JSON name, decision_id, as the field sent in ValidacaoPagamentoData.
    /// </summary>
    [JsonProperty("decision_id")]
    [System.Text.Json.Serialization.JsonPropertyName("decision_id")]
    public string? DecisionId { get; set; }
    [JsonProperty("decision_url")]
    [System.Text.Json.Serialization.JsonPropertyName("decision_url")]
    public string? DecisionUrl { get; set; }
    [JsonProperty("flow_slug")]
    [System.Text.Json.Serialization.JsonPropertyName("flow_slug")]
    public string? FlowSlug { get; set; }
}
