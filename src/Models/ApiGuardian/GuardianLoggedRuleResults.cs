/*
 * Models one run of rule checks and its per-rule results, as read from JSON by either library. A
 * RunResponse owns a list of RuleResultResponse entries. Whether the run passed and when it
 * finished may be null. Each result carries free-form evidence and a list of missing items as
 * untyped dictionaries.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace IXTEREN.Integracoes.Models.ApiGuardian
{
    public class RunResponse
    {
        /// <summary>
        /// The null-forgiving default only silences the compiler, so an absent id still leaves null
        /// here.
        /// </summary>
        [JsonProperty("id")]
        [JsonPropertyName("id")]
        public string Id { get; set; } = default!;

        /// <summary>
        /// Non-nullable DateTime, so an absent key yields DateTime.MinValue rather than an error.
        /// System.Text.Json expects ISO 8601 text.
        /// </summary>
        [JsonProperty("created_at")]
        [JsonPropertyName("created_at")]
        public DateTime CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        [JsonPropertyName("updated_at")]
        public DateTime UpdatedAt { get; set; }

        [JsonProperty("is_active")]
        [JsonPropertyName("is_active")]
        public bool IsActive { get; set; }

        /// <summary>
        /// Nullable, so null covers a run that did not report a verdict. It differs from false.
        /// </summary>
        [JsonProperty("passed")]
        [JsonPropertyName("passed")]
        public bool? Passed { get; set; }

        [JsonProperty("started_at")]
        [JsonPropertyName("started_at")]
        public DateTime StartedAt { get; set; }

        /// <summary>
        /// Null while the run has no finish time, unlike StartedAt, which defaults to
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty("finished_at")]
        [JsonPropertyName("finished_at")]
        public DateTime? FinishedAt { get; set; }

        [JsonProperty("results")]
        [JsonPropertyName("results")]
        public IReadOnlyList<RuleResultResponse>? Results { get; set; }
    }
    public class RuleResultResponse
    {
        [JsonProperty("id")]
        [JsonPropertyName("id")]
        public string Id { get; set; } = default!;

        [JsonProperty("created_at")]
        [JsonPropertyName("created_at")]
        public DateTime CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        [JsonPropertyName("updated_at")]
        public DateTime UpdatedAt { get; set; }

        [JsonProperty("is_active")]
        [JsonPropertyName("is_active")]
        public bool IsActive { get; set; }

        [JsonProperty("outcome")]
        [JsonPropertyName("outcome")]
        public string Outcome { get; set; } = default!;

        [JsonProperty("severity")]
        [JsonPropertyName("severity")]
        public string? Severity { get; set; }

        [JsonProperty("message")]
        [JsonPropertyName("message")]
        public string? Message { get; set; }

        /// <summary>
        /// Values are untyped. System.Text.Json fills them with JsonElement, while Newtonsoft gives
        /// primitives or JObject/JArray, so readers must handle whichever serializer was used.
        /// </summary>
        [JsonProperty("evidence")]
        [JsonPropertyName("evidence")]
        public IDictionary<string, object?>? Evidence { get; set; }

        [JsonProperty("missing")]
        [JsonPropertyName("missing")]
        public IReadOnlyList<IDictionary<string, object?>>? Missing { get; set; }

        /// <summary>
        /// A long, so an absent key reads as 0.
        /// </summary>
        [JsonProperty("duration_ns")]
        [JsonPropertyName("duration_ns")]
        public long DurationNs { get; set; }

        [JsonProperty("rule")]
        [JsonPropertyName("rule")]
        public string Rule { get; set; } = default!;
    }
}
