// Substitui IXTEREN.Logs.Http.LogApiHttpRequestOptions (biblioteca IXTEREN.Logs, não disponível em registro público).
using System.Collections.Generic;
using System.Net.Http;
using IXTEREN.Logs.Models;

namespace IXTEREN.Logs.Http
{
    public static class LogApiHttpRequestOptions
    {
        /// <summary>
        /// Chave sob a qual o Refit guarda o contexto nas Options do pedido (parâmetro [Property]).
        /// </summary>
        public const string ContextKey = "IXTEREN.Logs.LogApiOutgoingRequestContext";

        /// <summary>
        /// O contexto posto no pedido, ou null quando não há.
        /// </summary>
        public static LogApiOutgoingRequestContext? ResolveContext(HttpRequestMessage request)
        {
            IDictionary<string, object?> options = request.Options;
            return options.TryGetValue(ContextKey, out object? value) ? value as LogApiOutgoingRequestContext : null;
        }
    }
}
