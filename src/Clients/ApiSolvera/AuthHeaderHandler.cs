/*
 * Adds a fixed X-Api-Key header to every request that passes through this delegating handler, and
 * logs each request and its response at debug level, with a no-op logger used when none is
 * supplied.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace IXTEREN.Integracoes.Clients.ApiSolvera
{
    public class AuthHeaderHandler : DelegatingHandler
    {
        /// <summary>
        /// Read once at construction and sent unchanged on every request this handler instance
        /// forwards.
        /// </summary>
        private readonly string _apiKey;
        private readonly ILogger<AuthHeaderHandler> _logger;

        public AuthHeaderHandler(string apiKey) : this(apiKey, NullLogger<AuthHeaderHandler>.Instance)
        { }

        public AuthHeaderHandler(string apiKey, ILogger<AuthHeaderHandler> logger)
        {
            // Null, empty and whitespace-only keys are all rejected with ArgumentNullException, so
            // a constructed handler always has a non-blank key.
            if (string.IsNullOrWhiteSpace(apiKey))
            {
                throw new ArgumentNullException(nameof(apiKey), "A API Key Solvera nao pode ser nula ou vazia.");
            }

            _apiKey = apiKey;
            _logger = logger ?? NullLogger<AuthHeaderHandler>.Instance;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            // Headers.Add appends a value, so a request that already carries X-Api-Key ends up
            // with the header twice.
            request.Headers.Add("X-Api-Key", _apiKey);
            _logger.LogDebug("ApiSolvera request: {Method} {Uri}", request.Method?.Method, request.RequestUri?.ToString());

            // The response line is logged only after the inner handler returns; if it throws, the
            // exception propagates and no response is logged.
            var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            _logger.LogDebug("ApiSolvera response: {StatusCode} {ReasonPhrase} | {Method} {Uri}",
                (int)response.StatusCode, response.ReasonPhrase, request.Method?.Method, request.RequestUri?.ToString());

            return response;
        }
    }
}
