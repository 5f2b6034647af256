/*
 * Holds one company registry record read from JSON. Each snake_case key maps to a property, so
 * Newtonsoft.Json and System.Text.Json deserialize it to the same result. The class has no
 * behaviour: values are kept as sent, and dates, codes, postal code and phone parts stay as text
 * rather than being parsed. Nearly every property is nullable, so a key missing from the payload
 * leaves null. The one numeric field is the exception.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Text.Json.Serialization;

namespace IXTEREN.Integracoes.Models.ApiBrarenix
{
    public class CnpjCompletoResponse
    {
        /// <summary>
        /// Each property carries both attributes with the same name, and editing only one makes the
        /// two serializers read different keys. An attribute that exists in both imported
        /// namespaces, such as JsonIgnore or JsonConverter, will not compile unless it is
        /// qualified.
        /// </summary>
        [JsonProperty("cnpj_completo")]
        [JsonPropertyName("cnpj_completo")]
        public string? CnpjCompleto { get; set; }
        [JsonProperty("cnpj_basico")]
        [JsonPropertyName("cnpj_basico")]
        public string? CnpjBasico { get; set; }
        [JsonProperty("cnpj_ordem")]
        [JsonPropertyName("cnpj_ordem")]
        public string? CnpjOrdem { get; set; }
        [JsonProperty("cnpj_dv")]
        [JsonPropertyName("cnpj_dv")]
        public string? CnpjDv { get; set; }
        [JsonProperty("identificador_matriz_filial")]
        [JsonPropertyName("identificador_matriz_filial")]
        public string? IdentificadorMatrizFilial { get; set; }
        [JsonProperty("nome_fantasia")]
        [JsonPropertyName("nome_fantasia")]
        public string? NomeFantasia { get; set; }
        [JsonProperty("situacao_cadastral")]
        [JsonPropertyName("situacao_cadastral")]
        public string? SituacaoCadastral { get; set; }
        /// <summary>
        /// Dates stay strings, so no format is enforced here, and callers needing a DateTime must
        /// parse them and handle empty or malformed text.
        /// </summary>
        [JsonProperty("data_situacao_cadastral")]
        [JsonPropertyName("data_situacao_cadastral")]
        public string? DataSituacaoCadastral { get; set; }
        [JsonProperty("motivo_situacao_cadastral")]
        [JsonPropertyName("motivo_situacao_cadastral")]
        public string? MotivoSituacaoCadastral { get; set; }
        [JsonProperty("data_inicio_atividade")]
        [JsonPropertyName("data_inicio_atividade")]
        public string? DataInicioAtividade { get; set; }
        [JsonProperty("cnae_fiscal_principal")]
        [JsonPropertyName("cnae_fiscal_principal")]
        public string? CnaeFiscalPrincipal { get; set; }
        /// <summary>
        /// Filled from a JSON array; it is null when the key is absent and an empty list when the
        /// array is empty.
        /// </summary>
        [JsonProperty("cnae_fiscal_secundaria")]
        [JsonPropertyName("cnae_fiscal_secundaria")]
        public IReadOnlyList<string>? CnaeFiscalSecundaria { get; set; }
        [JsonProperty("tipo_logradouro")]
        [JsonPropertyName("tipo_logradouro")]
        public string? TipoLogradouro { get; set; }
        [JsonProperty("logradouro")]
        [JsonPropertyName("logradouro")]
        public string? Logradouro { get; set; }
        [JsonProperty("numero")]
        [JsonPropertyName("numero")]
        public string? Numero { get; set; }
        [JsonProperty("complemento")]
        [JsonPropertyName("complemento")]
        public string? Complemento { get; set; }
        [JsonProperty("bairro")]
        [JsonPropertyName("bairro")]
        public string? Bairro { get; set; }
        [JsonProperty("cep")]
        [JsonPropertyName("cep")]
        public string? Cep { get; set; }
        [JsonProperty("uf")]
        [JsonPropertyName("uf")]
        public string? Uf { get; set; }
        [JsonProperty("municipio")]
        [JsonPropertyName("municipio")]
        public string? Municipio { get; set; }
        [JsonProperty("ddd_1")]
        [JsonPropertyName("ddd_1")]
        public string? Ddd1 { get; set; }
        [JsonProperty("telefone_1")]
        [JsonPropertyName("telefone_1")]
        public string? Telefone1 { get; set; }
        [JsonProperty("correio_eletronico")]
        [JsonPropertyName("correio_eletronico")]
        public string? CorreioEletronico { get; set; }
        [JsonProperty("razao_social")]
        [JsonPropertyName("razao_social")]
        public string? RazaoSocial { get; set; }
        [JsonProperty("natureza_juridica")]
        [JsonPropertyName("natureza_juridica")]
        public string? NaturezaJuridica { get; set; }
        [JsonProperty("qualificacao_responsavel")]
        [JsonPropertyName("qualificacao_responsavel")]
        public string? QualificacaoResponsavel { get; set; }
        /// <summary>
        /// Not nullable. An absent key leaves 0, which looks the same as a real zero. An explicit
        /// JSON null makes either serializer throw instead of defaulting.
        /// </summary>
        [JsonProperty("capital_social")]
        [JsonPropertyName("capital_social")]
        public double CapitalSocial { get; set; }
        [JsonProperty("porte_empresa")]
        [JsonPropertyName("porte_empresa")]
        public string? PorteEmpresa { get; set; }
    }
}
