/*
 * Builds the AutocontratacaoRequest body. Its data section holds an event key and time, proposal
 * amounts and a detailed worker record, and it is sent alongside a free-form metadata map. Most
 * types name their JSON fields through paired Newtonsoft and System.Text.Json attributes.
 * SolveraWorkerData and SolveraTrabalhadorTermoAutorizacao instead use DataContract, with
 * snake_case property names that become the JSON keys as they stand.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.Json;
using Newtonsoft.Json;

namespace IXTEREN.Integracoes.Models.ApiSolvera;

public class AutocontratacaoRequest
{
    [JsonProperty("data")]
    [System.Text.Json.Serialization.JsonPropertyName("data")]
    public AutocontratacaoData Data { get; set; } = new AutocontratacaoData();

    /// <summary>
    /// Starts as an empty dictionary, so metadata serializes as {} when nothing is added.
    /// </summary>
    [JsonProperty("metadata")]
    [System.Text.Json.Serialization.JsonPropertyName("metadata")]
    public IDictionary<string, object> Metadata { get; set; } = new Dictionary<string, object>();
}

public class AutocontratacaoData
{
    [JsonProperty("key")]
    [System.Text.Json.Serialization.JsonPropertyName("key")]
    public string? Key { get; set; }
    /// <summary>
    /// A non-nullable DateTimeOffset, so an unset value is sent as DateTimeOffset.MinValue rather
    /// than omitted.
    /// </summary>
    [JsonProperty("event_datetime")]
    [System.Text.Json.Serialization.JsonPropertyName("event_datetime")]
    public DateTimeOffset EventDatetime { get; set; }
    [JsonProperty("proposal_data")]
    [System.Text.Json.Serialization.JsonPropertyName("proposal_data")]
    public SolveraProposalData ProposalData { get; set; } = new SolveraProposalData();
    [JsonProperty("worker_data")]
    [System.Text.Json.Serialization.JsonPropertyName("worker_data")]
    public SolveraWorkerData WorkerData { get; set; } = new SolveraWorkerData();
}

public class SolveraProposalData
{
    [JsonProperty("disbursed_issue_amount")]
    [System.Text.Json.Serialization.JsonPropertyName("disbursed_issue_amount")]
    public double DisbursedIssueAmount { get; set; }
    [JsonProperty("number_of_installments")]
    [System.Text.Json.Serialization.JsonPropertyName("number_of_installments")]
    public int NumberOfInstallments { get; set; }
}

/// <summary>
/// With DataContract, Newtonsoft writes only DataMember properties; none of them sets a Name, so
/// each JSON key equals the property name, e.g. mother_name.
/// </summary>
[DataContract]
public class SolveraWorkerData
{
    /// <summary>
    /// Newtonsoft runs this OnSerializing callback just before writing, so under that serializer
    /// block_type is always sent as "no_block" whatever was assigned; System.Text.Json does not run
    /// it and relies on the property initializer instead.
    /// </summary>
    [OnSerializing]
    protected void SetDefaults(StreamingContext context)
    {
        block_type = "no_block";
    }

    [DataMember]
    public string enumerator { get; set; }

    [DataMember]
    public string translation { get; set; }

    [DataMember]
    public string? description { get; set; }

    [DataMember]
    public string? name { get; set; }

    /// <summary>
    /// Nullable reference members such as alerts have no null-ignore setting and are written as
    /// null when unset.
    /// </summary>
    [DataMember]
    public List<SolveraAlertData>? alerts { get; set; }

    [DataMember]
    public string gender { get; set; }

    /// <summary>
    /// Value-type members like eligible and the margin amounts default to false or 0 and are always
    /// written.
    /// </summary>
    [DataMember]
    public bool eligible { get; set; }

    [DataMember]
    public string? birth_date { get; set; }

    [DataMember]
    public string? blocked_at { get; set; }

    [DataMember]
    public SolveraCodeData? occupation { get; set; }

    [DataMember]
    public string mother_name { get; set; }

    [DataMember]
    public SolveraCodeData? nationality { get; set; }

    [DataMember]
    public string? employer_name { get; set; }

    [DataMember]
    public string? admission_date { get; set; }

    [DataMember]
    public string? document_number { get; set; }

    [DataMember]
    public string? termination_date { get; set; }

    [DataMember]
    public SolveraCodeData? economic_activity { get; set; }

    [DataMember]
    public SolveraTrabalhadorTermoAutorizacao? authorization_term { get; set; }

    [DataMember]
    public double base_margin_amount { get; set; }

    /// <summary>
    /// IsRequired = false matches the DataMember default, so Newtonsoft accepts this key being
    /// missing when reading.
    /// </summary>
    [DataMember(IsRequired = false)]
    public double employer_share_capital { get; set; }

    [DataMember]
    public string? registration_number { get; set; }

    [DataMember]
    public string political_exposition { get; set; }

    [DataMember]
    public int worker_category_code { get; set; }

    [DataMember]
    public double available_margin_amount { get; set; }

    [DataMember]
    public int? termination_reason_code { get; set; }

    [DataMember]
    public string? employer_document_number { get; set; }

    [DataMember]
    public string? employer_activity_start_date { get; set; }

    [DataMember]
    public double total_due_amount { get; set; }

    [DataMember]
    public string block_type { get; set; } = "no_block";
}

/// <summary>
/// Shared code-plus-description pair used for occupation, nationality and economic_activity.
/// </summary>
public class SolveraCodeData
{
    [JsonProperty("code")]
    [System.Text.Json.Serialization.JsonPropertyName("code")]
    public string Code { get; set; }
    [JsonProperty("description")]
    [System.Text.Json.Serialization.JsonPropertyName("description")]
    public string? Description { get; set; }
}

public class SolveraAlertData
{
    [JsonProperty("alert_type")]
    [System.Text.Json.Serialization.JsonPropertyName("alert_type")]
    public string? alert_type { get; set; }
}

/// <summary>
/// Uses the same DataContract naming as SolveraWorkerData, so its four keys are written exactly as
/// the property names.
/// </summary>
[DataContract]
public class SolveraTrabalhadorTermoAutorizacao
{
    [DataMember]
    public string? status { get; set; }

    [DataMember]
    public string? signed_at { get; set; }

    [DataMember]
    public string? expiration_date { get; set; }

    [DataMember]
    public string? authorization_term_key { get; set; }
}
