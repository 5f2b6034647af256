// Substitui os atributos de IXTEREN.Logs.Attributes (biblioteca IXTEREN.Logs, não disponível em registro público).
using System;
using IXTEREN.Clientes;

namespace IXTEREN.Logs.Attributes
{
    /// <summary>
    /// Marca um client com as integrações cujas chamadas podem ser registradas.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class LogApiApplicabilityAttribute : Attribute
    {
        public IntegracaoAPI[] Integracoes { get; set; } = Array.Empty<IntegracaoAPI>();
    }

    /// <summary>
    /// Descreve a regra de log de um método: a chave que liga e desliga a captura e os textos de cadastro.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class LogApiRuleAttribute : Attribute
    {
        public string Key { get; set; } = string.Empty;
        public string Nome { get; set; } = string.Empty;
        public string Descricao { get; set; } = string.Empty;
        public string Parceiro { get; set; } = string.Empty;
    }
}
