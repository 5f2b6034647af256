/*
 * Refit routes for Solvera flow decisions, each with a production and a sandbox variant. Every
 * method returns the raw HttpResponseMessage, so Refit does not deserialize or throw on error
 * statuses, and the caller must check status and read the body.
 */
using System.Net.Http;
using System.Threading.Tasks;
using IXTEREN.Integracoes.Models.ApiSolvera;
using Refit;
using IXTEREN.Logs.Models;

namespace IXTEREN.Integracoes.Clients.ApiSolvera
{
    public interface IEndpointsApiSolvera
    {

        /// <summary>
        /// The optional log context goes into the request's options under the key
        /// IXTEREN.Logs.LogApiOutgoingRequestContext, where a message handler in the pipeline can
        /// read it; omitting it stores null.
        /// </summary>
        [Post("/run/api/v1/flows/clt-brarenix/decide")]
        Task<HttpResponseMessage> DecidirAutocontratacaoAsync(
        [Body] AutocontratacaoRequest payload,
        [Property("IXTEREN.Logs.LogApiOutgoingRequestContext")]
        LogApiOutgoingRequestContext? logApiContext = null);

        /// <summary>
        /// Takes the same body and log key as the production route; only the path differs, with
        /// sandbox inserted before decide.
        /// </summary>
        [Post("/run/api/v1/flows/clt-brarenix/sandbox/decide")]
        Task<HttpResponseMessage> DecidirAutocontratacaoSandboxAsync(
            [Body] AutocontratacaoRequest payload,
            [Property("IXTEREN.Logs.LogApiOutgoingRequestContext")]
            LogApiOutgoingRequestContext? logApiContext = null);

        /// <summary>
        /// Payment validation has its own request type but reuses the same log-context key as the
        /// decision routes.
        /// </summary>
        [Post("/run/api/v1/flows/valid-pagamento-brarenix/decide")]
        Task<HttpResponseMessage> ValidarPagamentoAsync(
            [Body] ValidacaoPagamentoRequest payload,
            [Property("IXTEREN.Logs.LogApiOutgoingRequestContext")]
            LogApiOutgoingRequestContext? logApiContext = null);

        /// <summary>
        /// Unlike the other sandbox route, this one targets the consignado-clt-pagamento flow
        /// rather than a sandbox path under valid-pagamento-brarenix, so switching to sandbox also
        /// switches flow names.
        /// </summary>
        [Post("/run/api/v1/flows/consignado-clt-pagamento/sandbox/decide")]
        Task<HttpResponseMessage> ValidarPagamentoSandboxAsync(
            [Body] ValidacaoPagamentoRequest payload,
            [Property("IXTEREN.Logs.LogApiOutgoingRequestContext")]
            LogApiOutgoingRequestContext? logApiContext = null);

    }
}
