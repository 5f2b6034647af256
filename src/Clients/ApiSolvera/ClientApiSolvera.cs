/*
 * Calls two Solvera operations, a credit decision and a payment validation, through the injected
 * endpoints interface, choosing the sandbox or production endpoint from the options' Sandbox flag.
 * Each call builds an optional log context, sends the payload, reads the body as a string and
 * returns either the deserialized response or an error string through OneOf. Non-2xx statuses
 * therefore reach callers as values rather than exceptions. Error text comes from
 * ExtrairMensagemErro, and log identifiers come from CriarContextoLogApi, which prefers a caller's
 * LogApiCallContext and otherwise parses the payload key.
 */
using IXTEREN.Integracoes.Models.ApiSolvera;
using IXTEREN.Integracoes.Models;
using IXTEREN.Logs.Attributes;
using IXTEREN.Logs.Models;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OneOf;
using System;
using System.Threading.Tasks;
using IntegracaoAPI = IXTEREN.Clientes.IntegracaoAPI;

namespace IXTEREN.Integracoes.Clients.ApiSolvera
{
    [LogApiApplicability(Integracoes = new[] { IntegracaoAPI.Solvera })]
    public class ClientApiSolvera : IClientApiSolvera
    {
        private readonly IEndpointsApiSolvera _apiEndpoints;
        // When null is passed, a new ClientFactory.Options is used, so Sandbox and LogApiScope
        // take that type's defaults.
        private readonly ClientFactory.Options _options;
        private readonly ILogger<ClientApiSolvera> _logger;

