/*
 * Models the JSON returned for a root CNPJ lookup: the root number, company name, and counts and
 * lists of establishments and partners. Every property has both a System.Text.Json and a
 * Newtonsoft.Json name attribute with the same snake_case key, so either serializer maps it
 * identically. The nested Estabelecimento and Socio classes model the list items. Nearly all
 * fields are strings, including dates and codes, so deserialization performs no format parsing on
 * them.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace IXTEREN.Integracoes.Models.ApiBrarenix
{
    /// <summary>
    /// Plain settable properties with no validation. Missing JSON keys leave strings and lists null
    /// and the two counts at zero.
    /// </summary>
    public class CnpjRaizResponse
    {
        [JsonPropertyName("cnpj_raiz")]
        [JsonProperty("cnpj_raiz")]
        public string CnpjRaiz { get; set; }

        [JsonPropertyName("razao_social")]
        [JsonProperty("razao_social")]
        public string RazaoSocial { get; set; }

        /// <summary>
        /// Taken from the JSON as sent rather than computed from Estabelecimentos; nothing here
        /// keeps the two in agreement. Because int is not nullable, a JSON null here fails
        /// deserialization under either serializer.
        /// </summary>
        [JsonPropertyName("quantidade_estabelecimentos")]
        [JsonProperty("quantidade_estabelecimentos")]
        public int QuantidadeEstabelecimentos { get; set; }

        /// <summary>
        /// Null rather than empty when the key is absent or null, so callers iterating it need a
        /// null check.
        /// </summary>
        [JsonPropertyName("estabelecimentos")]
        [JsonProperty("estabelecimentos")]
        public List<Estabelecimento> Estabelecimentos { get; set; }

        /// <summary>
        /// Like the establishment count, this is taken as sent and is not checked against the
        /// length of Socios.
        /// </summary>
        [JsonPropertyName("quantidade_socios")]
        [JsonProperty("quantidade_socios")]
        public int QuantidadeSocios { get; set; }

        [JsonPropertyName("socios")]
        [JsonProperty("socios")]
        public List<Socio> Socios { get; set; }

        /// <summary>
        /// Each item of Estabelecimentos carries establishment data such as address and contacts,
        /// alongside company-level fields like razao_social, natureza_juridica and capital_social
        /// that repeat in every item.
        /// </summary>
        public class Estabelecimento
        {
            /// <summary>
            /// The CNPJ arrives split into basico, ordem and dv parts and also whole in
            /// cnpj_completo. Both forms are strings, so leading zeros are kept exactly as
            /// received.
            /// </summary>
            [JsonPropertyName("cnpj_basico")]
            [JsonProperty("cnpj_basico")]
            public string CnpjBasico { get; set; }

            [JsonPropertyName("cnpj_ordem")]
            [JsonProperty("cnpj_ordem")]
            public string CnpjOrdem { get; set; }

            [JsonPropertyName("cnpj_dv")]
            [JsonProperty("cnpj_dv")]
            public string CnpjDv { get; set; }

            [JsonPropertyName("identificador_matriz_filial")]
            [JsonProperty("identificador_matriz_filial")]
            public string IdentificadorMatrizFilial { get; set; }

            [JsonPropertyName("nome_fantasia")]
            [JsonProperty("nome_fantasia")]
            public string NomeFantasia { get; set; }

            [JsonPropertyName("situacao_cadastral")]
            [JsonProperty("situacao_cadastral")]
            public string SituacaoCadastral { get; set; }

            /// <summary>
            /// Dates here and in the other date fields are strings, so their format is whatever the
            /// API sends and is never checked.
            /// </summary>
            [JsonPropertyName("data_situacao_cadastral")]
            [JsonProperty("data_situacao_cadastral")]
            public string DataSituacaoCadastral { get; set; }

            [JsonPropertyName("motivo_situacao_cadastral")]
            [JsonProperty("motivo_situacao_cadastral")]
            public string MotivoSituacaoCadastral { get; set; }

            [JsonPropertyName("nome_cidade_exterior")]
            [JsonProperty("nome_cidade_exterior")]
            public string NomeCidadeExterior { get; set; }

            [JsonPropertyName("pais")]
            [JsonProperty("pais")]
            public string Pais { get; set; }

            [JsonPropertyName("data_inicio_atividade")]
            [JsonProperty("data_inicio_atividade")]
            public string DataInicioAtividade { get; set; }

            /// <summary>
            /// The code is kept as a string, and its text description arrives separately in
            /// cnae_descricao.
            /// </summary>
            [JsonPropertyName("cnae_fiscal_principal")]
            [JsonProperty("cnae_fiscal_principal")]
            public string CnaeFiscalPrincipal { get; set; }

            /// <summary>
            /// A single string rather than a list, so any secondary codes arrive in whatever form
            /// the API puts into one value.
            /// </summary>
            [JsonPropertyName("cnae_fiscal_secundaria")]
            [JsonProperty("cnae_fiscal_secundaria")]
            public string CnaeFiscalSecundaria { get; set; }

            [JsonPropertyName("tipo_logradouro")]
            [JsonProperty("tipo_logradouro")]
            public string TipoLogradouro { get; set; }

            [JsonPropertyName("logradouro")]
            [JsonProperty("logradouro")]
            public string Logradouro { get; set; }

            [JsonPropertyName("numero")]
            [JsonProperty("numero")]
            public string Numero { get; set; }

            [JsonPropertyName("complemento")]
            [JsonProperty("complemento")]
            public string Complemento { get; set; }

            [JsonPropertyName("bairro")]
            [JsonProperty("bairro")]
            public string Bairro { get; set; }

            [JsonPropertyName("cep")]
            [JsonProperty("cep")]
            public string Cep { get; set; }

            [JsonPropertyName("uf")]
            [JsonProperty("uf")]
            public string Uf { get; set; }

            [JsonPropertyName("municipio")]
            [JsonProperty("municipio")]
            public string Municipio { get; set; }

            /// <summary>
            /// Phone data comes as pairs of area code and number, and ddd_2 maps to the lower-case
            /// property ddd2.
            /// </summary>
            [JsonPropertyName("ddd_1")]
            [JsonProperty("ddd_1")]
            public string Ddd1 { get; set; }

            [JsonPropertyName("telefone_1")]
            [JsonProperty("telefone_1")]
            public string Telefone1 { get; set; }

            [JsonPropertyName("ddd_2")]
            [JsonProperty("ddd_2")]
            public string ddd2 { get; set; }

            [JsonPropertyName("telefone_2")]
            [JsonProperty("telefone_2")]
            public string Telefone2 { get; set; }

            [JsonPropertyName("ddd_fax")]
            [JsonProperty("ddd_fax")]
            public string DddFax { get; set; }

            [JsonPropertyName("fax")]
            [JsonProperty("fax")]
            public string Fax { get; set; }

            [JsonPropertyName("correio_eletronico")]
            [JsonProperty("correio_eletronico")]
            public string CorreioEletronico { get; set; }

            [JsonPropertyName("situacao_especial")]
            [JsonProperty("situacao_especial")]
            public string SituacaoEspecial { get; set; }

            [JsonPropertyName("data_situacao_especial")]
            [JsonProperty("data_situacao_especial")]
            public string DataSituacaoEspecial { get; set; }

            [JsonPropertyName("cnpj_completo")]
            [JsonProperty("cnpj_completo")]
            public string CnpjCompleto { get; set; }

            [JsonPropertyName("razao_social")]
            [JsonProperty("razao_social")]
            public string RazaoSocial { get; set; }

            [JsonPropertyName("natureza_juridica")]
            [JsonProperty("natureza_juridica")]
            public string NaturezaJuridica { get; set; }

            [JsonPropertyName("qualificacao_responsavel")]
            [JsonProperty("qualificacao_responsavel")]
            public string QualificacaoResponsavel { get; set; }

            /// <summary>
            /// The only numeric establishment field. A JSON null here fails deserialization under
            /// both serializers because decimal is not nullable, and a missing key leaves 0.
            /// </summary>
            [JsonPropertyName("capital_social")]
            [JsonProperty("capital_social")]
            public decimal CapitalSocial { get; set; }

            [JsonPropertyName("porte_empresa")]
            [JsonProperty("porte_empresa")]
            public string PorteEmpresa { get; set; }

            [JsonPropertyName("ente_federativo_responsavel")]
            [JsonProperty("ente_federativo_responsavel")]
            public string EnteFederativoResponsavel { get; set; }

            [JsonPropertyName("cnae_descricao")]
            [JsonProperty("cnae_descricao")]
            public string CnaeDescricao { get; set; }

            [JsonPropertyName("municipio_descricao")]
            [JsonProperty("municipio_descricao")]
            public string MunicipioDescricao { get; set; }

            [JsonPropertyName("natureza_descricao")]
            [JsonProperty("natureza_descricao")]
            public string NaturezaDescricao { get; set; }

            /// <summary>
            /// The Simples and MEI options and their start and exclusion dates are all strings, so
            /// no flag or date is interpreted here.
            /// </summary>
            [JsonPropertyName("opcao_simples")]
            [JsonProperty("opcao_simples")]
            public string OpcaoSimples { get; set; }

            [JsonPropertyName("data_opcao_simples")]
            [JsonProperty("data_opcao_simples")]
            public string DataOpcaoSimples { get; set; }

            [JsonPropertyName("data_exclusao_simples")]
            [JsonProperty("data_exclusao_simples")]
            public string DataExclusaoSimples { get; set; }

            [JsonPropertyName("opcao_mei")]
            [JsonProperty("opcao_mei")]
            public string OpcaoMei { get; set; }

            [JsonPropertyName("data_opcao_mei")]
            [JsonProperty("data_opcao_mei")]
            public string DataOpcaoMei { get; set; }

            [JsonPropertyName("data_exclusao_mei")]
            [JsonProperty("data_exclusao_mei")]
            public string DataExclusaoMei { get; set; }
        }

        /// <summary>
        /// Each item of Socios. All of its fields are strings, so a missing key leaves that field
        /// null.
        /// </summary>
        public class Socio
        {
            [JsonPropertyName("nome_socio")]
            [JsonProperty("nome_socio")]
            public string NomeSocio { get; set; }

            /// <summary>
            /// One string holds either a CNPJ or a CPF, and nothing in this type tells the two
            /// apart.
            /// </summary>
            [JsonPropertyName("cnpj_cpf_socio")]
            [JsonProperty("cnpj_cpf_socio")]
            public string CnpjCpfSocio { get; set; }

            [JsonPropertyName("qualificacao_socio")]
            [JsonProperty("qualificacao_socio")]
            public string QualificacaoSocio { get; set; }

            [JsonPropertyName("qualificacao_descricao")]
            [JsonProperty("qualificacao_descricao")]
            public string QualificacaoDescricao { get; set; }

            [JsonPropertyName("data_entrada_sociedade")]
            [JsonProperty("data_entrada_sociedade")]
            public string DataEntradaSociedade { get; set; }

            [JsonPropertyName("faixa_etaria")]
            [JsonProperty("faixa_etaria")]
            public string FaixaEtaria { get; set; }

            /// <summary>
            /// The representative fields sit on the partner item itself, so each partner can carry
            /// its own representative.
            /// </summary>
            [JsonPropertyName("representante_legal")]
            [JsonProperty("representante_legal")]
            public string RepresentanteLegal { get; set; }

            [JsonPropertyName("nome_representante")]
            [JsonProperty("nome_representante")]
            public string NomeRepresentante { get; set; }
        }
    }
}
