// Substitui os modelos de IXTEREN.Logs.Models (biblioteca IXTEREN.Logs, não disponível em registro público).
using System;

namespace IXTEREN.Logs.Models
{
    /// <summary>
    /// Contexto de uma chamada de saída: a aplicação, o escopo e a regra que decidem a captura, e os dados de negócio.
    /// </summary>
    public sealed class LogApiOutgoingRequestContext
    {
        public LogApiOutgoingRequestContext(
            string applicationId,
            string scope,
            string ruleKey,
            Guid? correlationId = null,
            int? proposalNumber = null,
            string? userName = null)
        {
            ApplicationId = applicationId;
            Scope = scope;
            RuleKey = ruleKey;
            CorrelationId = correlationId;
            ProposalNumber = proposalNumber;
            UserName = userName;
        }

        public string ApplicationId { get; }
        public string Scope { get; }
        public string RuleKey { get; }
        public Guid? CorrelationId { get; }
        public int? ProposalNumber { get; }
        public string? UserName { get; }
    }

    /// <summary>
    /// Uma chamada capturada: o contexto, o pedido e a resposta.
    /// </summary>
    public sealed record LogApiOutgoingEvent(
        LogApiOutgoingRequestContext Context,
        string Method,
        string? Uri,
        string? RequestBody,
        int StatusCode,
        string? ResponseBody);

    public static class LogApiConfigurationScopes
    {
        /// <summary>
        /// Devolve o escopo sem espaços nas pontas; um escopo em branco é recusado.
        /// </summary>
        public static string Normalize(string scope)
        {
            if (string.IsNullOrWhiteSpace(scope))
                throw new ArgumentException("O escopo do log não pode ser nulo ou vazio.", nameof(scope));

            return scope.Trim();
        }
    }
}
