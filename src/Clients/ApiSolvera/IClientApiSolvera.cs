/*
 * Client contract for two Solvera decisions, autocontratacao and payment validation, each yielding
 * its response model or a string.
 */
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using OneOf;
using IXTEREN.Integracoes.Models.ApiSolvera;
using Microsoft.Extensions.Options;
using IXTEREN.Integracoes.Models;
using Newtonsoft.Json.Serialization;

namespace IXTEREN.Integracoes.Clients.ApiSolvera
{
    public interface IClientApiSolvera
    {
        Task<OneOf<AutocontratacaoEnvelopeResponse, string>> DecidirAutocontratacaoAsync(AutocontratacaoRequest payload);
        /// <summary>
        /// Each operation has a second overload that also takes a LogApiCallContext alongside the
        /// same payload.
        /// </summary>
        Task<OneOf<AutocontratacaoEnvelopeResponse, string>> DecidirAutocontratacaoAsync(AutocontratacaoRequest payload, LogApiCallContext logApiContext);
        Task<OneOf<ValidacaoPagamentoResponse, string>> ValidarPagamentoAsync(ValidacaoPagamentoRequest payload);
        Task<OneOf<ValidacaoPagamentoResponse, string>> ValidarPagamentoAsync(ValidacaoPagamentoRequest payload, LogApiCallContext logApiContext);
    }
}
