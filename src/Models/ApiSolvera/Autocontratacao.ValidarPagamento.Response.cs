/*
 * Maps the payment-validation reply: a data section with the key, a validado flag and a
 * description, plus a status and the shared decision metadata type.
 */
using Newtonsoft.Json;

namespace IXTEREN.Integracoes.Models.ApiSolvera;

/// <summary>
/// Data and Metadata are not initialized here, so both stay null when the reply omits them.
/// </summary>
public class ValidacaoPagamentoResponse
{
    [JsonProperty("data")]
    [System.Text.Json.Serialization.JsonPropertyName("data")]
    public ValidacaoPagamentoDataResponse Data { get; set; }
    [JsonProperty("status")]
    [System.Text.Json.Serialization.JsonPropertyName("status")]
    public string Status { get; set; }
    [JsonProperty("metadata")]
    [System.Text.Json.Serialization.JsonPropertyName("metadata")]
    public AutocontratacaoMetadataResponse Metadata { get; set; }
}

public class ValidacaoPagamentoDataResponse
{
    [JsonProperty("key")]
    [System.Text.Json.Serialization.JsonPropertyName("key")]
    public string Key { get; set; }
    /// <summary>
    /// Non-nullable, so a reply lacking validado reads as false, the same as an explicit false.
    /// </summary>
    [JsonProperty("validado")]
    [System.Text.Json.Serialization.JsonPropertyName("validado")]
    public bool Validado { get; set; }
    [JsonProperty("descricao_validacao")]
    [System.Text.Json.Serialization.JsonPropertyName("descricao_validacao")]
    public string DescricaoValidacao { get; set; }
}