        public ClientApiSolvera(
            IEndpointsApiSolvera apiEndpoints,
            ClientFactory.Options options,
            ILogger<ClientApiSolvera> logger)
        {
            _apiEndpoints = apiEndpoints ?? throw new ArgumentNullException(nameof(apiEndpoints));
            _options = options ?? new ClientFactory.Options();
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        // The Key here matches the ruleKey that the overload below passes to CriarContextoLogApi.
        [LogApiRule(
            Key = "ApiSolvera.DecidirAutocontratacaoAsync",
            Nome = "Decidir autocontratação",
            Descricao = "Executa a decisão de crédito consignado CLT na Solvera.",
            Parceiro = "Solvera")]
        public async Task<OneOf<AutocontratacaoEnvelopeResponse, string>> DecidirAutocontratacaoAsync(AutocontratacaoRequest payload)
        {
            // Forwards with no call context, so the correlation id and proposal number can only
            // come from parsing the payload key.
            return await DecidirAutocontratacaoAsync(payload, null).ConfigureAwait(false);
        }

        public async Task<OneOf<AutocontratacaoEnvelopeResponse, string>> DecidirAutocontratacaoAsync(AutocontratacaoRequest payload, LogApiCallContext logApiContext)
        {
            if (payload == null)
            {
                throw new ArgumentNullException(nameof(payload));
            }

            // The alerts list, when there is one, is emptied before the request is built, so alerts
            // already on the payload are never sent. A payload built without alerts keeps it null.
            // This line dereferences Data and WorkerData without a null check.
            payload.Data.WorkerData.alerts?.Clear();

            // Null when the options have no LogApiScope; the endpoint then receives a null log
            // context.
            LogApiOutgoingRequestContext logApiRequestContext = CriarContextoLogApi("ApiSolvera.DecidirAutocontratacaoAsync", payload.Data?.Key, logApiContext);
            // Sandbox is read on every call, so both endpoint variants must exist on the endpoints
            // interface.
            System.Net.Http.HttpResponseMessage response = _options.Sandbox
                ? await _apiEndpoints.DecidirAutocontratacaoSandboxAsync(payload, logApiRequestContext).ConfigureAwait(false)
                : await _apiEndpoints.DecidirAutocontratacaoAsync(payload, logApiRequestContext).ConfigureAwait(false);
            // The body is read before the status is checked, because it is both logged and needed
            // for the error message.
            string responseJSON = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            _logger.LogDebug("Resposta da API Solvera: {ResponseJSON}", responseJSON);

            // Any 2xx status counts as success, and the body is deserialized as the envelope type.
            if (response.IsSuccessStatusCode)
            {
                _logger.LogDebug("Decisao Solvera realizada com sucesso para key {Key}.", payload.Data?.Key);

                if (response.Content == null)
                {
                    return "Resposta Solvera sem objeto data.";
                }

                return JsonConvert.DeserializeObject<AutocontratacaoEnvelopeResponse>(responseJSON);
            }

            // On failure, the error string becomes the second OneOf case.
            string errorMessage = ExtrairMensagemErro(response, responseJSON);
            _logger.LogDebug("Erro ao executar decisao Solvera para key {Key}: {ErrorMessage}", payload.Data?.Key, errorMessage);
            return errorMessage;
        }

        [LogApiRule(
            Key = "ApiSolvera.ValidarPagamentoAsync",
            Nome = "Validar pagamento",
            Descricao = "Valida o pagamento da proposta na Solvera.",
            Parceiro = "Solvera")]
        public async Task<OneOf<ValidacaoPagamentoResponse, string>> ValidarPagamentoAsync(ValidacaoPagamentoRequest payload)
        {
            return await ValidarPagamentoAsync(payload, null).ConfigureAwait(false);
        }

        public async Task<OneOf<ValidacaoPagamentoResponse, string>> ValidarPagamentoAsync(ValidacaoPagamentoRequest payload, LogApiCallContext logApiContext)
        {
            if (payload == null) throw new ArgumentNullException(nameof(payload));

            // Follows the same flow as the decision call, except that the raw response body is not
            // logged here.
            LogApiOutgoingRequestContext logApiRequestContext = CriarContextoLogApi("ApiSolvera.ValidarPagamentoAsync", payload.Data?.Key, logApiContext);
            var response = _options.Sandbox
                ? await _apiEndpoints.ValidarPagamentoSandboxAsync(payload, logApiRequestContext).ConfigureAwait(false)
                : await _apiEndpoints.ValidarPagamentoAsync(payload, logApiRequestContext).ConfigureAwait(false);
            var responseJSON = response.Content.ReadAsStringAsync().Result;

            if (response.IsSuccessStatusCode)
            {
                _logger.LogDebug("Validacao de pagamento Solvera realizada com sucesso para key {Key}.", payload.Data?.Key);
                if (response.Content == null) return "Resposta sem conteudo.";

                return JsonConvert.DeserializeObject<ValidacaoPagamentoResponse>(responseJSON);
            }

            var errorMessage = ExtrairMensagemErro(response, responseJSON);
            _logger.LogDebug("Erro ao executar validacao de pagamento Solvera para key {Key}: {ErrorMessage}", payload.Data?.Key, errorMessage);
            return errorMessage;
        }

        // There are three outcomes. A non-blank top-level "detail" is returned alone. A body that
        // is not a JSON object makes deserialization throw a JsonException, and that body is
        // returned verbatim. Anything else combines status, reason and body. Example: 422 with
        // {"detail":"x"} gives "x"; 500 with reason "Error" and body {} gives "Status Code: 500 -
        // Reason: Error - {}".
        private static string ExtrairMensagemErro(System.Net.Http.HttpResponseMessage responseMessage, string responseJSON)
        {
            try
            {
                string detail = JsonConvert.DeserializeObject<JObject>(responseJSON)?["detail"]?.ToString();

                if (!string.IsNullOrWhiteSpace(detail))
                {
                    return detail;
                }
            }
            catch (JsonException)
            {
                return responseJSON;
            }

            return $"Status Code: {(int)responseMessage.StatusCode} - Reason: {responseMessage.ReasonPhrase} - {responseJSON}";
        }

        // Each identifier uses the call context's value when that value is non-null and otherwise
        // parses the business key. A key "123" gives proposal number 123 and no correlation id,
        // while a GUID-formatted key gives a correlation id and no proposal number.
        private LogApiOutgoingRequestContext CriarContextoLogApi(string ruleKey, string businessKey, LogApiCallContext callContext)
        {
            // With no scope, no context is built, and any correlation id, proposal number or user
            // name from the call context is dropped.
            if (string.IsNullOrWhiteSpace(_options.LogApiScope))
            {
                return null;
            }

            Guid? correlationId = callContext?.CorrelationId ?? (Guid.TryParse(businessKey, out Guid parsedCorrelationId) ? parsedCorrelationId : (Guid?)null);
            int? proposalNumber = callContext?.ProposalNumber ?? (int.TryParse(businessKey, out int parsedProposalNumber) ? parsedProposalNumber : (int?)null);

            // The first argument is a fixed source name, and the user name can only come from the
            // call context.
            return new LogApiOutgoingRequestContext(
                "IXTEREN.Integracoes",
                _options.LogApiScope,
                ruleKey,
                correlationId,
                proposalNumber,
                callContext?.UserName);
        }
    }
}
