/*
 * Defines the payment-validation request: a key, a decision id and a ccb_base64 string, plus a
 * metadata map that starts empty.
 */
using Newtonsoft.Json;

namespace IXTEREN.Integracoes.Models.ApiSolvera;

public class ValidacaoPagamentoRequest
{
    [JsonProperty("data")]
    [System.Text.Json.Serialization.JsonPropertyName("data")]
    public ValidacaoPagamentoData Data { get; set; } = new ValidacaoPagamentoData();

    /// <summary>
    /// Starts empty, so metadata serializes as {} unless entries are added.
    /// </summary>
    [JsonProperty("metadata")]
    [System.Text.Json.Serialization.JsonPropertyName("metadata")]
    public System.Collections.Generic.IDictionary<string, object> Metadata { get; set; } = new System.Collections.Generic.Dictionary<string, object>();
}

public class ValidacaoPagamentoData
{
    [JsonProperty("key")]
    [System.Text.Json.Serialization.JsonPropertyName("key")]
    public string Key { get; set; }
    [JsonProperty("decision_id")]
    [System.Text.Json.Serialization.JsonPropertyName("decision_id")]
    public string DecisionId { get; set; }
    /// <summary>
    /// Sent as given; no base64 encoding or checking happens in this type.
    /// </summary>
    [JsonProperty("ccb_base64")]
    [System.Text.Json.Serialization.JsonPropertyName("ccb_base64")]
    public string CcbBase64 { get; set; }
}
