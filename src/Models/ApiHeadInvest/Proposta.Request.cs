using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace IXTEREN.Integracoes.Models.ApiHeadInvest
{
    /// <summary>
    /// Writes dates as yyyy-MM-dd, dropping the time and offset, so a late-evening local value
    /// keeps its local calendar day.
    /// </summary>
    internal class DateFormatConverter : IsoDateTimeConverter
    {
        public DateFormatConverter()
        {
            this.DateTimeFormat = "yyyy-MM-dd";
        }
    }
    /// <summary>
    /// Required.Always makes Newtonsoft throw if "data" is missing or null when reading or writing.
    /// </summary>
    public class PropostaData
    {
        /// <summary>
        /// Propostas
        /// </summary>
        [JsonProperty(PropertyName = "data", Required = Required.Always)]
        public ICollection<PropostaLayout> Data { get; set; } = new Collection<PropostaLayout>();
    }
    /// <summary>
    /// JsonRequired means Newtonsoft throws when reading a proposal that lacks one of these keys.
    /// </summary>
    public class PropostaLayout
    {
        /// <summary>
        /// CPF Trabalhador
        /// </summary>
        [JsonProperty(PropertyName = "documento_sacado")]
        [JsonRequired]
        public string Documento_sacado { get; set; }
        /// <summary>
        /// CNPJ Empresa
        /// </summary>
        [JsonProperty(PropertyName = "documento_empresa")]
        [JsonRequired]
        public string Documento_empresa { get; set; }
        /// <summary>
        /// Data de Início de Vínculo Empregatício do Trabalhador na Empresa
        /// </summary>
        [JsonProperty(PropertyName = "dt_inicio_vinculo")]
        [JsonConverter(typeof(DateFormatConverter))]
        [JsonRequired]
        public DateTimeOffset Dt_inicio_vinculo { get; set; }
        /// <summary>
        /// Data de Nascimento do Trabalhador
        /// </summary>
        [JsonProperty(PropertyName = "dt_nascimento_sacado", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(DateFormatConverter))]
        public DateTimeOffset Dt_nascimento_sacado { get; set; }
        /// <summary>
        /// Data de Nascimento da Empresa
        /// </summary>
        [JsonProperty(PropertyName = "dt_nascimento_empresa")]
        [JsonConverter(typeof(DateFormatConverter))]
        [JsonRequired]
        public DateTimeOffset Dt_nascimento_empresa { get; set; }
        /// <summary>
        /// Sexo do Trabalhador
        /// </summary>
        [JsonProperty(PropertyName = "sexo")]
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonRequired]
        public PropostaLayoutSexo Sexo { get; set; }
        /// <summary>
        /// Quantidade de Parcelas
        /// </summary>
        [JsonProperty(PropertyName = "qtd_parcela")]
        [JsonRequired]
        public int Qtd_parcela { get; set; }
        /// <summary>
        /// Número de Empréstimos
        /// </summary>
        [JsonProperty(PropertyName = "n_emprestimos")]
        [JsonRequired]
        public int N_emprestimos { get; set; }
        /// <summary>
        /// Margem Disponível para Empréstimo
        /// </summary>
        [JsonProperty(PropertyName = "margem_disponivel")]
        [JsonRequired]
        public double Margem_disponivel { get; set; }
        /// <summary>
        /// Valor da Parcela do Empréstimo
        /// </summary>
        [JsonProperty(PropertyName = "vl_parcela")]
        [JsonRequired]
        public double Vl_parcela { get; set; }
        /// <summary>
        /// Valor da Cessão para o Crédito do Trabalhador
        /// </summary>
        [JsonProperty(PropertyName = "vl_cessao")]
        [JsonRequired]
        public double Vl_cessao { get; set; }
        /// <summary>
        /// Taxa de Compra do Crédito
        /// </summary>
        [JsonProperty(PropertyName = "tx_solicitada")]
        [JsonRequired]
        public double Tx_solicitada { get; set; }
        /// <summary>
        /// Salário Líquido do Trabalhador
        /// </summary>
        [JsonProperty(PropertyName = "salario_liquido")]
        [JsonRequired]
        public double Salario_liquido { get; set; }
        /// <summary>
        /// Custo Efetivo Total Anual
        /// </summary>
        [JsonProperty(PropertyName = "cet_ano", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public double? Cet_ano { get; set; }
        /// <summary>
        /// Identificação do Bancarizador no Hub de Consignado
        /// </summary>
        [JsonProperty(PropertyName = "id_bancarizador", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public Guid Id_bancarizador { get; set; }
        /// <summary>
        /// CNAE
        /// </summary>
        [JsonProperty(PropertyName = "cnae", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public string Cnae { get; set; }
        
        /// <summary>
        /// StringEnumConverter writes the names, and the EnumMember values match them, so the wire
        /// values are "F" and "M".
        /// </summary>
        public enum PropostaLayoutSexo
        {
            [System.Runtime.Serialization.EnumMember(Value = "F")]
            F,
            [System.Runtime.Serialization.EnumMember(Value = "M")]
            M
        }
    }
}
