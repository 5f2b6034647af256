// Substitui os serviços de IXTEREN.Logs.Services (biblioteca IXTEREN.Logs, não disponível em registro público):
// o handler de captura e uma implementação em memória de cada interface, que o chamador registra e lê.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using IXTEREN.Logs.Interfaces;
using IXTEREN.Logs.Models;

namespace IXTEREN.Logs.Services
{
    /// <summary>
    /// Handler que, quando a regra do contexto está ligada no seu escopo, enfileira a chamada com pedido e resposta.
    /// </summary>
    public class LogApiOutgoingCaptureHandler : DelegatingHandler
    {
        private readonly ILogApiRuleStateProvider _ruleStateProvider;
        private readonly ILogApiEventQueue _eventQueue;
        private readonly Func<HttpRequestMessage, LogApiOutgoingRequestContext?> _resolveContext;

        public LogApiOutgoingCaptureHandler(
            ILogApiRuleStateProvider ruleStateProvider,
            ILogApiEventQueue eventQueue,
            Func<HttpRequestMessage, LogApiOutgoingRequestContext?> resolveContext)
        {
            _ruleStateProvider = ruleStateProvider ?? throw new ArgumentNullException(nameof(ruleStateProvider));
            _eventQueue = eventQueue ?? throw new ArgumentNullException(nameof(eventQueue));
            _resolveContext = resolveContext ?? throw new ArgumentNullException(nameof(resolveContext));
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            LogApiOutgoingRequestContext? context = _resolveContext(request);
            if (context is null || !_ruleStateProvider.IsEnabled(context.Scope, context.RuleKey))
                return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);

            string? requestBody = request.Content is null ? null : await request.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
            HttpResponseMessage response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            string? responseBody = response.Content is null ? null : await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);

            _eventQueue.Enqueue(new LogApiOutgoingEvent(
                context,
                request.Method.Method,
                request.RequestUri?.ToString(),
                requestBody,
                (int)response.StatusCode,
                responseBody));

            return response;
        }
    }

    /// <summary>
    /// Estado das regras em memória: uma regra fica ligada num escopo depois de Enable.
    /// </summary>
    public class InMemoryLogApiRuleStateProvider : ILogApiRuleStateProvider
    {
        private readonly ConcurrentDictionary<(string Scope, string RuleKey), bool> _rules = new();

        public void Enable(string scope, string ruleKey) => _rules[(scope, ruleKey)] = true;

        public bool IsEnabled(string scope, string ruleKey) => _rules.ContainsKey((scope, ruleKey));
    }

    /// <summary>
    /// Fila em memória: guarda os eventos na ordem em que chegam.
    /// </summary>
    public class InMemoryLogApiEventQueue : ILogApiEventQueue
    {
        private readonly ConcurrentQueue<LogApiOutgoingEvent> _events = new();

        public IReadOnlyCollection<LogApiOutgoingEvent> Events => _events;

        public void Enqueue(LogApiOutgoingEvent logEvent) => _events.Enqueue(logEvent);
    }
}
