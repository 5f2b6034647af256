/*
 * Defines the body for sending a WhatsApp message and the status, code and message returned, with
 * matching names for Newtonsoft and System.Text.Json.
 */
using Newtonsoft.Json;

namespace IXTEREN.Integracoes.Models.ApiNovaVidaWhatsapp;

public class WhatsappSendRequest
{
    /// <summary>
    /// The C# name differs from the wire name: Telefone is written as numero.
    /// </summary>
    [JsonProperty("numero")]
    [System.Text.Json.Serialization.JsonPropertyName("numero")]
    public string Telefone { get; set; }

    [JsonProperty("mensagem")]
    [System.Text.Json.Serialization.JsonPropertyName("mensagem")]
    public string Mensagem { get; set; }

    [JsonProperty("idCustom")]
    [System.Text.Json.Serialization.JsonPropertyName("idCustom")]
    public string IdCustom { get; set; }

    /// <summary>
    /// Base64 and Originalname have no null-ignore setting, so they are written as null when left
    /// unset.
    /// </summary>
    [JsonProperty("base64")]
    [System.Text.Json.Serialization.JsonPropertyName("base64")]
    public string Base64 { get; set; }

    [JsonProperty("originalname")]
    [System.Text.Json.Serialization.JsonPropertyName("originalname")]
    public string Originalname { get; set; }

    /// <summary>
    /// Mimetype and Centrocusto are left out of the JSON entirely when null, under either
    /// serializer.
    /// </summary>
    [JsonProperty("mimetype", NullValueHandling = NullValueHandling.Ignore)]
    [System.Text.Json.Serialization.JsonPropertyName("mimetype")]
    [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull)]
    public string Mimetype { get; set; }

    [JsonProperty("centrocusto", NullValueHandling = NullValueHandling.Ignore)]
    [System.Text.Json.Serialization.JsonPropertyName("centrocusto")]
    [System.Text.Json.Serialization.JsonIgnore(Condition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull)]
    public string Centrocusto { get; set; }
}

/// <summary>
/// Has the same three fields and JSON names as EnvioSmsUnitarioResponse.
/// </summary>
public class WhatsappSendResponse
{
    [JsonProperty("status")]
    [System.Text.Json.Serialization.JsonPropertyName("status")]
    public string Status { get; set; }

    [JsonProperty("codigo")]
    [System.Text.Json.Serialization.JsonPropertyName("codigo")]
    public string Codigo { get; set; }

    [JsonProperty("mensagem")]
    [System.Text.Json.Serialization.JsonPropertyName("mensagem")]
    public string Mensagem { get; set; }
}
