using System;

namespace IXTEREN.Integracoes.Models;

/// <summary>
/// Contexto opcional de negócio para persistir junto do log da chamada (ex.: número da proposta).
/// </summary>
public sealed class LogApiCallContext
{
    public Guid? CorrelationId { get; set; }
    public int? ProposalNumber { get; set; }
    public string? UserName { get; set; }
}
